using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's Twitter wrapper: session, login and the tweets the share screens send. There is no
/// Twitter service on this device, so the session is never valid: a login attempt fails and says
/// so, and a tweet without a session is refused. Tweets sent while logged in are kept in SentTweets.
/// </summary>
public class TwitterScript
{
	private static TwitterScript m_instance;

	private bool m_bIsRequestSet;
	private bool m_bIsLoggedIn;
	private List<string> m_sentTweets = new List<string>();

	private TwitterScript()
	{
	}

	public static TwitterScript Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new TwitterScript();
			}

			return m_instance;
		}
	}

	public List<string> SentTweets
	{
		get { return m_sentTweets; }
	}

	/// <summary>
	/// Prepares the app's Twitter client (splash and menu start). A stored session would be
	/// restored here; none is ever stored on this device.
	/// </summary>
	public void SetRequest()
	{
		m_bIsRequestSet = true;
		m_bIsLoggedIn = false;
	}

	public bool IsSessionValid()
	{
		return m_bIsRequestSet && m_bIsLoggedIn;
	}

	/// <summary>
	/// Tries to log in. No Twitter service answers here, so the login fails and the player is told.
	/// </summary>
	public void TwitterLogin()
	{
		m_bIsLoggedIn = false;
		Debug.Log("TwitterScript: login failed, no Twitter service on this device");
		ReportFailure("twitter_login_failed", "Could not log in to Twitter.");
	}

	public void TweetResult(string message)
	{
		Tweet(message, null);
	}

	public void TweetForBattery(string message)
	{
		Tweet(message, null);
	}

	public void TweetForLevelUp(string message)
	{
		Tweet(message, null);
	}

	public void TweetWithImage(string imageFileName, string message)
	{
		Tweet(message, Application.persistentDataPath + "/" + imageFileName);
	}

	private void Tweet(string message, string imagePath)
	{
		if (!IsSessionValid())
		{
			Debug.Log("TwitterScript: tweet not sent, not logged in: " + message);
			return;
		}

		m_sentTweets.Add(string.IsNullOrEmpty(imagePath) ? message : message + " [" + imagePath + "]");
	}

	private void ReportFailure(string textId, string fallback)
	{
		string msg = MenuBaseScreen.GetTextByTextID(textId);
		if (string.IsNullOrEmpty(msg))
			msg = fallback;

		GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("twitter_heading"), msg, string.Empty, MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, (status) => { }, false);
	}
}
