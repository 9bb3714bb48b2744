/*
 * Builds the More tab's menu from a fixed set of entries followed by entries for pages fetched
 * from the server, and opens the matching page or share sheet when an entry is tapped.
 * LoadDynamicPagesAsync rebuilds MoreButtonsList and binds it to listViewMoreButtons, and it also
 * runs on pull-to-refresh. The selection handler reads the tapped MoreButtonModel: dynamic entries
 * go to DynamicPage by id, and fixed ones go through a switch on their title. Both handlers share
 * the list view and toggle its refresh, enabled and selection state around each await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreTabPage : ContentPage
    {
        /// <summary>
        /// Replaced with a new list on each load rather than appended to, so refreshing never
        /// duplicates entries.
        /// </summary>
        public List<MoreButtonModel> MoreButtonsList= new List<MoreButtonModel>();
        DynamicPageDataAccess dynamicPageDA = new DynamicPageDataAccess();
        public MoreTabPage()
        {
            this.InitializeComponent();
            listViewMoreButtons.ItemSelected += ListViewMoreButtons_ItemSelectedAsync;
            listViewMoreButtons.Refreshing+= ListViewMoreButtons_RefreshingAsync;
            // Pull-to-refresh raises Refreshing, which reloads the whole list through
            // LoadDynamicPagesAsync.
            listViewMoreButtons.IsPullToRefreshEnabled = true;

        }
        private async void ListViewMoreButtons_RefreshingAsync(object sender, EventArgs e)
        {
            await LoadDynamicPagesAsync();
        }
        public async Task LoadDynamicPagesAsync()
        {
            
                try
                {
                    // Shows the spinner and disables the list so nothing can be tapped while its
                    // contents are replaced; the finally block undoes both on success and on
                    // failure.
                    listViewMoreButtons.IsRefreshing = true;
                    listViewMoreButtons.IsEnabled = false;
                    // The list stays empty until the load finishes; on a failure it shows the fixed
                    // entries.
                    listViewMoreButtons.ItemsSource = null;
                    // Fixed entries pass false, which sends them to the title switch in the
                    // selection handler, so each title here must match a case label exactly.
                    MoreButtonsList = new List<MoreButtonModel> {
                            new MoreButtonModel(false){ButtonTitle="About Us", ButtonIcon="AboutUs.png"},
                            new MoreButtonModel(false){ButtonTitle="Classes", ButtonIcon="Curriculam.png"},
                            new MoreButtonModel(false){ButtonTitle="Taekwondo Terms", ButtonIcon="KoreanTerms.png"},
                            new MoreButtonModel(false){ButtonTitle="Picture Board", ButtonIcon="picture.png"},
                            new MoreButtonModel(false){ButtonTitle="Birthday Parties", ButtonIcon="Birthday.png"},
                            new MoreButtonModel(false){ButtonTitle="Connect", ButtonIcon="Youtube.png"},
                            new MoreButtonModel(false){ButtonTitle="Document", ButtonIcon="Schedule.png"},
                            new MoreButtonModel(false){ButtonTitle="Beginner Trial Class", ButtonIcon="Email.png"},
                            new MoreButtonModel(false){ButtonTitle="Refer A Friend", ButtonIcon="ReferaFriend.png"},
                            new MoreButtonModel(false){ButtonTitle="Share", ButtonIcon="share.png"},

                    };
                    var response = await dynamicPageDA.GetAllDynamicPageListAsync();
                    // The body must hold a top-level "data" array. If that token is missing or the
                    // content is not JSON, parsing or Children() throws and the catch binds the
                    // list as built so far.
                    JObject json = JObject.Parse(response.Content);
                    List<JToken> dynamicPageList = json.SelectToken("data").Children().ToList();
                    foreach(var item in dynamicPageList)
                    {
                        // Each server item becomes a dynamic entry with a shared icon; an item
                        // with Id 7 later opens DynamicPage(7, its Title).
                        MoreButtonsList.Add(new MoreButtonModel(true) { ButtonTitle = item.Value<string>("Title"), DynamicPageId = item.Value<int>("Id"), ButtonIcon = "Curriculam.png"});
                    }
                    listViewMoreButtons.ItemsSource = MoreButtonsList;
                }
                catch(Exception ex)
                {
                    listViewMoreButtons.ItemsSource = MoreButtonsList;
                }
                finally
                {
                    listViewMoreButtons.IsRefreshing = false;
                    listViewMoreButtons.IsEnabled = true;
                }
                
            }

        private async void ListViewMoreButtons_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Detaching first stops a second tap from starting another navigation while this
                // one awaits. It also keeps the handler from seeing the selection being cleared in
                // finally.
                listViewMoreButtons.ItemSelected -= ListViewMoreButtons_ItemSelectedAsync;
                MoreButtonModel mbm = e.SelectedItem as MoreButtonModel;
                // Dynamic entries are checked before the switch, so a server page with the same
                // title as a fixed entry still opens its DynamicPage. A null selection throws here
                // and is absorbed by the empty catch.
                if(mbm.IsDynamicPage)
                {
                    await this.Navigation.PushModalAsync(new DynamicPage(mbm.DynamicPageId, mbm.ButtonTitle), true);
                    return;
                }
                switch (mbm.ButtonTitle)
                {
                    // Share opens the platform share sheet with the institute title and website
                    // URL instead of pushing a page; titles with no case do nothing.
                    case "Share":
                        ShareMessage msg = new ShareMessage {
                            Title = Global.InstituteTitle,
                            Text = Global.InstituteTitle,
                            Url= Global.WebsiteUrl
                        };
                        await CrossShare.Current.Share(msg);
                        break;
                    case "Document":
                        await this.Navigation.PushModalAsync(new NewDocumentListPage(), true);
                        break;
                    case "Classes":
                        await this.Navigation.PushModalAsync(new ClassesListPage(), true);
                        break;
                    case "Birthday Parties":
                        await this.Navigation.PushModalAsync(new BirthdayPartyPage(), true);
                        break;
                    case "Taekwondo Terms":
                        await this.Navigation.PushModalAsync(new TaekwondoTermsListPage(), true);
                        break;
                    case "About Us":
                        await this.Navigation.PushModalAsync(new AboutUsListPage(), true);
                        break;
                    case "Picture Board":
                        await this.Navigation.PushModalAsync(new PictureBoardPage(), true);
                        break;
                    case "Connect":
                        await this.Navigation.PushModalAsync(new ConnectPage(), true);
                        break;
                    case "Beginner Trial Class":
                        await this.Navigation.PushModalAsync(new TrialClassPage(), true);
                        break;
                    case "Refer A Friend":
                        await this.Navigation.PushModalAsync(new ReferAFriendPage(), true);
                        break;
                }
            }
            catch(Exception ex)
            {

            }
            finally
            {
                // Clearing the selection lets the same entry be tapped again. This runs before the
                // handler is reattached, so the resulting null-selection event is not handled.
                listViewMoreButtons.SelectedItem = null;
                listViewMoreButtons.ItemSelected += ListViewMoreButtons_ItemSelectedAsync;
            }
        }
    }
}
