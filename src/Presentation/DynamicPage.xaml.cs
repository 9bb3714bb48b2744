using System;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DynamicPage : ContentPage
	{
		int PageId;

		/// <summary>
		/// A page that the school writes on its web service, opened by its id; title names it in
		/// the title row.
		/// </summary>
		public DynamicPage(int id, string title)
		{
			InitializeComponent();
			this.PageId = id;
			this.lblDynamicPageTitle.Text = title;
			this.btnBack.Clicked += this.BtnBack_ClickedAsync;
			this.webViewDynamicPage.Navigated += this.WebViewDynamicPage_Navigated;
			// The list view serves only as a spinner over the web view, so it must not take touches.
			this.listViewLoading.IsEnabled = false;
			this.LoadDynamicPageAsync();
		}

		private void WebViewDynamicPage_Navigated(object sender, WebNavigatedEventArgs e)
		{
			this.listViewLoading.IsVisible = false;
			this.listViewLoading.IsRefreshing = false;
		}

		private async void BtnBack_ClickedAsync(object sender, EventArgs e)
		{
			this.btnBack.IsEnabled = false;
			Global.IsOnWelcome = true;
			await this.Navigation.PopModalAsync(true);
			this.btnBack.IsEnabled = true;
		}

		private async void LoadDynamicPageAsync()
		{
			try
			{
				this.listViewLoading.IsVisible = true;
				this.listViewLoading.IsRefreshing = true;
				DynamicPageDataAccess dynamicPageDA = new DynamicPageDataAccess();
				IRestResponse response = await dynamicPageDA.GetDynamicPageDetailsAsync(this.PageId);
				// "data" holds the one page; its Description is shown as HTML.
				JObject json = JObject.Parse(response.Content);
				DynamicPageModel page = new DynamicPageModel(json.SelectToken("data"));
				this.webViewDynamicPage.Source = new HtmlWebViewSource { Html = page.Description };
			}
			catch (Exception)
			{
				this.listViewLoading.IsVisible = false;
				this.listViewLoading.IsRefreshing = false;
			}
		}
	}
}
