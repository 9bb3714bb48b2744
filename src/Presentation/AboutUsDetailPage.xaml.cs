/*
 * Shows one about-us entry on a modal page: the constructor wires the button and web view events,
 * then puts the model's title in a label and renders its description as HTML. The back button
 * closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caldevik.BusinessLogic;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsDetailPage : ContentPage
    {
        public AboutUsModel SelectedAboutUs { get; set; }

        public AboutUsDetailPage(AboutUsModel model)
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;
            webViewAboutUs.Navigated += WebViewAboutUs_Navigated;

            // With a null model, SelectedAboutUs stays null and the label and web view keep their
            // XAML defaults.
            if (model != null)
            {
                SelectedAboutUs = model;
                lblAboutUsTitle.Text = SelectedAboutUs.Title;

                webViewAboutUs.Source = new HtmlWebViewSource
                {
                    Html = SelectedAboutUs.Description
                };

            }
        }

        private void WebViewAboutUs_Navigated(object sender, WebNavigatedEventArgs e)
        {

        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button while the pop is awaited keeps repeated taps from starting a
            // second PopModalAsync.
            btnBack.IsEnabled = false;
            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }
    }
}
