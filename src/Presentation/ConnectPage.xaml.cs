/*
 * Shows a modal list of website and social links and opens the chosen one outside the app. The
 * constructor fills the list with four entries that are each identified by a title. When a row is
 * selected, the selection is cleared and its title is routed through a switch that builds the
 * target address from values on Global. The back button sets a flag on Global and closes the modal
 * page.
 */
using caldevik.BusinessLogic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectPage : ContentPage
    {

        /// <summary>
        /// Backs listViewConnect, and each ButtonTitle doubles as the key matched by
        /// SwitchConnectAsync, so renaming a title means renaming its case label too.
        /// </summary>
        private List<MoreButtonModel> MoreButtonsList = new List<MoreButtonModel>();

        public ConnectPage()
        {
            InitializeComponent();

            btnBack.Clicked += BtnBack_ClickedAsync;

            MoreButtonsList.Add(new MoreButtonModel(false) { ButtonTitle = "Website", ButtonIcon = "ContactBlue.png" });
            MoreButtonsList.Add(new MoreButtonModel(false) { ButtonTitle = "Facebook", ButtonIcon = "connectfacebook.png" });
            MoreButtonsList.Add(new MoreButtonModel(false) { ButtonTitle = "Youtube", ButtonIcon = "connectyoutube.png" });
            MoreButtonsList.Add(new MoreButtonModel(false) { ButtonTitle = "Instagram", ButtonIcon = "connectinstagram.png" });


            // Assigned once after all four entries exist, so the rows stay fixed for the page's
            // lifetime.
            listViewConnect.ItemsSource = MoreButtonsList;
            listViewConnect.ItemSelected += ListViewConnect_ItemSelectedAsync;
        }

        private async void ListViewConnect_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            MoreButtonModel selection = null;
            
            try
            {
                // Clearing SelectedItem in the finally block raises ItemSelected again with a null
                // item; this return ends that second call, and the finally block still runs on the
                // way out.
                if (e.SelectedItem == null)
                    return;

                selection = e.SelectedItem as MoreButtonModel;
            }
            catch (Exception)
            { }
            finally
            {
                // Deselecting lets the same row be tapped again, since tapping a row that is
                // already selected would not raise the event.
                listViewConnect.SelectedItem = null;
            }
            if (selection != null)
            {
                // Titles are compared exactly, so a title that matches no case falls to default
                // and does nothing.
                await SwitchConnectAsync(selection.ButtonTitle);
            }
        }

        async Task SwitchConnectAsync(string selection)
        {
            switch (selection)
            {
                case "Website":
                    Device.OpenUri(new Uri(Global.WebsiteUrl));
                    break;
                case "Facebook":
                    try
                    {
                        Device.OpenUri(new Uri("https://www.facebook.com/" + Global.FacebookPageUrl));
                    }
                    catch (Exception)
                    {
                        Device.OpenUri(new Uri("https://www.facebook.com/" + Global.FacebookPageUrl));
                    }
                   
                    break;
                case "Youtube":
                    try
                    {
                        Device.OpenUri(new Uri("https://www.youtube.com/channel/" + Global.YoutubeChannelUrl));
                    }
                    catch (Exception)
                    {
                        Device.OpenUri(new Uri("https://www.youtube.com/channel/" + Global.YoutubeChannelUrl));
                    }
                    break;
                case "Instagram":

                    try
                    {
                        // On Android the app URI scheme is tried first; if opening it throws, the
                        // catch opens the web profile instead.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            Device.OpenUri(new Uri("instagram://user?username=" + Global.InstagramUrl));
                        }
                        else
                        {
                            Device.OpenUri(new Uri("https://www.instagram.com/" + Global.InstagramUrl));
                        }
                    }
                    catch (Exception)
                    {
                        Device.OpenUri(new Uri("https://www.instagram.com/" + Global.InstagramUrl));
                    }
                    
                    break;
                default:
                    break;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Stays disabled while the pop is awaited, so repeated taps cannot start a second pop.
            btnBack.IsEnabled = false;
            // Set before the pop, so the flag is already true when the previous page reappears.
            Global.IsOnWelcome = true;

            await Navigation.PopModalAsync();
            btnBack.IsEnabled = true;
        }
        
    }
}
