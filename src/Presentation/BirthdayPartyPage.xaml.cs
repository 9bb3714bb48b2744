/*
 * Fetches birthday party details and shows the first entry's Description HTML in a web view, with
 * a refreshing list view serving as the loading spinner. The constructor starts the fetch without
 * awaiting it. The spinner is hidden by the Navigated handler once HTML loads, or by the fetch's
 * finally block when no source was set.
 */
using System;
using System.Linq;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BirthdayPartyPage : ContentPage
	{
		public BirthdayPartyPage()
		{
			InitializeComponent();
			this.btnBack.Clicked += this.BtnBack_ClickedAsync;
			this.webViewBirthday.Navigated += this.WebViewBirthday_Navigated;
			this.listViewLoading.IsEnabled = false;
			// Async void, so the constructor returns before the response arrives; every failure is
			// swallowed inside.
			this.LoadBirthdayPageAsync();

		}

		private void WebViewBirthday_Navigated(object sender, WebNavigatedEventArgs e)
		{
			this.listViewLoading.IsVisible = false;
			this.listViewLoading.IsRefreshing = false;
		}

		private async void BtnBack_ClickedAsync(object sender, EventArgs e)
		{
			// Disabled while the pop runs, so a second tap cannot start another pop.
			this.btnBack.IsEnabled = false;
			Global.IsOnWelcome = true;
			await this.Navigation.PopModalAsync(true);
			this.btnBack.IsEnabled = true;
		}

		private async void LoadBirthdayPageAsync()
		{
			try
			{
				this.listViewLoading.IsVisible = true;
				this.listViewLoading.IsRefreshing = true;
				HtmlWebViewSource source = new HtmlWebViewSource();
				BirthdayPartyDataAccess birthdayPartyDA = new BirthdayPartyDataAccess();
				IRestResponse response = await birthdayPartyDA.GetBirthdayPartyDetailsAsync();
				JObject json = JObject.Parse(response.Content);
				// A missing "data" token throws here and lands in the empty catch; only the first
				// child is shown.
				var birthdayPartyList = json.SelectToken("data").Children().ToList();
				if (birthdayPartyList.Count > 0)
				{
					source.Html = birthdayPartyList[0].Value<string>("Description");
					this.webViewBirthday.Source = source;

				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// With nothing to load, Navigated never comes to hide the spinner.
				if (this.webViewBirthday.Source == null)
				{
					this.listViewLoading.IsVisible = false;
					this.listViewLoading.IsRefreshing = false;
				}
			}
		}
	}
}
