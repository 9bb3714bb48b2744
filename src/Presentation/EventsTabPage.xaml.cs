/*
 * Shows the app's events on two tabs, upcoming and past, loaded by one request whose JSON "data"
 * array is turned into EventModel objects. LoadEventsAsync splits events at the current time: past
 * events are sorted newest first and upcoming events soonest first. It binds both lists and shows
 * a message when nothing is upcoming. The tab buttons only switch which of the two boxes is
 * visible, and pulling to refresh on either list reloads both. Tapping an event opens
 * EventDetailPage modally, and the back button pops this modal page.
 */
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsTabPage : ContentPage
    {
        /// <summary>
        /// Each load replaces these lists with new instances instead of clearing them, so a
        /// reference taken earlier keeps the old contents.
        /// </summary>
        public List<EventModel> UpcomingEventsList = new List<EventModel>();
        public List<EventModel> PassedEventsList = new List<EventModel>();
        /// <summary>
        /// ResetSearch replaces this with a new empty list.
        /// </summary>
        List<EventModel> SearchResults = new List<EventModel>();
        EventDataAccess eventDA = new EventDataAccess();
        public EventsTabPage()
        {
            InitializeComponent();
            // The selection handlers detach themselves while they navigate and reattach afterwards
            // (see ListViewPastEvents_ItemSelectedAsync).
            listViewUpcomingEvents.ItemSelected +=ListViewUpcomingEvents_ItemSelectedAsync;
            listViewPastEvents.ItemSelected +=ListViewPastEvents_ItemSelectedAsync;
            listViewUpcomingEvents.IsPullToRefreshEnabled = true;
            listViewUpcomingEvents.Refreshing += ListViewUpcomingEvents_RefreshingAsync;
            listViewPastEvents.IsPullToRefreshEnabled = true;
            listViewPastEvents.Refreshing += ListViewPastEvents_RefreshingAsync;
            btnTabUpcoming.Clicked +=BtnTabUpcoming_Clicked;
            btnTabPast.Clicked +=BtnTabPast_Clicked;
            // Starts in the same state BtnTabUpcoming_Clicked produces, so the Upcoming tab is
            // active first.
            btnTabUpcoming.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxUpcoming.IsVisible = true;
            btnTabPast.TextColor = Color.Gray;
            boxPast.IsVisible = false;
            tabUnderlineGrid.Margin = new Thickness(0, 50.0, 0, 0);
            ResetSearch();
            lblNoUpcomingEventsMessage.Text = "";
            lblNoUpcomingEventsMessage.IsVisible = false;
            // The constructor cannot await, so this runs on in the background and the lists fill
            // in once the request completes.
            LoadEventsAsync();
            btnBack.Clicked +=BtnBack_ClickedAsync;
        }

        private void TxtEventSearch_Focused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Marks the active tab with the BackgroundRed resource color and greys the other; exactly
        /// one of the two boxes stays visible.
        /// </summary>
        private void BtnTabUpcoming_Clicked(object sender, EventArgs e)
        {
            btnTabUpcoming.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxUpcoming.IsVisible = true;
            btnTabPast.TextColor = Color.Gray;
            boxPast.IsVisible = false;
        }

        private void BtnTabPast_Clicked(object sender, EventArgs e)
        {
            btnTabPast.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxPast.IsVisible = true;
            btnTabUpcoming.TextColor = Color.Gray;
            boxUpcoming.IsVisible = false;
        }

        /// <summary>
        /// Both refresh handlers reload both lists, since one request feeds both tabs.
        /// </summary>
        private async void ListViewPastEvents_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadEventsAsync();
        }

        private async void ListViewUpcomingEvents_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadEventsAsync();
        }

        /// <summary>
        /// Clears both lists and sets their refresh indicators, fetches all events, then splits and
        /// sorts them into the two public lists before binding them.
        /// </summary>
        public async Task LoadEventsAsync()
        {
            try
            {
                lblNoUpcomingEventsMessage.Text = "";
                lblNoUpcomingEventsMessage.IsVisible = false;
                // Nulling the sources first means the lists stay empty for the whole request and
                // remain empty if it fails.
                listViewUpcomingEvents.ItemsSource = null;
                listViewPastEvents.ItemsSource = null;
                listViewUpcomingEvents.IsRefreshing = true;
                listViewPastEvents.IsRefreshing = true;
                IRestResponse response = await eventDA.GetAllEventsAsync();
                JObject jObject = JObject.Parse(response.Content);
                // Expects a top-level "data" array in the response, with one child token per event
                // for the EventModel constructor.
                var eventTokenList = jObject.SelectToken("data").Children().ToList();
                UpcomingEventsList = new List<EventModel>();
                PassedEventsList = new List<EventModel>();
                foreach (JToken jsonObject in eventTokenList)
                {
                    EventModel ev = new EventModel(jsonObject);
                    // An event dated 09:00 today is past when loaded at 10:00. An event dated
                    // exactly now counts as upcoming because the comparison is strict.
                    if (ev.EventDate < DateTime.Now)
                    {
                        PassedEventsList.Add(ev);
                    }
                    else
                    {
                        UpcomingEventsList.Add(ev);
                    }
                }
                // For example, events on the 5th, 2nd and 9th show as 2, 5, 9 under Upcoming; past
                // events on the 1st and 3rd show as 3, 1.
                UpcomingEventsList = UpcomingEventsList.OrderBy(ev => ev.EventDate).ToList();
                PassedEventsList = PassedEventsList.OrderByDescending(ev => ev.EventDate).ToList();
                listViewUpcomingEvents.ItemsSource = UpcomingEventsList;
                listViewPastEvents.ItemsSource = PassedEventsList;
                // The message covers only the upcoming list; an empty past list gets no message.
                if (UpcomingEventsList.Count == 0)
                {
                    lblNoUpcomingEventsMessage.Text = "No Upcoming events.";
                    lblNoUpcomingEventsMessage.IsVisible = true;
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // Runs after success or any swallowed failure, so neither spinner is left running.
                listViewUpcomingEvents.IsRefreshing = false;
                listViewPastEvents.IsRefreshing = false;
            }
        }

        /// <summary>
        /// Shows the title again and empties SearchResults; the constructor and the cancel button
        /// both call it.
        /// </summary>
        void ResetSearch()
        {
            try
            {
                lblTitle.IsVisible = true;
                SearchResults = new List<EventModel>();
            }
            catch (Exception)
            {
                
               
            }
        }

        private void BtnCancelSearch_Clicked(object sender, EventArgs e)
        {
            ResetSearch();
        }

        private async void TxtEventSearch_CompletedAsync(object sender, EventArgs e)
        {
        }

        private void BtnEventSearch_Clicked(object sender, EventArgs e)
        {
           
        }

        private async void ListViewPastEvents_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Detaching first stops the SelectedItem reset in finally from raising this
                // handler again. It also keeps further selections on this list from pushing a
                // second page while one is opening.
                listViewPastEvents.ItemSelected -= ListViewPastEvents_ItemSelectedAsync;
                if (e.SelectedItem != null)
                {
                    // Pushing the page modally covers this page until the detail page is popped.
                    await Navigation.PushModalAsync(new EventDetailPage(e.SelectedItem as EventModel), true);
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // Clearing the selection lets the same event be tapped again later.
                listViewPastEvents.SelectedItem = null;
                listViewPastEvents.ItemSelected += ListViewPastEvents_ItemSelectedAsync;
            }
        }

        private async void ListViewUpcomingEvents_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Same detach, navigate, clear and reattach sequence as the past-events handler.
                listViewUpcomingEvents.ItemSelected -= ListViewUpcomingEvents_ItemSelectedAsync;
                if (e.SelectedItem != null)
                {
                    await Navigation.PushModalAsync(new EventDetailPage(e.SelectedItem as EventModel), true);
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                listViewUpcomingEvents.SelectedItem = null;
                listViewUpcomingEvents.ItemSelected += ListViewUpcomingEvents_ItemSelectedAsync;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // The button stays disabled while the pop animates, so repeated taps cannot pop twice;
            // the global flag is set before the pop.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
