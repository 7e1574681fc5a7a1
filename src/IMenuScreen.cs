/// <summary>
/// A screen, drawer or popup that MenuController shows, hides, refreshes and navigates back
/// from.
/// </summary>
public interface IMenuScreen
{
	void ShowScreen(bool immidiate = false);

	bool HideScreen(bool immidiate = false);

	void UpdateScreen();

	/// <summary>
	/// The screen the back key goes to, or string.Empty when back does nothing here.
	/// </summary>
	string BackScreenName();
}
