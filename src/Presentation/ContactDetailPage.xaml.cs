/*
 * Shows one contact location in a modal page: the model given to the constructor fills the labels,
 * the opening-hours list and a small map. The button handlers then read the same SelectedContactUs
 * to send an email, dial the number, open a maps app or close the page. Most steps catch every
 * exception and discard it, so a failure leaves that part empty or makes a button do nothing.
 */
using caldevik.BusinessLogic;
using Plugin.Messaging;
using System;
using System.Globalization;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailPage : ContentPage
    {
        #region Public Properties

        /// <summary>
        /// Set only by the constructor, and only when the model is not null; every handler reads
        /// it, and when it is null their member access throws into their own catch.
        /// </summary>
        public ContactUsModel SelectedContactUs { get; set; }

        #endregion Public Properties

        #region Constructors

        public ContactDetailPage(ContactUsModel contactUsModel)
        {
            InitializeComponent();

            // Handlers are attached even when no model is given, so the buttons exist but fail
            // inside their catch blocks.
            btnBack.Clicked += BtnBack_ClickedAsync;
            btnGetDirections.Clicked += BtnGetDirections_Clicked;
            btnCallUs.Clicked += BtnCallUs_ClickedAsync;
            btnEmailUs.Clicked += BtnEmailUs_Clicked;

            // The opening-hours list is display-only; disabling it stops rows from being tapped or
            // selected.
            listViewTimeSlots.IsEnabled = false;

            // With a null model the labels, list and map keep whatever the XAML defines.
            if (contactUsModel != null)
            {
                SelectedContactUs = contactUsModel;

                LoadContactDetails();
            }
        }

        #endregion Constructors

        #region Events
        //*******************************************************BtnEmailUs_Clicked**************************************************//
        private void BtnEmailUs_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A null or empty Email means the button does nothing.
                if (!string.IsNullOrEmpty(SelectedContactUs.Email))
                {
                    // Only the recipient is filled; subject and body are passed as empty strings.
                    CrossMessaging.Current.EmailMessenger.SendEmail(SelectedContactUs.Email, "", "");
                }
            }
            catch (Exception ex)
            {

            }
        }
        //*******************************************************BtnEmailUs_Clicked**************************************************//

        //*******************************************************BtnCallUs_ClickedAsync**************************************************//
        private async void BtnCallUs_ClickedAsync(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(SelectedContactUs.ContactNumber))
                {
                    var phoneNumberSender = CrossMessaging.Current.PhoneDialer;
                    // When the device reports it cannot dial, the user sees the alert instead of a
                    // silent no-op.
                    if (phoneNumberSender.CanMakePhoneCall)
                    {
                        phoneNumberSender.MakePhoneCall(SelectedContactUs.ContactNumber , null);                     
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Cannot make call. Check your network connection.", "ok");
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, including a null model, produces the same alert as a device that
                // cannot dial.
                await DisplayAlert("Alert", "Cannot make call. Check your network connection.", "ok");
            }
        }
        //*******************************************************BtnCallUs_ClickedAsync**************************************************//

        #endregion Events

        #region Public Methods

        //******************************************************LoadContactDetails***************************************************//
        public void LoadContactDetails()
        {
            try
            {
                // Public, so it can be called again after SelectedContactUs changes; SetUpMap
                // clears the old map first, so repeated calls do not stack maps.
                lblContactName.Text = SelectedContactUs.Name;
                lblLocation.Text = SelectedContactUs.Address;

                listViewTimeSlots.ItemsSource = SelectedContactUs.OpeningHours;
                // Height grows by 120 per entry, e.g. 3 opening-hours rows give a request of 360;
                // a null OpeningHours throws here, and the catch then skips SetUpMap.
                listViewTimeSlots.HeightRequest = SelectedContactUs.OpeningHours.Count * 120;

                SetUpMap();
            }
            catch (Exception ex)
            {

            }
        }
        //******************************************************LoadContactDetails***************************************************//

        //******************************************************SetUpMap***************************************************//
        private void SetUpMap()
        {
            try
            {
                // Removing earlier children lets a second call replace the map rather than add
                // another.
                gridMap.Children.Clear();

                // The coordinates use a dot as decimal separator whatever the device's culture; any
                // parse failure leaves the map area empty because of the catch below.
                Position position = new Position(double.Parse(SelectedContactUs.Latitude, CultureInfo.InvariantCulture), double.Parse(SelectedContactUs.Longitude, CultureInfo.InvariantCulture));

                Map map = new Map();
                // A disabled map cannot be panned or zoomed, so it stays a fixed preview.
                map.IsEnabled = false;
                map.HeightRequest = 150;

                gridMap.Children.Add(map);

                // Centres the view on the contact with a 5-mile radius around it.
                var mapSpan = MapSpan.FromCenterAndRadius(position, Distance.FromMiles(5));

                map.MoveToRegion(mapSpan);

                Pin pin = new Pin();
                pin.Position = position;
                // The pin shows the address as its label.
                pin.Label = SelectedContactUs.Address;

                map.Pins.Add(pin);
            }
            catch (Exception ex)
            {

            }
        }
        //******************************************************SetUpMap***************************************************//

        #endregion Public Methods

        #region Private Methods

        //****************************************************BtnBack_ClickedAsync*****************************************************//
        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabling the button during the animated pop stops a second tap from popping another
            // modal page.
            btnBack.IsEnabled = false;

            await Navigation.PopModalAsync(true);

            btnBack.IsEnabled = true;
        }
        //****************************************************BtnBack_ClickedAsync*****************************************************//

        //***********************************************BtnGetDirections_Clicked******************************************************//
        private void BtnGetDirections_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Platforms other than iOS and Android match no case, so the button does nothing
                // there.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        // The address is URL-encoded, so "1 Main St" becomes "1+Main+St" in the
                        // Apple Maps query.
                        Device.OpenUri(new Uri(string.Format("http://maps.apple.com/?q={0}", WebUtility.UrlEncode(SelectedContactUs.Address))));
                        break;

                    case Device.Android:

                        // Coordinates 0,0 with a q parameter make the Android maps app search for
                        // the encoded address rather than open a fixed point.
                        Device.OpenUri(new Uri(string.Format("geo:0,0?q={0}", WebUtility.UrlEncode(SelectedContactUs.Address))));
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        //***********************************************BtnGetDirections_Clicked******************************************************//

        #endregion Private Methods
    }
}
