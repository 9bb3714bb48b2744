/*
 * A modal page for referring a friend: one button composes a trial-class invitation from the
 * institute title and website and hands it to the device's email messenger, and the other sets the
 * welcome flag and closes the modal.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReferAFriendPage : ContentPage
	{




        public ReferAFriendPage()
        {

            // Must run before the handlers are attached, because it creates the btnBack and
            // btnReferFriend fields from the XAML.
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            btnReferFriend.Clicked += BtnReferFriend_Clicked;
        }


        private void BtnReferFriend_Clicked(object sender, EventArgs e)
        {
            // Any exception from building or sending the email is swallowed, so the page stays as
            // it was and shows no message.
            try
            {
                var emailMessenger = CrossMessaging.Current.EmailMessenger;

                string to = Global.CydeTixDefaultEmail;
                string subject = "Trial Class";
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.AppendLine("Beginner Trial classes");
                messageBuilder.AppendLine($"{Global.InstituteTitle}!!!");
                messageBuilder.AppendLine("Dear Friend,");
                messageBuilder.AppendLine($"I've chosen you to receive Beginner Trial Tae Kwon Do classes at {Global.InstituteTitle}!!");
                messageBuilder.AppendLine($"Please visit {Global.WebsiteUrl} and be sure to mention my name as your sponsor! See you in class!");
                string message = messageBuilder.ToString();

                emailMessenger.SendEmail(to, subject, message);
            }
            catch (Exception)
            {

            }
        }

        async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button while the pop is awaited keeps a second tap from requesting
            // another pop.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }
    }
}
