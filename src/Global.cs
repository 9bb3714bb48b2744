using caldevik.Presentation;

namespace caldevik
{
	/// <summary>
	/// App-wide settings and state shared by the pages. The school's settings are placeholders
	/// that the school replaces with its own.
	/// </summary>
	public static class Global
	{
		#region Web service
		/// <summary>
		/// The school's web service; the stub server's address by default, so a start or a test
		/// can point it elsewhere.
		/// </summary>
		public static string APIBaseURL = "http://localhost:5080";
		#endregion

		#region School settings
		public static string InstituteTitle = "Example Taekwondo Academy";
		public static string WebsiteUrl = "https://www.example.com";
		public static string FacebookPageUrl = "example";
		public static string YoutubeChannelUrl = "example";
		public static string InstagramUrl = "example";
		public static string CydeTixDefaultEmail = "info@example.com";
		public static string VimeoChannelId = "example";
		public static string VimeoChannelURL = "https://vimeo.com/channels/example";
		#endregion

		#region State
		public static string WelcomeMessage;
		public static bool IsOnWelcome;
		public static string DeviceToken;
		public static string FirebaseId = "example-sender-id";
		public static double Gl_DeviceLatitude;
		public static double Gl_DeviceLongitude;
		#endregion

		#region Pages
		public static VimeoTabPage Gl_VimeoPage;
		public static EventsTabPage Gl_EventsTabPage;
		public static NotifyTabPage Gl_NotifyTabPage;
		public static ContactUsTabPage Gl_ContactUsTabPage;
		public static MoreTabPage Gl_MoreTabPage;
		#endregion
	}
}
