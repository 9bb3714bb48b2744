/*
 * Collects a beginner's name, phone and email and hands them to the device's email composer,
 * addressed to the school's default address with a fixed subject. Sending is refused with an alert
 * when the name is blank. Phone and email may be left empty, and they then appear as empty lines.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TrialClassPage : ContentPage
	{
        public TrialClassPage()
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            btnSend.Clicked += BtnSend_ClickedAsync;
        }

        private async void BtnSend_ClickedAsync(object sender, EventArgs e)
        {
            // A request without a name is refused before anything is sent.
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                await DisplayAlert("Alert", "Please enter your name.", "ok");
                return;
            }

            try
            {
                // The keyboard service may not be registered, and the null-conditional call then
                // skips dismissal.
                DependencyService.Get<IForceKeyboardDismissalService>()?.DismissKeyboard();

                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.AppendLine($"Name: {txtName.Text}");
                messageBuilder.AppendLine($"Phone: {txtPhone.Text}");
                messageBuilder.AppendLine($"Email: {txtEmail.Text}");

                // Any exception from building or sending the message is swallowed, so the page
                // shows nothing on failure.
                CrossMessaging.Current.EmailMessenger.SendEmail(Global.CydeTixDefaultEmail, "Beginner Trial Class", messageBuilder.ToString());
            }
            catch (Exception)
            {

            }
        }

        async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled during the pop so a second tap cannot start another PopModalAsync.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }
    }
}
