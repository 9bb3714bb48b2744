/*
 * Shows one event's details, fetched from the server by its id, and lets the user see who is going
 * and sign up by name. The constructor starts the load without awaiting it. The load fills the
 * labels, stores the event and decides whether the event is past, and both button handlers rely on
 * what it stored. After a sign-up is posted, the load runs again so the count and the list match
 * the server.
 */
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailPage : ContentPage
    {
        /// <summary>
        /// Stays null until a load succeeds, so tapping the attendee button before then does
        /// nothing.
        /// </summary>
        private EventModel SelectedEvent { get; set; }
        /// <summary>
        /// Set together with SelectedEvent on each load; it chooses the button wording, hides the
        /// sign-up row and is passed to the attendee page.
        /// </summary>
        private bool IsPastEvent;
        private readonly int EventId;
        EventDataAccess eventDA = new EventDataAccess();

        /// <summary>
        /// Opens a listed event; its details and attendees are loaded again by its id.
        /// </summary>
        public EventDetailPage(EventModel model) : this(model.Id)
        {
        }

        /// <summary>
        /// Opens the event that an alert names by its id.
        /// </summary>
        public EventDetailPage(int eventId)
        {
            InitializeComponent();
            EventId = eventId;
            btnBack.Clicked += BtnBack_ClickedAsync;
            btnPeopleGoing.Clicked += BtnPeopleGoing_ClickedAsync;
            btnGoing.Clicked += BtnGoing_ClickedAsync;
            // Not awaited, so the page can appear at once; the load catches its own exceptions, so
            // a failed load leaves the fields empty and SelectedEvent null.
            _ = LoadEventDetailsAsync();
        }

        private async Task LoadEventDetailsAsync()
        {
            try
            {
                IRestResponse response = await eventDA.GetEventDetailsByIdAsync(EventId);
                // "data" is the event itself, with its attendees in "EventAttendes".
                JToken data = JObject.Parse(response.Content).SelectToken("data");
                EventModel ev = new EventModel(data);
                // Each load builds a fresh model, so a reload after a sign-up replaces the
                // attendee list rather than adding to the old one.
                foreach (JToken attende in data.SelectToken("EventAttendes").Children())
                {
                    ev.EventAttendes.Add(new EventAttendesModel(attende));
                }
                SelectedEvent = ev;
                // The same split as the events list: an event whose time has passed is past.
                IsPastEvent = ev.EventDate < DateTime.Now;

                lblEventName.Text = ev.EventName;
                lblEventDate.Text = ev.DisplayDate;
                lblEventLocation.Text = ev.Location;
                lblEventDescription.Text = ev.Description;
                if (!string.IsNullOrEmpty(ev.ImgUrl))
                {
                    imgEvent.Source = ev.ImgUrl;
                }
                // For example, three attendees of an event that started an hour ago give "3 Went",
                // and the same three before it starts give "3 Going".
                btnPeopleGoing.Text = ev.EventAttendes.Count + (IsPastEvent ? " Went" : " Going");
                stackSignUp.IsVisible = !IsPastEvent;
            }
            catch (Exception)
            {
            }
        }

        private async void BtnPeopleGoing_ClickedAsync(object sender, EventArgs e)
        {
            if (SelectedEvent == null)
            {
                return;
            }
            btnPeopleGoing.IsEnabled = false;
            await Navigation.PushModalAsync(new PeopleGoingPage(SelectedEvent.EventAttendes, IsPastEvent), true);
            btnPeopleGoing.IsEnabled = true;
        }

        private async void BtnGoing_ClickedAsync(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtUserName.Text))
            {
                await DisplayAlert("Alert", "Please enter your name.", "ok");
                return;
            }
            try
            {
                // Disabled while posting so a double tap signs up only once.
                btnGoing.IsEnabled = false;
                EventAttendesDataAccess attendesDA = new EventAttendesDataAccess();
                await attendesDA.SaveEventAttendesDetailAsync(new EventAttendesModel { UserName = txtUserName.Text, EventId = EventId });
                txtUserName.Text = "";
                // Reloading puts the new attendee into the count and the list; if the post throws,
                // the name is not cleared, so the user can try again.
                await LoadEventDetailsAsync();
            }
            catch (Exception)
            {
            }
            finally
            {
                btnGoing.IsEnabled = true;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            btnBack.IsEnabled = false;
            // Disabled while the modal pops, so a second tap cannot also pop the page beneath it.
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
