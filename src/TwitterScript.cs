using UnityEngine;
using Prime31;

/// <summary>
/// The game's Twitter wrapper: session, login and the tweets the share screens send, through the
/// Twitter plugin. The session is valid once an account on the device has logged in; without one
/// the login opens none and the share screens do not send their tweets.
/// </summary>
public class TwitterScript
{
	private static TwitterScript m_instance;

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

	public void SetRequest()
	{
	}

	public bool IsSessionValid()
	{
		return TwitterAndroid.isLoggedIn();
	}

	public void TwitterLogin()
	{
		TwitterAndroid.showLoginDialog();
	}

	public void TweetResult(string message)
	{
		TwitterAndroid.postStatusUpdate(message);
	}

	public void TweetForBattery(string message)
	{
		TwitterAndroid.postStatusUpdate(message);
	}

	public void TweetForLevelUp(string message)
	{
		TwitterAndroid.postStatusUpdate(message);
	}

	public void TweetWithImage(string imageFileName, string message)
	{
		string path = Application.persistentDataPath + "/" + imageFileName;
		TwitterAndroid.postStatusUpdate(message, System.IO.File.Exists(path) ? System.IO.File.ReadAllBytes(path) : null);
	}
}
