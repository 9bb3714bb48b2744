// Stand-in for Plugin.Toasts' shared types; the Android part (ToastNotification) is in stubs/Android.
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public class NotificationResult
    {
    }

    public class NotificationOptions
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsClickable { get; set; }
        public bool ClearFromHistory { get; set; }
    }

    public interface IToastNotificator
    {
        Task<NotificationResult> Notify(NotificationOptions options);
    }
}
