/*
 * Sets shared resources, locks portrait orientation, loads welcome texts when online, then shows
 * the welcome screen in a navigation stack.
 */
using System;

using Xamarin.Forms;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.DeviceOrientation;

using Plugin.Connectivity;
using caldevik.DataAccess;
using caldevik.Presentation;

namespace caldevik
    {
	public partial class App : Application
	{
		public App()
		{
			InitializeComponent();
			if (Device.RuntimePlatform == Device.Android)
				{
					// Runs after InitializeComponent so this Android-only value replaces the
					// loaded resource.
					Application.Current.Resources["TitleRowHeight"] = 65;
				}

			// Orientation-lock failures are swallowed so startup continues.
			try
			{
				CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
	
			}
			catch (Exception)
			{

				//do nothing
			}
		

			// Runs before WelcomeScreen is created; offline, Global.WelcomeMessage is left
			// unchanged.
			GetWelcomeText();
			
			MainPage = new NavigationPage(new WelcomeScreen());
				
		
		}
		#region Logic
		protected override void OnStart()
		{
			// Handle when your app starts


		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps


		}

		protected override void OnResume()
		{
			// Handle when your app resumes

		}
		void GetWelcomeText()
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				Global.WelcomeMessage = new WelcomeDataAccess().GetAllWelcomeTexts();
			}
			
		}
		#endregion
	}
}
