/*
 * Shows a modal page with a class's title and its PDF, loaded into a WebView through Google's
 * embedded document viewer. The constructor wires the handlers and sets the source. Navigation
 * events then show and hide a refreshing list view that serves as a loading indicator.
 */
using System;
using System.Net;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caldevik.BusinessLogic;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassesDetailPage : ContentPage
    {
        #region Variables & Properties

        private ClassesModel SelectedClassesModel { get; set; }

        #endregion

        #region Page Events

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="model">ClassesModel</param>
        public ClassesDetailPage(ClassesModel model)
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;
            // Disabled so the list view only shows the refresh state and takes no user input.
            listViewLoading.IsEnabled = false;

            // With a null model, no source or navigation handlers are set, so the indicator turned
            // on below is not cleared by them.
            if (model != null)
            {
                SelectedClassesModel = model;
                lblClassesTitle.Text = SelectedClassesModel.Title;
                // Handlers are attached before Source is assigned so that the first load's events
                // are caught.
                webViewPdf.Navigating += WebViewPdf_Navigating;
                webViewPdf.Navigated += WebViewPdf_Navigated;

                //Load content
                webViewPdf.Source = "https://docs.google.com/gview?embedded=true&url=" + WebUtility.UrlEncode(SelectedClassesModel.Pdf);
            }

            listViewLoading.IsRefreshing = true;
        }

        /// <summary>
        /// webViewPdf_Navigated
        /// </summary>
        private void WebViewPdf_Navigated(object sender, WebNavigatedEventArgs e)
        {
            listViewLoading.IsRefreshing = false;
            listViewLoading.IsVisible = false;
        }


        /// <summary>
        /// webViewPdf_Navigating
        /// </summary>
        private void WebViewPdf_Navigating(object sender, WebNavigatingEventArgs e)
        {
            listViewLoading.IsRefreshing = true;
            listViewLoading.IsVisible = true;
        }


        /// <summary>
        /// BtnBack_Clicked
        /// </summary>
        async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled while the pop is awaited so a second tap cannot start another pop.
            btnBack.IsEnabled = false;
            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }

        #endregion
    }
}
