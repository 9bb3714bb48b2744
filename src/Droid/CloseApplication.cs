using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Xamarin.Forms;
using Plugin.CurrentActivity;

namespace caldevik.Droid
{
    public class CloseApplication : ICloseApplication
    {
        /// <summary>
		/// Ends the application process
		/// </summary>
		public void closeApplication()
        {
            // Kills the process directly, skipping activity lifecycle callbacks.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
		/// Check Notification
		/// </summary>
		public void checkNotificationStatus()
        {
		}
    }
}
