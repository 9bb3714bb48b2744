/*
 * Shows the given attendees in a list under a header that counts them, and closes this modally
 * pushed page when the back button is tapped.
 */
using System;
using System.Collections.Generic;
using caldevik.BusinessLogic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleGoingPage : ContentPage
    {
        private List<EventAttendesModel> EventAttendesList { get; set; }
        /// <summary>
        /// attendesList must not be null, since its Count is read at once.
        /// </summary>
        public PeopleGoingPage(List<EventAttendesModel> attendesList, bool isPastEvent)
        {
            InitializeComponent();
            btnBack.Clicked += BtnBack_ClickedAsync;
            EventAttendesList = attendesList;
            // With three attendees the header reads "3 Went" for a past event and "3 Going"
            // otherwise.
            if(isPastEvent)
            {
                lblPeopleGoing.Text = EventAttendesList.Count + " Went";
            }
            else
            {
            lblPeopleGoing.Text = EventAttendesList.Count + " Going";
            }
            listViewPeopleGoing.IsEnabled = true;
            listViewPeopleGoing.ItemSelected += ListViewPeopleGoing_ItemSelected;
            listViewPeopleGoing.ItemsSource = EventAttendesList;
        }

        void ListViewPeopleGoing_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps tapped rows from staying highlighted, so the list is
            // for display only.
            listViewPeopleGoing.SelectedItem = null;
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button while the page closes stops repeated taps from popping the
            // modal stack twice.
            btnBack.IsEnabled = false;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
