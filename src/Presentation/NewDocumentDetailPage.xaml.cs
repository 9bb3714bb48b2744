/*
 * Shows one document's PDF inside an embedded Google Docs viewer, with a refreshing list view
 * acting as the loading spinner. The constructor points the web view at the viewer; each
 * navigation start turns the spinner on and each finished navigation hides it. The back button
 * closes this modal page.
 */
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caldevik.BusinessLogic;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewDocumentDetailPage : ContentPage
    {
        DocumentModel SelectedDocument { get; set; }

        public NewDocumentDetailPage(DocumentModel model)
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            // Disabled, the list view takes no input and serves only as the spinner.
            listViewLoading.IsEnabled = false;

            if (model != null)
            {
                SelectedDocument = model;
                lblDocumentTitle.Text = SelectedDocument.Title;
                webViewPdf.Navigating += WebViewPdf_Navigating;
                webViewPdf.Navigated += WebViewPdf_Navigated;
                // The PDF address is encoded, so any query characters in it stay part of the
                // document's address.
                webViewPdf.Source = "https://docs.google.com/gview?embedded=true&url=" + WebUtility.UrlEncode(SelectedDocument.Pdf);
            }

          

            // With a null model no navigation handlers are attached, so nothing turns this spinner
            // off.
            listViewLoading.IsRefreshing = true;
        }

        private void WebViewPdf_Navigated(object sender, WebNavigatedEventArgs e)
        {
            listViewLoading.IsRefreshing = false;
            listViewLoading.IsVisible = false;
        }

        private void WebViewPdf_Navigating(object sender, WebNavigatingEventArgs e)
        {
            listViewLoading.IsRefreshing = true;
            listViewLoading.IsVisible = true;
        }

        /// <summary>
        /// Disabling the button while the pop is awaited stops repeated taps from popping more than
        /// one modal page.
        /// </summary>
        async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            btnBack.IsEnabled = false;

            await Navigation.PopModalAsync();

            btnBack.IsEnabled = true;
        }
    }
}
