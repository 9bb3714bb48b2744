/*
 * Lists the school's classes fetched from the web service and opens a detail page for the one
 * tapped. The constructor wires the back button, item selection and pull-to-refresh, then starts a
 * load it does not await. Each load clears the list, shows the spinner, turns the response's
 * "data" array into ClassesModel items, and stops the spinner whatever the outcome. The selection
 * and back handlers each guard against repeated taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using caldevik.DataAccess;
using caldevik.BusinessLogic;
using RestSharp;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassesListPage : ContentPage
    {
        public ClassesListPage()
        {
            InitializeComponent();
            this.btnBack.Clicked += BtnBack_ClickedAsync;
            this.listViewClasses.IsPullToRefreshEnabled = true;
            this.listViewClasses.ItemSelected += ListViewClasses_ItemSelectedAsync;
            this.listViewClasses.Refreshing += ListViewClasses_Refreshing;
            // This call is not awaited, because a constructor cannot await, so the list fills in
            // when the request completes.
            LoadAllClassesDetailsAsync();
        }

        private void ListViewClasses_Refreshing(object sender, EventArgs e)
        {
            LoadAllClassesDetailsAsync();
        }

        private async void ListViewClasses_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Detached while the detail page opens, so the reset below does not re-enter.
                this.listViewClasses.ItemSelected -= ListViewClasses_ItemSelectedAsync;
                if (e.SelectedItem != null)
                {
                    await Navigation.PushModalAsync(new ClassesDetailPage(e.SelectedItem as ClassesModel), true);

                    // Clear list item selection
                    this.listViewClasses.SelectedItem = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The handler is reattached in finally, so taps keep working after a failed push.
                this.listViewClasses.ItemSelected += ListViewClasses_ItemSelectedAsync;
            }
        }

        private async void LoadAllClassesDetailsAsync()
        {
            try
            {
                // The list is cleared first, so a failed load leaves it empty instead of showing
                // stale items.
                this.listViewClasses.ItemsSource = null;
                this.listViewClasses.IsRefreshing = true;
                ClassesDataAccess objClassesDataAccess = new ClassesDataAccess();
                IRestResponse objRestResponse = await objClassesDataAccess.GetAllCurriculumDetailsAsync();
                // An empty or non-JSON body, or a missing "data" token, throws here, and the catch
                // swallows the error.
                JObject objresponse = JObject.Parse(objRestResponse.Content);
                List<JToken> lstJson = objresponse.SelectToken("data").Children().ToList();
                List<ClassesModel> lstClassesModel = new List<ClassesModel>();
                foreach (var jToken in lstJson)
                {
                    lstClassesModel.Add(new ClassesModel(jToken));
                }
                this.listViewClasses.ItemsSource = lstClassesModel;
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs in finally, so the spinner stops on failure as well.
                this.listViewClasses.IsRefreshing = false;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            this.btnBack.IsEnabled = false;
            // IsOnWelcome is set back to true before the pop, so the welcome screen's tiles accept
            // taps again.
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            this.btnBack.IsEnabled = true;
        }
    }
}
