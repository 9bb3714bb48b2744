using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VimeoTabPage : ContentPage
    {
        public VimeoTabPage()
        {
            InitializeComponent();

            // Before the first page load, the list view is shown disabled and refreshing so that
            // its spinner serves as a loading indicator.
            listViewDownloading.IsEnabled = false;
            listViewDownloading.IsVisible = true;
            listViewDownloading.IsRefreshing = true;

            webViewVimeo.Source = Global.VimeoChannelURL;
            // Navigating turns the spinner on and Navigated turns it off, so every page load shows
            // it until loading finishes.
            webViewVimeo.Navigating += WebViewVimeo_Navigating;
            webViewVimeo.Navigated += WebViewVimeo_Navigated;
            btnBack.Clicked += BtnBack_ClickedAsync;
        }

        void BtnVimeoHome_Clicked(object sender, EventArgs e)
        {
            // Reloads the channel only when the current URL lacks the channel id, compared in
            // lower case; the cast expects Source to be a URL source.
            if (((UrlWebViewSource)webViewVimeo.Source).Url.ToLower().Contains(Global.VimeoChannelId.ToLower()) == false)
            {
                webViewVimeo.Source = Global.VimeoChannelURL;
            }
        }

        void WebViewVimeo_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                listViewDownloading.IsVisible = true;
                listViewDownloading.IsRefreshing = true;
            }
            catch (Exception)
            {

            }
        }

        void WebViewVimeo_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                listViewDownloading.IsVisible = false;
                listViewDownloading.IsRefreshing = false;
            }
            catch (Exception)
            {

            }
        }

        async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button until the animated pop completes stops a second tap from
            // popping another modal page.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
