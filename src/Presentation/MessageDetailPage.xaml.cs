/*
 * Shows one message's title and text on a modal page and closes that page when the back button is
 * tapped.
 */
using caldevik.BusinessLogic;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailPage : ContentPage
    {
        private MessageModel SelectedMessage { get; set; }

        public MessageDetailPage(MessageModel model)
        {
            // Must run first, since it creates btnBack and the labels used below.
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            // With a null model, SelectedMessage stays null and the labels keep their XAML values.
            if (model != null)
            {
                SelectedMessage = model;

                LoadSelectedMessageDetails();
            }
        }

        private void LoadSelectedMessageDetails()
        {
            lblMessageTitle.Text = SelectedMessage.MessageTitle;
            lblMessageText.Text = SelectedMessage.MessageText;
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            ((Button)sender).IsEnabled = false;

            // The button stays disabled while the pop runs, so a second tap cannot start another
            // pop.
            await Navigation.PopModalAsync();

            ((Button)sender).IsEnabled = true;
        }
    }
}
