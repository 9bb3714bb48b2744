/*
 * Fetches About Us entries through AboutUsDataAccess, parses the "data" array of the JSON response
 * into AboutUsModel objects and binds them to the list view. The constructor wires the back
 * button, item selection and pull-to-refresh, then starts the first load, and each refresh reruns
 * that load. Selecting an entry opens its detail page modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Newtonsoft.Json.Linq;
using caldevik.DataAccess;
using caldevik.BusinessLogic;
using RestSharp;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsListPage : ContentPage
    {
        public AboutUsListPage()
        {
            InitializeComponent();
			this.btnBack.Clicked += BtnBack_ClickedAsync;
			this.listViewAboutUs.IsPullToRefreshEnabled = true;
			// Attach to ItemSelected event on ListView
			this.listViewAboutUs.ItemSelected += ListViewAboutUs_ItemSelectedAsync;
			// Attach to Refreshing event on ListView
			this.listViewAboutUs.Refreshing += ListViewAboutUs_Refreshing;
            // Not awaited, so the constructor returns before the data arrives, and the refresh
            // indicator shows meanwhile.
            LoadAllAboutUsDetailsAsync();
		}

		private void ListViewAboutUs_Refreshing(object sender, EventArgs e)
		{
			// Reload all About Us details
			LoadAllAboutUsDetailsAsync();
		}

		private async void ListViewAboutUs_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
		{
			try
			{
				// Detaching stops the SelectedItem reset below from re-entering this handler, and
				// the finally block reattaches it even if navigation throws.
				this.listViewAboutUs.ItemSelected -= ListViewAboutUs_ItemSelectedAsync;
				if (e.SelectedItem != null)
				{
					await Navigation.PushModalAsync(new AboutUsDetailPage(e.SelectedItem as AboutUsModel), true);

					// Clear list item selection
					this.listViewAboutUs.SelectedItem = null;
				}
			}
			catch (Exception ex)
			{

			}
			finally
			{
				this.listViewAboutUs.ItemSelected += ListViewAboutUs_ItemSelectedAsync;
			}
		}

		private async void LoadAllAboutUsDetailsAsync()
		{
			try
			{
				// Clear listview items
				this.listViewAboutUs.ItemsSource = null;
				// Any exception, such as a failed request, non-JSON content or a missing "data"
				// token, is caught, which leaves ItemsSource null and the list empty.
				this.listViewAboutUs.IsRefreshing = true;
                // Load all About Us details
				AboutUsDataAccess objAboutUsDataAccess = new AboutUsDataAccess();
				IRestResponse objRestResponse = await objAboutUsDataAccess.GetAboutUsDetailsAsync();
				JObject objresponse = JObject.Parse(objRestResponse.Content);
				// Each child of "data" becomes one AboutUsModel, kept in response order.
				List<JToken> lstJson = objresponse.SelectToken("data").Children().ToList();
				List<AboutUsModel> lstAboutUsModel = new List<AboutUsModel>();
				// Map Json collection to object collection
				foreach (var jToken in lstJson)
				{
					lstAboutUsModel.Add(new AboutUsModel(jToken));
				}
				this.listViewAboutUs.ItemsSource = lstAboutUsModel;
			}
			catch (Exception)
			{
			}
			finally
			{
				this.listViewAboutUs.IsRefreshing = false;
			}
		}

		private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
			// Disabling the button blocks a second tap from popping twice while the animation
			// runs.
			this.btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);

			this.btnBack.IsEnabled = true;
		}
	}
}
