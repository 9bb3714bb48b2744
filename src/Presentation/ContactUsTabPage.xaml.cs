using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caldevik.DataAccess;
using caldevik.BusinessLogic;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;

namespace caldevik.Presentation
{
    /// <summary>
    /// ContactUs tab page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsTabPage : ContentPage
    {
        /// <summary>
        /// The contact da
        /// </summary>
        ContactUsDataAccess contactDA = new ContactUsDataAccess();
        
        /// <summary>
        /// The institute list
        /// </summary>
        public List<ContactUsModel> InstituteList = new List<ContactUsModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:caldevik.Presentation.ContactUsTabPage"/> class.
        /// </summary>
        public ContactUsTabPage()
        {
            InitializeComponent();
            listViewContactUs.IsPullToRefreshEnabled = true;

            listViewContactUs.ItemSelected += ListViewContactUs_ItemSelectedAsync;

            listViewContactUs.Refreshing += ListViewContactUs_RefreshingAsync;

            // Not awaited, since a constructor cannot await; the load finishes after construction
            // and any error is swallowed inside the method.
            LoadAllContactUsDetailsAsync();

            btnBack.Clicked += BtnBack_ClickedAsync;

        }

        /// <summary>
        /// Listviews the contact us refreshing async.
        /// </summary>
        /// <returns>The contact us refreshing async.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void ListViewContactUs_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadAllContactUsDetailsAsync();
        }

        /// <summary>
        /// Loads all contact us details async.
        /// </summary>
        /// <returns>The all contact us details async.</returns>
        public async Task LoadAllContactUsDetailsAsync()
        {
            try
            {
                // Clearing the source first leaves the list empty while loading; if the fetch or
                // parsing throws, the list stays empty instead of showing stale rows.
                listViewContactUs.ItemsSource = null;
                listViewContactUs.IsRefreshing = true;

                var response = await contactDA.GetAllContactUsDetailsAsync();
                var json = JObject.Parse(response.Content);
                // Each child of the "data" token becomes one location; if "data" is absent, this
                // throws and the empty list remains.
                var contactDetailList = json.SelectToken("data").Children().ToList();
                InstituteList = new List<ContactUsModel>();
                foreach (var item in contactDetailList)
                {
                    InstituteList.Add(new ContactUsModel(item));
                }
                // Sorted ascending by Distance, so the nearest location is listed first; OrderBy
                // is stable, so equal distances keep the service's order.
                InstituteList = InstituteList.OrderBy(contact => contact.Distance).ToList();
                listViewContactUs.ItemsSource = InstituteList;
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // Runs on success and failure alike, so the pull-to-refresh spinner always stops,
                // including when this call came from the constructor.
                listViewContactUs.IsRefreshing = false;
            }


        }

        /// <summary>
        /// Listviews the contact us item selected async.
        /// </summary>
        /// <returns>The contact us item selected async.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void ListViewContactUs_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {

            try {
                if (e.SelectedItem != null)
                {
                    await Navigation.PushModalAsync(new ContactDetailPage(e.SelectedItem as ContactUsModel), true);

                    // Clearing the selection lets the same row open its details again; this line
                    // raises ItemSelected with null, which the check above ignores.
                    listViewContactUs.SelectedItem = null;

                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Btns the back clicked async.
        /// </summary>
        /// <returns>The back clicked async.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled while the pop animates so a double tap cannot pop a second page.
            btnBack.IsEnabled = false;
            // Set before popping so the welcome screen already sees the flag when it reappears.
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
