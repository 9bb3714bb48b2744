/*
 * Shows the contact entries that have a PDF and lets the user open one in a modal document page or
 * go back. The constructor reuses the institute list held by the global contact tab page when it
 * has entries. Otherwise, and on every pull-to-refresh, it fetches contacts through the data
 * access layer, keeps those with a PDF and sorts them by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentListPage : ContentPage
    {
        public DocumentListPage()
        {
            InitializeComponent();
            btnBack.Clicked += BtnBack_ClickedAsync;
            listViewDocument.ItemSelected += ListViewDocument_ItemSelectedAsync;

            // Pull To Refresh
            listViewDocument.IsPullToRefreshEnabled = true;
            listViewDocument.Refreshing += ListViewDocument_RefreshingAsync;

            // The cached path only filters, so its order is the cached list's order, not sorted by
            // distance.
            if (Global.Gl_ContactUsTabPage != null && Global.Gl_ContactUsTabPage.InstituteList != null && Global.Gl_ContactUsTabPage.InstituteList.Count > 0)
            {
                // if there is pdf, add to the list
                var documentList = new List<ContactUsModel>();
                foreach (var contact in Global.Gl_ContactUsTabPage.InstituteList)
                {
                    if (!String.IsNullOrEmpty(contact.Pdf))
                    {
                        documentList.Add(contact);
                    }
                }

                listViewDocument.ItemsSource = documentList;
            }
            else
            {
                // The constructor cannot await, so this runs unawaited and the list stays empty
                // until the fetch completes.
                LoadDocumentDetailsAsync();
            }

        }

        private async void ListViewDocument_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadDocumentDetailsAsync();
        }

        private async Task LoadDocumentDetailsAsync()
        {
            try
            {
                // Clearing the source first and raising the refresh indicator shows an empty list
                // with a spinner; the finally block always lowers it, even when the request or
                // parsing fails.
                listViewDocument.ItemsSource = null;
                listViewDocument.IsRefreshing = true;
                ContactUsDataAccess contactUsDataAccess = new ContactUsDataAccess();
                IRestResponse response = await contactUsDataAccess.GetAllContactUsDetailsAsync();

                JObject jsonResult = JObject.Parse(response.Content);
                // The response must hold a "data" array at its root; if it does not, the exception
                // lands in the empty catch and the list stays empty.
                var contactTokenList = jsonResult.SelectToken("data").Children().ToList(); //parse array of "data" object
                var contactList = new List<ContactUsModel>();
                foreach (var item in contactTokenList)
                {
                    var contact = new ContactUsModel(item);
                    if (!String.IsNullOrEmpty(contact.Pdf))
                    {
                        contactList.Add(contact);
                    }
                }

                // Sorts ascending, so the nearest entry comes first.
                contactList = contactList.OrderBy(contact => contact.Distance).ToList();
                listViewDocument.ItemsSource = contactList;
            }
            catch (Exception)
            {
            }
            finally
            {
                listViewDocument.IsRefreshing = false;
            }
        }

        private async void ListViewDocument_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    var name = (e.SelectedItem as ContactUsModel).Name;
                    var documentUrl = (e.SelectedItem as ContactUsModel).Pdf;
                    await Navigation.PushModalAsync(new DocumentDetailPage(name, documentUrl));
                    // ItemSelected fires only on a change, so clearing lets the same row be tapped
                    // again. The null event this raises is skipped by the check above.
                    listViewDocument.SelectedItem = null;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled while the pop is awaited so a second tap cannot pop another modal page.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }
    }
}
