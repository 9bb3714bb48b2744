namespace caldevik
{
	/// <summary>
	/// Closes the app and checks its notification status; each platform implements it.
	/// </summary>
	public interface ICloseApplication
	{
		void closeApplication();

		void checkNotificationStatus();
	}
}
