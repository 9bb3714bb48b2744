namespace caldevik
{
	/// <summary>
	/// Hides the soft keyboard; each platform implements it.
	/// </summary>
	public interface IForceKeyboardDismissalService
	{
		void DismissKeyboard();
	}
}
