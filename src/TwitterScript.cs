using UnityEngine;

/// <summary>
/// The game's Twitter wrapper: session, login and the tweets the share screens send. No Twitter
/// account is signed in on this device, so the session is never valid, a login attempt opens none,
/// and the share screens do not send their tweets.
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
		return false;
	}

	public void TwitterLogin()
	{
		Debug.Log("TwitterScript: no Twitter account on this device");
	}

	public void TweetResult(string message)
	{
	}

	public void TweetForBattery(string message)
	{
	}

	public void TweetForLevelUp(string message)
	{
	}

	public void TweetWithImage(string imageFileName, string message)
	{
	}
}
