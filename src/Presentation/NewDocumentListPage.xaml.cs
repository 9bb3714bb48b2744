using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewDocumentListPage : ContentPage
	{
		#region constructor

		public NewDocumentListPage()
		{
			InitializeComponent();

			//wire button event
			btnBack.Clicked += BtnBack_ClickedAsync;

			//listview
			listViewDocuments.ItemSelected += ListViewDocuments_ItemSelectedAsync;
			listViewDocuments.IsPullToRefreshEnabled = true;
			listViewDocuments.Refreshing += ListViewDocuments_RefreshingAsync;
			// The returned task is discarded, so any failure is absorbed by the catch inside
			// LoadDocumentsAsync and the spinner is still hidden by its finally.
			_ = LoadDocumentsAsync();
		}
		#endregion

		#region LoadDocumentsAsync

		private async Task LoadDocumentsAsync()
		{
			try
			{
				// Clearing first means a failed load leaves the list empty rather than showing the
				// previous rows.
				listViewDocuments.ItemsSource = null;

				//show spinner
				listViewDocuments.IsRefreshing = true;

				//get documents from DB
				var documentDA = new DocumentDataAccess();
				var restResponse = await documentDA.GetAllDocumentsAsync();

				//use Json.net to get collection
				var json = JObject.Parse(restResponse.Content);
				// The response must hold a top-level "data" array; without it SelectToken returns
				// null, Children throws, and the list stays empty.
				List<JToken> documentTokenList = json.SelectToken("data").Children().ToList();

				//create empty collection to store documents
				var documents = new List<DocumentModel>();

				//add all documents to empty array
				foreach (JToken token in documentTokenList)
				{
					documents.Add(new DocumentModel(token));
				}

				//sort by id and set the item source of the ListView
				documents = documents.OrderBy(doc => doc.Id).ToList();

				// Ids arriving as 3, 1, 2 are shown in the order 1, 2, 3.
				listViewDocuments.ItemsSource = documents;

			}
			catch (Exception)
			{ }
			finally
			{
				//hide spinner
				listViewDocuments.IsRefreshing = false;
			}
		}
		#endregion

		#region listViewDocuments Event handlers

		private async void ListViewDocuments_RefreshingAsync(object sender, EventArgs e)
		{
			// The pull gesture sets IsRefreshing itself, so the finally in LoadDocumentsAsync is
			// what stops the spinner.
			await LoadDocumentsAsync();
		}

		private async void ListViewDocuments_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
		{
			try
			{
				//is an item selected
				if (e.SelectedItem != null)
				{
					//get selected document from listview
					var doc = e.SelectedItem as DocumentModel;

					// Clearing the selection after the push lets the same document be tapped
					// again; that clearing fires ItemSelected with null, which the check above
					// ignores.
					await Navigation.PushModalAsync(new NewDocumentDetailPage(doc));

					//set selected item to null
					listViewDocuments.SelectedItem = null;
				}
			}
			catch (Exception)
			{ }
		}

		#endregion

		#region button event handlers

		//back button
		private async void BtnBack_ClickedAsync(object sender, EventArgs e)
		{
			//temporarily disable the button to prevent multiple clicks
			btnBack.IsEnabled = false;

			// Perform the page pop
			await Navigation.PopModalAsync(true);

			//enable button again in case user returns to the page
			btnBack.IsEnabled = true;
		}

		#endregion

	}
}
