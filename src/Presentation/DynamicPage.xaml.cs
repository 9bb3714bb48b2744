using System;
namespace caldevik.Presentation
{
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class DynamicPage : Xamarin.Forms.ContentPage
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

		private void WebViewDynamicPage_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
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
				caldevik.DataAccess.DynamicPageDataAccess da = new caldevik.DataAccess.DynamicPageDataAccess();
				RestSharp.IRestResponse response = await da.GetDynamicPageDetailsAsync(this.PageId);
				// "data" holds the one page; its Description is shown as HTML.
				Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
				caldevik.BusinessLogic.DynamicPageModel page = new caldevik.BusinessLogic.DynamicPageModel(o.SelectToken("data"));
				this.webViewDynamicPage.Source = new Xamarin.Forms.HtmlWebViewSource { Html = page.Description };
			}
			catch (Exception)
			{
				this.listViewLoading.IsVisible = false;
				this.listViewLoading.IsRefreshing = false;
			}
		}
	}
}
