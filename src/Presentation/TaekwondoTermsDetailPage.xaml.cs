/*
 * Shows one term's title and its HTML description in a web view, with a loading indicator that
 * runs from construction until the web view reports it has navigated; a back button closes the
 * page as a modal.
 */
using caldevik.BusinessLogic;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaekwondoTermsDetailPage : ContentPage
    {
        public TaekwondoTermsModel SelectedKoreanTerm { get; set; }

        public TaekwondoTermsDetailPage(TaekwondoTermsModel model)
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;
            webViewKorean.Navigated += WebViewKorean_Navigated;

            // The list view is only ever used as a spinner, so user interaction with it is
            // switched off.
            listViewLoading.IsEnabled = false;

            // With a null model, no title, content or spinner is set.
            if (model != null)
            {
                SelectedKoreanTerm = model;
                lblKoreanTermTitle.Text = SelectedKoreanTerm.Title;

                listViewLoading.IsVisible = true;
                listViewLoading.IsRefreshing = true;

                var source = new HtmlWebViewSource { Html = SelectedKoreanTerm.Description };
                webViewKorean.Source = source;

            }

        }

        private void WebViewKorean_Navigated(object sender, WebNavigatedEventArgs e)
        {
            listViewLoading.IsVisible = false;
            listViewLoading.IsRefreshing = false;
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Blocks a second tap from starting another pop while the first is awaited.
            btnBack.IsEnabled = false;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }

    }
}
