// Stand-in for Mono.Android's Android.App: activities and services with their attributes, and
// the notification shade, which writes each notification to the phone's output.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; } = new Intent();

        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>Android's default: the back key finishes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            // Only writes a line to the console; on Android, Finish closes the activity and the
            // one below it is shown again.
            Console.WriteLine("finish: " + GetType().Name);
        }

        /// <summary>What the system does to start the activity: it becomes the current one, then OnCreate runs.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            OnCreate(savedInstanceState);
        }
    }

    public class Service : Context
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public sealed class PendingIntent
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Returns an empty object and ignores all four arguments; on Android the result wraps
            // the intent so it can later start that activity.
            return new PendingIntent();
        }
    }

    public sealed class Notification
    {
        public int SmallIcon { get; private set; }
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public bool AutoCancel { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public sealed class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.ContentText = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public sealed class NotificationManager
    {
        static readonly NotificationManager instance = new NotificationManager();

        public static NotificationManager FromContext(Context context)
        {
            return instance;
        }

        /// <summary>Shows the notification in the shade; a notification with the same id replaces the one before.</summary>
        public void Notify(int id, Notification notification)
        {
            // Only writes the title and text to the console and keeps nothing, so nothing is
            // replaced; Android posts the notification to the status bar.
            Console.WriteLine($"notification {id}: {notification.ContentTitle} - {notification.ContentText}");
        }
    }
}
