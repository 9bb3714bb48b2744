/*
 * Hides the soft keyboard for the current activity's window, so shared code can dismiss it through
 * IForceKeyboardDismissalService.
 */
using Android.Content;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;

namespace caldevik.Droid
{
    public class AndroidForceKeyboardDismissalService : IForceKeyboardDismissalService
    {
        /// <summary>
        /// Uses the current activity's window token, so it acts on whichever activity is in front.
        /// </summary>
        public void DismissKeyboard()
        {
            //Get Input Method Manager
            var manager = InputMethodManager.FromContext(CrossCurrentActivity.Current.Activity.ApplicationContext);
            //Hide Soft Keyboard
            manager.HideSoftInputFromWindow(CrossCurrentActivity.Current.Activity.Window.DecorView.WindowToken, HideSoftInputFlags.NotAlways);
        }
    }
}
