using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WelcomeScreen : ContentPage {
		/// <summary>
		/// Set on the first Android back press and cleared once the exit toast's Notify call
		/// completes, so a second press only closes the app while that toast is still pending.
		/// </summary>
		bool IsBackPressed;
		/// <summary>
		/// Mirrors the carousel's current position as reported by PositionChanged, and decides
		/// which of the three indicator buttons is highlighted.
		/// </summary>
		int SelectedIndex;
		/// <summary>
		/// Built and started inside GetWelcomeMessages' finally block, so it exists even when
		/// parsing the welcome JSON fails; OnAppearing depends on that.
		/// </summary>
		System.Timers.Timer carouselTimer;
		DynamicPageDataAccess dynamicPageDA = new DynamicPageDataAccess();
		WelcomeDataAccess welcomeDA = new WelcomeDataAccess();
		/// <summary>
		/// Replaced wholesale in GetWelcomeMessages by a fresh three-item list, one item per
		/// carousel slide and per indicator button.
		/// </summary>
		List<WelcomeScreenTabModel> WelcomeTabs = new List<WelcomeScreenTabModel>();

		/// <summary>
		/// Constructor order matters: GetWelcomeMessages creates and starts carouselTimer, and
		/// OnAppearing calls carouselTimer.Start, so that call must stay ahead of any appearance.
		/// </summary>
		public WelcomeScreen () {
			InitializeComponent ();
			// Shared gate for every tap handler below: each one clears it before pushing a modal
			// page, so only one navigation starts until OnAppearing sets it again.
			Global.IsOnWelcome = true;
			NavigationPage.SetHasNavigationBar (this, false);
			btnStart.Clicked += BtnStart_ClickedAsync;

			if (Device.RuntimePlatform == Device.Android) {
				btnStart.Margin = new Thickness(-10,-10,-10,-10);

			} else if (Device.RuntimePlatform == Device.iOS) {
				btnStart.Margin = new Thickness(0,-10,0,0);
			}
			this.carouselViewWelcome.PositionChanged += CarouselViewWelcome_PositionChanged;
			// Highlights the first indicator by hand, because the carousel starts at position 0
			// before any PositionChanged event has fired.
			this.btnIndicator1.BackgroundColor = Color.Red;
			GetWelcomeMessages();
			LoadDynamicButtons();
			// Runs the start button's permission and connectivity checks at load time without
			// navigating anywhere.
			Mimic_BtnStart_ClickedAsync();
			LoadTabPages();
			// Not awaited: location lookup and upload continue in the background while the
			// constructor finishes.
			GetLocationAsync();
			CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChangedAsync;
		}


		protected override void OnAppearing()
		{
			// Calling Start on a timer that is already running is harmless, so each appearance
			// simply keeps the slide rotation going.
			carouselTimer.Start();
			// Re-arms the tap handlers after a modal page pushed from here is dismissed and this
			// page shows again.
			Global.IsOnWelcome = true;
		}

		/// <summary>
		/// Raised on every connectivity change, so the user gets an alert on each drop and on each
		/// reconnect.
		/// </summary>
		async void Current_ConnectivityChangedAsync(object sender, ConnectivityChangedEventArgs e)
		{
			if (!e.IsConnected)
			{
				await DisplayAlert("Alert", "Lost connection", "ok");
			}
			else
			{
				await DisplayAlert("Alert", "Connection established", "ok");
			}
		}

		async void GetLocationAsync()
		{
			try
			{
				// Listening starts with a 1 second interval and 10 m distance so a fix can arrive
				// before GetPositionAsync, and it is stopped once one position is read or the
				// attempt fails.
				await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(1), 10, false);

				// Returns one fix, and its coordinates become the device location used everywhere
				// else through Global.
				Position position = await CrossGeolocator.Current.GetPositionAsync(null);

				await CrossGeolocator.Current.StopListeningAsync();
				Global.Gl_DeviceLatitude = position.Latitude;
				Global.Gl_DeviceLongitude = position.Longitude;
				// Updating Location to Server

				UserDeviceDataAccess userDeviceDataAccess = new UserDeviceDataAccess();
				UserDeviceModel userDevice = new UserDeviceModel()
				{
					Latitude = Global.Gl_DeviceLatitude.ToString(CultureInfo.InvariantCulture),
					Longitude = Global.Gl_DeviceLongitude.ToString(CultureInfo.InvariantCulture),
					DeviceType = Device.RuntimePlatform
				};
				// The device token identifies this device in the saved record; the value comes
				// from Global and is not checked here.
				userDevice.DeviceId = Global.DeviceToken;
                await userDeviceDataAccess.SaveUserDeviceInfoAsync(userDevice);
 

			}
			catch (Exception ex)
			{
				// Listening is stopped on any failure as well, and the Global coordinates keep
				// whatever values they already had.
				await CrossGeolocator.Current.StopListeningAsync();
 				return;

			}

		}

		/// <summary>
		/// Uploads the coordinates already stored in Global without asking for a new fix; any
		/// failure is swallowed.
		/// </summary>
		async void GetNotificationsSettings()
		{
			try
			{
   				// Updating Location to Server

				UserDeviceDataAccess userDeviceDataAccess = new UserDeviceDataAccess();
				UserDeviceModel userDevice = new UserDeviceModel()
				{
					Latitude = Global.Gl_DeviceLatitude.ToString(CultureInfo.InvariantCulture),
					Longitude = Global.Gl_DeviceLongitude.ToString(CultureInfo.InvariantCulture),
					DeviceType = Device.RuntimePlatform
				};
				userDevice.DeviceId = Global.DeviceToken;
                await userDeviceDataAccess.SaveUserDeviceInfoAsync(userDevice);


			}
			catch (Exception ex)
			{
				return;

			}

		}

		void CheckPermissions()
		{
			// The platform service may not be registered, so a null result just skips the
			// notification status check.
			ICloseApplication closer = DependencyService.Get<ICloseApplication>();
			if (closer != null)
			{
				closer.checkNotificationStatus();
			}
		}

		/// <summary>
		/// Elapsed fires on a thread-pool thread, so the position change is marshalled to the UI
		/// thread; nothing moves while the page is not visible.
		/// </summary>
		void CarouselTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				if (this.IsVisible)
				{
					Device.BeginInvokeOnMainThread(() =>
				   {
					   // Cycles through the three slides: 0 to 1, 1 to 2, and 2 back to 0, so at
					   // 3000 ms per tick the full loop takes 9 seconds.
					   if (this.carouselViewWelcome.Position < 2)
					   {
						   this.carouselViewWelcome.Position = this.carouselViewWelcome.Position + 1;
					   }
					   else if (this.carouselViewWelcome.Position == 2)
					   {
						   this.carouselViewWelcome.Position = 0;
					   }
				   });
				}

			}
			catch (Exception ex)
			{

			}
		}

		void CarouselViewWelcome_PositionChanged(object sender, PositionChangedEventArgs e)
		{
			try
			{
				SelectedIndex = e.CurrentPosition;
				// All three indicators are cleared first, so exactly one is red for positions 0 to
				// 2 and none for any other position.
				this.btnIndicator1.BackgroundColor = Color.Transparent;
				this.btnIndicator2.BackgroundColor = Color.Transparent;
				this.btnIndicator3.BackgroundColor = Color.Transparent;
				switch (SelectedIndex)
				{
					case 0:
						this.btnIndicator1.BackgroundColor = Color.Red;
						break;
					case 1:
						this.btnIndicator2.BackgroundColor = Color.Red;
						break;
					case 2:
						this.btnIndicator3.BackgroundColor = Color.Red;
						break;
				}
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Fills at most two switchboard buttons from the server's dynamic page list.
		/// </summary>
		async void LoadDynamicButtons()
		{
			var allButtons = new List<SwitchboardButton>();
			allButtons.Add(DynamicButton1);
			allButtons.Add(DynamicButton2);
			try
			{
				var response = await dynamicPageDA.GetAllDynamicPageListAsync();
				var json = JObject.Parse(response.Content);

				// Expects a "data" array whose items carry "Title" and "Id"; a bad or missing
				// token throws and is swallowed, leaving the buttons as they were.
				var dynamicPageList = json.SelectToken("data").Children().ToList();
				for (int i = 0; i < dynamicPageList.Count; i++)
				{
					// Only two buttons exist: with five pages, entries 0 and 1 are used and the
					// loop stops at i = 2; with one page, the second button is left untouched.
					if (i > 1)
					{
						break;
					}
					allButtons[i].Label = dynamicPageList[i].Value<string>("Title");
					allButtons[i].PageId = dynamicPageList[i].Value<int>("Id");
				}
			}
			catch (Exception ex)
			{

			}

		}

		async void Mimic_BtnStart_ClickedAsync()
		{
			try
			{
				// Detaching before the check and reattaching in finally keeps exactly one
				// subscription, and a tap made while the alert is open does not run the click
				// handler.
				btnStart.Clicked -= BtnStart_ClickedAsync;
				if (Global.IsOnWelcome)
				{
					CheckPermissions();

					if (!CrossConnectivity.Current.IsConnected)
					{
						await DisplayAlert("Alert", "No Network Connection!", "ok");
					}
				}
 				return;
			}
			catch (Exception ex)
			{
				return;
			}
			finally
			{
				btnStart.Clicked += BtnStart_ClickedAsync;
			}
		}

		async void BtnStart_ClickedAsync(object sender, EventArgs e)
		{
			try
			{
				btnStart.Clicked -= BtnStart_ClickedAsync;
				if (Global.IsOnWelcome)
				{
					// Not awaited, so its alert and the connectivity alert below can both appear
					// when offline.
					this.CheckInternetConnection();
					// Cleared before the awaits below, so repeated taps while the alert or
					// navigation is running push no further pages.
					Global.IsOnWelcome = false;

					CheckPermissions();

					if (!CrossConnectivity.Current.IsConnected)
					{
						await DisplayAlert("Alert", "No Network Connection!", "ok");
					}
					// Pushes a new WelcomeScreen instance modally; its constructor sets the flag
					// back to true.
					await Navigation.PushModalAsync(new WelcomeScreen(), true);
				}
			}
			catch (Exception ex)
			{
				return;
			}
			finally
			{
				btnStart.Clicked += BtnStart_ClickedAsync;
			}

		}

		void GetWelcomeMessages()
		{
			// Defaults are set first, so every slide has text and an image even when no server
			// message exists or parsing fails.
			WelcomeTabs = new List<WelcomeScreenTabModel>(){
				new WelcomeScreenTabModel(){LabelText="We strive to develop the full potential in our students, enabling them to embrace the challenges of life more successfully.", WelcomeImage="welcome1.png"},
				new WelcomeScreenTabModel(){LabelText="We strive to develop the full potential in our students, enabling them to embrace the challenges of life more successfully.", WelcomeImage="welcome2.png"},
				new WelcomeScreenTabModel(){LabelText="We strive to develop the full potential in our students, enabling them to embrace the challenges of life more successfully.", WelcomeImage="welcome3.png"}
			};


			try
			{
				if (!string.IsNullOrEmpty(Global.WelcomeMessage))
				{
					var json = JObject.Parse(Global.WelcomeMessage);
					// Expects Global.WelcomeMessage to hold JSON with a "data" array of items that
					// have "WelcomeText"; with two items, slides 0 and 1 get server text and slide
					// 2 keeps the default.
					var messageList = json.SelectToken("data").Children().ToList();

					if (messageList.Count > 0)
					{
						WelcomeTabs[0].LabelText = messageList[0].Value<string>("WelcomeText");
					}

					if (messageList.Count > 1)
					{
						WelcomeTabs[1].LabelText = messageList[1].Value<string>("WelcomeText");
					}
					if (messageList.Count > 2)
					{
						WelcomeTabs[2].LabelText = messageList[2].Value<string>("WelcomeText");
					}
				}

				return;
			}
			catch (Exception ex)
			{
				return;
			}
			finally
			{
				// Clearing ItemsSource before assigning it makes the carousel rebind even if the
				// same list instance is assigned again.
				this.carouselViewWelcome.ItemsSource = null;
				this.carouselViewWelcome.ItemsSource = WelcomeTabs;

				// 3000 ms is the slide interval used by CarouselTimer_Elapsed.
				carouselTimer = new System.Timers.Timer()
				{
					Interval = 3000
				};
				carouselTimer.Elapsed += CarouselTimer_Elapsed;
				carouselTimer.Start();
			}
		}

		/// <summary>
		/// Async void: callers go on without waiting, so the alert can show while their navigation
		/// proceeds.
		/// </summary>
		async void CheckInternetConnection()
		{
			if (!CrossConnectivity.Current.IsConnected)
			{
				await DisplayAlert("Alert", "No Network Connection!", "ok");
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// On Android the first press shows a toast and the second closes the app; returning
			// true in every branch stops the default back navigation on all platforms.
			if (Device.RuntimePlatform == Device.Android)
			{
				if (!IsBackPressed)
				{
					IsBackPressed = true;
					var options = new NotificationOptions()
					{
						Title = "Exit",
						Description = "Click Back Again to Exit",
						IsClickable = false
					};

					var notification = DependencyService.Get<IToastNotificator>();

					options.ClearFromHistory = true;

					Device.BeginInvokeOnMainThread(async () =>
					{
						// The flag is reset only after Notify completes, so the window for the
						// second press lasts as long as that call.
						await notification.Notify(options);
						IsBackPressed = false;
					});
				}
				else if (IsBackPressed)
				{
					ICloseApplication closer = DependencyService.Get<ICloseApplication>();
					if (closer != null)
					{
						closer.closeApplication();
					}
				}

				return true;

			}

			return true;
		}

		/// <summary>
		/// Creates each shared tab page once and keeps it in Global; later calls reuse existing
		/// instances, so their loaded lists survive across visits.
		/// </summary>
		void LoadTabPages()
		{
			try
			{
				if (Global.Gl_VimeoPage == null)
				{
					Global.Gl_VimeoPage = new VimeoTabPage();
				}

				if (Global.Gl_EventsTabPage == null)
				{
					Global.Gl_EventsTabPage = new EventsTabPage();
				}
				if (Global.Gl_NotifyTabPage == null)
				{
					Global.Gl_NotifyTabPage = new NotifyTabPage();
				}
				if (Global.Gl_ContactUsTabPage == null)
				{
					Global.Gl_ContactUsTabPage = new ContactUsTabPage();
				}
				if (Global.Gl_MoreTabPage == null)
				{
					Global.Gl_MoreTabPage = new MoreTabPage();
				}


			}
			catch (Exception ex)
			{
 				return;
			}
		}




		public async void DynamicButtonTapped(object sender, EventArgs args)
		{
			SwitchboardButton button = sender as SwitchboardButton;
			// Buttons with an empty label are ignored before the navigation gate is touched, so
			// tapping one leaves IsOnWelcome set.
			if (button.Label.Length == 0)
			{
				return;
			}
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new DynamicPage(button.PageId, button.Label), true);
		}
		public async void ContactUsTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			// Contact details are loaded into the shared Global instance only when its list is
			// empty, but the page pushed is a new ContactUsTabPage.
			if (Global.Gl_ContactUsTabPage.InstituteList.Count == 0)
			{
				await Global.Gl_ContactUsTabPage.LoadAllContactUsDetailsAsync();
			}
			await Navigation.PushModalAsync(new ContactUsTabPage());
		}

		public async void MessagesTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			// Messages and then notifications are reloaded on every tap, each awaited before
			// navigation starts.
			await Global.Gl_NotifyTabPage.LoadMessagesAsync();
			await Global.Gl_NotifyTabPage.LoadNotificationsAsync();
			await Navigation.PushModalAsync(new NotifyTabPage());
		}

		public async void EventsTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			// Events are fetched only when both the upcoming and past lists on the shared instance
			// are empty.
			if (Global.Gl_EventsTabPage.UpcomingEventsList.Count == 0 && Global.Gl_EventsTabPage.PassedEventsList.Count == 0)
			{
				await Global.Gl_EventsTabPage.LoadEventsAsync();
			}

			await Navigation.PushModalAsync(new EventsTabPage());
		}

		public async void AboutUsTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			// Same gate-then-push pattern as the other tap handlers: the flag is cleared, the
			// connectivity alert runs without being awaited, and a new page is pushed modally.
			await Navigation.PushModalAsync(new AboutUsListPage());
		}
		public async void ClassesTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new ClassesListPage());
		}
		public async void BeginnerClassTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new TrialClassPage());
		}
		public async void ReferAFriendTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new ReferAFriendPage());
		}
		public async void ConnectTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new ConnectPage());
		}
		public async void GalleryTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new PictureBoardPage());
		}
		public async void BirthdayPartiesTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new BirthdayPartyPage());
		}
		public async void TaekwondoTermsTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new TaekwondoTermsListPage());
		}

		public async void DocumentsTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new NewDocumentListPage());
		}

		public async void VimeoTapped(object sender, EventArgs args)
		{
			if (!Global.IsOnWelcome)
			{
				return;
			}
			Global.IsOnWelcome = false;
			this.CheckInternetConnection();
			await Navigation.PushModalAsync(new VimeoTabPage());
		}

		public async void ShareTapped(object sender, EventArgs args)
		{
			// Sharing skips the IsOnWelcome gate, so it never blocks or triggers the other
			// navigations; the institute title fills both the title and text of the shared
			// message.
			this.CheckInternetConnection();
			await CrossShare.Current.Share(new ShareMessage
			{
				Title = Global.InstituteTitle,
				Text = Global.InstituteTitle,
				Url = Global.WebsiteUrl
			});
		}
	}
}
