/*
 * Shows one picture at full size from its address, with caching, and a back button that closes
 * this modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureBoardDetailPage : ContentPage
    {
        /// <summary>
        /// Shows the full picture at url.
        /// </summary>
        public PictureBoardDetailPage(string url)
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            // new Uri throws on a null, relative or malformed url, so the page can only be built
            // with an absolute address.
            imgPicture.Source = new UriImageSource
            {
                CachingEnabled = true,
                Uri = new Uri(url)
            };
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            btnBack.IsEnabled = false;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
