/*
 * Starts the Android app. The launcher activity sets up Xamarin.Forms, maps, image plugins and
 * toasts, registers platform services, starts Firebase when Google Play services are present and
 * loads the shared App. Firebase's device token is kept in Global.DeviceToken: it is first fetched
 * in the background at startup and then replaced by the refresh service. The messaging service
 * turns each incoming data message into a system notification, and tapping it reopens
 * MainActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Views;
using Plugin.Messaging;
using Plugin.Toasts;
using FFImageLoading.Forms.Droid;
using Xamarin.Forms;
using Firebase.Iid;
using System.Linq;
using System.Threading.Tasks;
using Android.Util;
using Firebase;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;

namespace caldevik.Droid
{
    [Activity(Label = "DojoApp ", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Layout resources are set before base.OnCreate so the base activity has them when it
            // builds its views.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(bundle);
            // Forms is initialized before any renderer setup and before LoadApplication creates
            // the shared App.
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);
            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
            CachedImageRenderer.Init();
            // Registration lets shared code obtain these implementations through
            // DependencyService.Get.
            DependencyService.Register<CloseApplication>();
            DependencyService.Register<AndroidForceKeyboardDismissalService>();
            DependencyService.Register<ToastNotification>();
            ToastNotification.Init(this);

            if (Intent.Extras != null)
            {
                // Each launch extra is only written to the debug log as a string; none is kept.
                foreach (var key in Intent.Extras.KeySet())
                {
                    var value = Intent.Extras.GetString(key);
                    System.Diagnostics.Debug.WriteLine("Key: {0} Value: {1}", key, value);
                }
            }

            // The result is not used; the call is made to start Firebase and the token fetch when
            // Play services are present.
            IsPlayServicesAvailable();
            LoadApplication(new App());
        }
        public bool IsPlayServicesAvailable()
        {
            try
            {
                int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
                if (resultCode != ConnectionResult.Success)
                {
                    if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    {   

                    }
                    return false;
                }
                else
                {
                    

                    FirebaseApp.InitializeApp(this);
                     // GetToken performs a network call, so it runs off the UI thread, and
                     // Global.DeviceToken is set only once it returns, possibly after App has
                     // loaded.
                     Task.Factory.StartNew(() =>
                     {
                         Global.DeviceToken = FirebaseInstanceId.Instance.GetToken(Global.FirebaseId, "FCM");
                     });

                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a failure while starting Firebase, is reported the same
                // way as missing Play services.
                return false;
            }
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        // Stores the new token in Global.DeviceToken, replacing any token fetched at startup;
        // SendRegistrationToServer then sets the same value again.
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Global.DeviceToken = refreshedToken;
            Log.Debug(TAG, "Refreshed token received");
            SendRegistrationToServer(refreshedToken);
        }
        void SendRegistrationToServer(string token)
        {
            Global.DeviceToken = token;
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        public override void OnMessageReceived(RemoteMessage message)
        {
                SendNotification(message);

        }
        void SendNotification(RemoteMessage message)
        {
            try
            {
                // Tapping the notification brings MainActivity forward and clears the activities
                // above it; the OneShot pending intent can be sent only once.
                var intent = new Intent(this, typeof(MainActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);
                // The data must hold a title key and a message key whose value is JSON with
                // notificationText and notificationDate. If a key is missing or the message is not
                // JSON, the exception is caught and no notification is shown.
                string title = (from kvp in message.Data where kvp.Key == "title" select kvp.Value).First();
                string messageBody = "";

                string messageAll = (from kvp in message.Data where kvp.Key == "message" select kvp.Value).First();
                JObject data = JObject.Parse(messageAll);
                var notificationText = data.SelectToken("notificationText");

                messageBody = notificationText.ToString();

                DateTime notificationDate = DateTime.Now;
                DateTime.TryParse(data.SelectToken("notificationDate").ToString(), out notificationDate);

                // Auto-cancel removes the notification once it is tapped.
                var notificationBuilder = new Notification.Builder(this)
                    .SetSmallIcon(Resource.Drawable.icon_small)
                     .SetContentTitle(title)
                     .SetContentText(messageBody)
                     .SetAutoCancel(true)
                     .SetContentIntent(pendingIntent);


                var notificationManager = NotificationManager.FromContext(this);
                // The id is built from the date's parts as MMddHHmm, so 9 Jan 10:00 gives 1091000.
                // Only a message for the same date and time replaces an earlier notification.
                notificationManager.Notify(notificationDate.Month * 1000000 + notificationDate.Day * 10000 + notificationDate.Hour * 100 + notificationDate.Minute, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
            }
        }
    }
}
