/// <summary>
/// State shared with the Facebook plugin's session events: whether a session was opened in this
/// run. FacebookScript clears it on log-out.
/// </summary>
public class FacebookEventListener
{
	public static bool openSession = false;
}
