/// <summary>
/// State shared with the Facebook plugin's session events: whether a session was opened in this
/// run. FacebookScript clears it on log-out. A completed app invite for energy pays its reward.
/// </summary>
public class FacebookEventListener
{
	public static bool openSession = false;

	// FacebookScript, made once a run, listens with this to the plugin's completed invites.
	public static void appInviteSucceededEvent()
	{
		if (FacebookScript.Instance.EShareType == FacebookScript.ShareType.Energy)
		{
			FacebookScript.Instance.EShareType = FacebookScript.ShareType.None;
			EnergyRefillPopUp.Instance.GivePlayerEnergy();
		}
	}
}
