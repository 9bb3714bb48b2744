using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentDetailPage : ContentPage
    {


        public DocumentDetailPage(string title, string pdf = "")
        {
            InitializeComponent();
            btnBack.Clicked += BtnBack_ClickedAsync;
            lblScheduleTitle.Text = title;
            webViewPdf.Navigating += WebViewPdf_Navigating;
            webViewPdf.Navigated += WebViewPdf_Navigated;

            // we don't want the user loading anything yet
            listViewLoading.IsEnabled = false;


            // The viewer renders the file at the appended address, so pdf must be a publicly
            // reachable URL; with the default empty pdf the viewer opens with no document.
            webViewPdf.Source = "https://docs.google.com/gview?embedded=true&url=" + WebUtility.UrlEncode(pdf);

            // The ListView is never populated; its pull-to-refresh spinner serves only as the
            // loading indicator, shown until Navigated fires.
            listViewLoading.IsRefreshing = true;
        }

        /// <summary>
        /// Every navigation inside the viewer reshows the indicator; Navigated hides it again.
        /// </summary>
        private void WebViewPdf_Navigating(object sender, WebNavigatingEventArgs e)
        {
            listViewLoading.IsRefreshing = true;
            listViewLoading.IsVisible = true;
        }


        private void WebViewPdf_Navigated(object sender, WebNavigatedEventArgs e)
        {
            listViewLoading.IsRefreshing = false;
            listViewLoading.IsVisible = false;
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled during the pop so repeated taps cannot pop a second modal page.
            btnBack.IsEnabled = false;

            await this.Navigation.PopModalAsync(true);

            btnBack.IsEnabled = true;
        }

    }
}
