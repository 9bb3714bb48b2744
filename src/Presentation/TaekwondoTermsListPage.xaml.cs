/*
 * Shows a Xamarin.Forms list of Taekwondo terms fetched over REST, opens a term's detail page
 * modally when one is tapped, and goes back with a button. The constructor wires the handlers and
 * starts the first load, and pull-to-refresh runs the same load again. Loading parses the
 * response's "data" children into models and keeps only those with a non-empty Description.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using caldevik.DataAccess;
using caldevik.BusinessLogic;

namespace caldevik.Presentation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TaekwondoTermsListPage : ContentPage
	{
        public TaekwondoTermsListPage()
        {
            InitializeComponent();
            this.btnBack.Clicked += BtnBack_ClickedAsync;
            this.listViewKoreanTerms.IsPullToRefreshEnabled = true;
            this.listViewKoreanTerms.ItemSelected += ListViewKoreanTerms_ItemSelectedAsync;
            this.listViewKoreanTerms.Refreshing += ListViewKoreanTerms_Refreshing;
           
            // The load is async void, so the constructor returns before the list is filled.
            this.LoadAllKoreanTermsAsync();
        }

        void ListViewKoreanTerms_Refreshing(object sender, EventArgs e)
        {
            this.LoadAllKoreanTermsAsync();
        }

        private async void ListViewKoreanTerms_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                this.listViewKoreanTerms.ItemSelected -= ListViewKoreanTerms_ItemSelectedAsync;
                // Resetting the selection to null raises ItemSelected with a null item, and this
                // check skips that case.
                if (e.SelectedItem != null)
                {
                    TaekwondoTermsModel term = e.SelectedItem as TaekwondoTermsModel;
                    
                    await Navigation.PushModalAsync(new TaekwondoTermsDetailPage(term), true);
                    this.listViewKoreanTerms.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                this.listViewKoreanTerms.ItemSelected += ListViewKoreanTerms_ItemSelectedAsync;

            }
        }

        private async void LoadAllKoreanTermsAsync()
        {
            try
            {
               
                // Clearing ItemsSource empties the list, and the spinner stays on until the
                // finally block clears it, whether parsing succeeds or throws.
                this.listViewKoreanTerms.ItemsSource = null;
                this.listViewKoreanTerms.IsRefreshing = true;
                TaekwondoTermsDataAccess termsDA = new TaekwondoTermsDataAccess();
                IRestResponse response = await termsDA.GetAllKoreanTermsAsync();
                JObject json = JObject.Parse(response.Content);
                List<JToken> termTokenList = json.SelectToken("data").Children().ToList();
                List<TaekwondoTermsModel> termsList = new List<TaekwondoTermsModel>();
                foreach (JToken jsonData in termTokenList)
                {
                    TaekwondoTermsModel term = new TaekwondoTermsModel(jsonData);
                    // For example, three tokens where one has an empty Description give two rows.
                    if (!String.IsNullOrEmpty(term.Description))
                    {
                        termsList.Add(term);
                    }
                    
                }
                this.listViewKoreanTerms.ItemsSource = termsList;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                this.listViewKoreanTerms.IsRefreshing = false;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button blocks a second tap from popping another page while the
            // animated pop is awaited.
            this.btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await this.Navigation.PopModalAsync(true);
            this.btnBack.IsEnabled = true;
        }

    
    }
}
