/*
 * Drives a two-tab page of alerts and news. The constructor wires the list and button events,
 * selects the alerts tab and starts loading both lists. Each load method fetches JSON through a
 * data-access object, turns the array under "data" into models, sorts them newest first, binds
 * them to its list view and shows an empty-state label when none came back. Pull-to-refresh reruns
 * the matching load, selecting a row opens a modal detail page, and the back button pops this
 * modal page.
 */
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json;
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
    public partial class NotifyTabPage : ContentPage
    {
        /// <summary>
        /// Replaced with a new list on each load rather than changed in place, so the list view is
        /// always bound to a freshly sorted collection.
        /// </summary>
        private List<NotificationModel> NotificationList = new List<NotificationModel>();
        private List<MessageModel> MessageList = new List<MessageModel>();
        MessageDataAccess messageDA = new MessageDataAccess();
        NotificationDataAccess notificationDA = new NotificationDataAccess();
        EventDataAccess eventDA = new EventDataAccess();
        public NotifyTabPage()
        {
            InitializeComponent();
            
            listViewNotifications.ItemSelected += ListViewNotifications_ItemSelectedAsync;
            listViewNotifications.Refreshing += ListViewNotifications_RefreshingAsync;
            listViewNotifications.IsPullToRefreshEnabled = true;

            listViewMessages.ItemSelected += ListViewMessages_ItemSelectedAsync;
            listViewMessages.Refreshing += ListViewMessages_RefreshingAsync;
            listViewMessages.IsPullToRefreshEnabled = true;

            btnTabAlerts.Clicked += BtnTabAlerts_Clicked;
            btnTabNews.Clicked += BtnTabNews_Clicked;

            // Starting state matches BtnTabAlerts_Clicked: alerts highlighted and visible, news
            // gray and hidden.
            btnTabAlerts.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxAlerts.IsVisible = true;
            btnTabNews.TextColor = Color.Gray;
            boxNews.IsVisible = false;

            tabUnderlineGrid.Margin = new Thickness(0, 50, 0, 0);

            btnBack.Clicked += BtnBack_ClickedAsync;

            // Neither load is awaited, so the constructor returns while both requests run; each
            // load drives its own list's refreshing indicator.
            LoadNotificationsAsync();
            LoadMessagesAsync();
        }

        /// <summary>
        /// Switching tabs only swaps which box is visible and which button is red; neither list is
        /// reloaded.
        /// </summary>
        private void BtnTabAlerts_Clicked(object sender, EventArgs e)
        {
            btnTabAlerts.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxAlerts.IsVisible = true;
            btnTabNews.TextColor = Color.Gray;
            boxNews.IsVisible = false; 
        }

        private void BtnTabNews_Clicked(object sender, EventArgs e)
        {
            btnTabNews.TextColor = (Color)Application.Current.Resources["BackgroundRed"];
            boxNews.IsVisible = true;
            btnTabAlerts.TextColor = Color.Gray;
            boxAlerts.IsVisible = false;
        }

        /// <summary>
        /// Clears the empty-state label and the items source first so old rows and text are not
        /// shown during the request. For example, notifications stamped 09:00, 11:00 and 10:00 are
        /// bound as 11:00, 10:00, 09:00.
        /// </summary>
        public async Task LoadNotificationsAsync()
        {
            try
            {
                lblNoAlertsMessage.Text = "";
                lblNoAlertsMessage.IsVisible = false;
                listViewNotifications.ItemsSource = null;
                listViewNotifications.IsRefreshing = true;
                IRestResponse response = await notificationDA.GetAllNotificationAsync();
                JObject obj = JObject.Parse(response.Content);
                // Expects a top-level object whose "data" property holds the notifications; each
                // child token becomes one NotificationModel.
                List<JToken> notificationsTokenList = obj.SelectToken("data").Children().ToList();
                NotificationList = new List<NotificationModel>();

                foreach (JToken item in notificationsTokenList)
                {
                    NotificationList.Add(new NotificationModel(item));
                }

                NotificationList = NotificationList.OrderByDescending(nm => nm.NotificationDate).ToList();

                listViewNotifications.ItemsSource = NotificationList;

                // "No alerts." appears only when the response parsed and held zero items; if
                // anything above throws, control skips to the catch and the label stays hidden.
                if (NotificationList.Count == 0)
                {
                    lblNoAlertsMessage.Text = "No alerts.";
                    lblNoAlertsMessage.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs in finally so the spinner stops whether the request succeeds or throws.
                listViewNotifications.IsRefreshing = false;
            }
        }

        /// <summary>
        /// Reuses the same load as the constructor, so pull-to-refresh resets the label and list in
        /// the same way.
        /// </summary>
        private async void ListViewNotifications_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadNotificationsAsync();
        }

        private async void ListViewNotifications_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Detached while the modal opens because setting SelectedItem to null in finally
                // raises ItemSelected again; the handler is reattached only after that.
                listViewNotifications.ItemSelected -= ListViewNotifications_ItemSelectedAsync;
                if (e.SelectedItem != null)
                {
                    NotificationModel nModel = e.SelectedItem as NotificationModel;

                    // The detail page gets only the event id, not the notification model.
                    await Navigation.PushModalAsync(new EventDetailPage(nModel.EventId));
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Clearing the selection lets the same row be tapped again later.
                listViewNotifications.SelectedItem = null;
                listViewNotifications.ItemSelected += ListViewNotifications_ItemSelectedAsync;
            }
        }

        private async void ListViewMessages_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadMessagesAsync();
        }

        /// <summary>
        /// Follows the same steps as LoadNotificationsAsync for messages, sorting by MessageDate
        /// and showing "No news." when empty.
        /// </summary>
        public async Task LoadMessagesAsync()
        {
            try
            {
                lblNoNewsMessage.Text = "";
                lblNoNewsMessage.IsVisible = false;
                listViewMessages.ItemsSource = null;
                listViewMessages.IsRefreshing = true;
                IRestResponse response = await messageDA.GetAllMessagesAsync();
                JObject obj = JObject.Parse(response.Content);
                List<JToken> messagesTokenList = obj.SelectToken("data").Children().ToList();
                MessageList = new List<MessageModel>();

                foreach (JToken item in messagesTokenList)
                {
                    MessageList.Add(new MessageModel(item));
                }

                MessageList = MessageList.OrderByDescending(mm => mm.MessageDate).ToList();

                listViewMessages.ItemsSource = MessageList;

                if (MessageList.Count == 0)
                {
                    lblNoNewsMessage.Text = "No news.";
                    lblNoNewsMessage.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                listViewMessages.IsRefreshing = false;
            }
        }

        private async void ListViewMessages_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                listViewMessages.ItemSelected -= ListViewMessages_ItemSelectedAsync;
                if (e.SelectedItem != null)
                {
                    // Unlike notifications, the whole message model is handed to the detail page,
                    // and the push is animated.
                    await Navigation.PushModalAsync(new MessageDetailPage(e.SelectedItem as MessageModel), true);
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                listViewMessages.SelectedItem = null;
                listViewMessages.ItemSelected += ListViewMessages_ItemSelectedAsync;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled while the pop runs so repeated taps cannot start a second PopModalAsync;
            // the global flag is set before the page is removed.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
