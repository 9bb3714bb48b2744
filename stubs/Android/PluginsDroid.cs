// Stand-in for the plug-ins' Android parts: the current activity, the toast, and the renderers'
// Init calls (nothing here renders, so they do nothing).
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityTracker();

        sealed class CurrentActivityTracker : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}

namespace Plugin.Toasts
{
    /// <summary>A toast: it writes its line, and Notify ends when the toast would, about 2 s later.</summary>
    public class ToastNotification : IToastNotificator
    {
        static readonly TimeSpan ShortDuration = TimeSpan.FromSeconds(2);

        public static void Init(Activity activity)
        {
        }

        public async Task<NotificationResult> Notify(NotificationOptions options)
        {
            Console.WriteLine($"toast: {options.Title} - {options.Description}");
            await Task.Delay(ShortDuration);
            return new NotificationResult();
        }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Context activity, Bundle bundle)
        {
        }
    }
}
