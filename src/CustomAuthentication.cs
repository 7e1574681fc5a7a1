/*
 * Lazily created singleton that drives Google Play Games sign-in through the Prime31
 * PlayGameServices API and then confirms the player with the game server. Authenticate stores the
 * caller's callback and starts platform sign-in. AuthenticateSuccess then loads the save snapshot,
 * and LoadSnapshotSuccess fetches an auth token and hands it to
 * ServerCodeWrapper.AuthenticateWithGPGS. The callback is answered once, with true only after the
 * server accepts the token, and every reporting path clears it afterwards. The remaining members
 * show and unlock achievements only while signed in, and map internal achievement keys plus a star
 * count to platform ids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class CustomAuthentication 
{
	private static CustomAuthentication			m_instance;
	
    // info we'll want to save so we cache it
    private string m_snapShotName = "ironkillSavedFile";

	/// <summary>
	/// The pending result receiver. Null means no Authenticate call is waiting, and in that case
	/// the failure methods and LoadSnapshotSuccess report nothing.
	/// </summary>
	System.Action<bool> m_authCallback = null;
	
	#region Singleton

	/// <summary>
	/// Private so every caller shares the one instance from Instance.
	/// </summary>
	private CustomAuthentication ()
	{
	}

	public static CustomAuthentication Instance {
		get {
			if (m_instance == null)
			{
				m_instance = new CustomAuthentication();
			}
			return m_instance;
		}
	}
	
	#endregion

    public bool IsAuthenticated
    {
        get
        {
            bool ret = false;
            ret = PlayGameServices.isSignedIn();
            return ret;
        }
    }

    public string PlayerName
    {
        get
        {
            string ret = string.Empty;
            // Returns an empty string, never null, when no local player info is available.
            GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
            if (playerInfo != null)
            {
                ret = playerInfo.name;
            }
            return ret;
        }
    }

    public void Authenticate(System.Action<bool> callback = null)
    {
        // Replaces any earlier pending callback without invoking it, so only the most recent
        // caller hears the result.
        m_authCallback = callback;
        PlayGameServices.authenticate();
    }

    public void Logout()
    {
        PlayGameServices.signOut();
    }

    public void AuthenticateSuccess()
    {
        // Does not answer the callback; the result comes later from LoadSnapshotSuccess or
        // LoadSnapshotFail.
        PlayGameServices.loadSnapshot(m_snapShotName);
    }

    public void AuthenticateFail()
    {
		if (m_authCallback != null) 
		{
			m_authCallback(false);
			m_authCallback = null;
		}
    }

    public void LoadSnapshotSuccess()
    {
		// Without a pending Authenticate, a snapshot load does not trigger server authentication.
		if (m_authCallback == null)
		{
			return;
		}

		// An empty token is handled like a server rejection: the platform session is signed out
		// and false is reported.
		string authToken = PlayGameServices.getAuthToken(null);
		if (!string.IsNullOrEmpty(authToken))
		{
			ServerCodeWrapper.Instance.AuthenticateWithGPGS(authToken, (st) =>
			    {
					if (st)
					{
						// Sets PlayerPrefs "CustomAuthentication" to 1, and only when the server
						// accepts the token.
						PlayerPrefs.SetInt("CustomAuthentication", 1);

						// Checked again because the server answer arrives asynchronously, and the
						// field may already have been cleared or replaced by then.
						if (m_authCallback != null)
						{
							m_authCallback(true);
							m_authCallback = null;
						}
					}
					else {
						// Signing out on rejection keeps the platform session from staying signed
						// in when the server refused the player.
						Logout();
						if (m_authCallback != null)
						{
							m_authCallback(false);
							m_authCallback = null;
						}
					}
				}
			);
		}
		else {
			Logout();
			if (m_authCallback != null)
			{
				m_authCallback(false);
				m_authCallback = null;
			}
		}
    }

    public void LoadSnapshotFail()
    {
		if (m_authCallback != null) 
		{
			m_authCallback(false);
			m_authCallback = null;
		}
    }

    public void DeleteSnapshot()
    {
        // Skipped when not signed in, like the achievement calls below.
        if (IsAuthenticated)
        {
            PlayGameServices.deleteSnapshot(m_snapShotName);
        }
    }

    public void generateIdentityVerificationSignatureSuccess(Dictionary<string, string> dictionary)
    {
    }

    public void generateIdentityVerificationSignatureFail()
    {
		if (m_authCallback != null)
		{
			m_authCallback(false);
			m_authCallback = null;
		}
    }

    public void ShowAchievements()
    {
        if (IsAuthenticated)
        {
            PlayGameServices.showAchievements();
        }
    }

    public void ReportAchievement(string achId)
    {
        if (IsAuthenticated)
        {
            PlayGameServices.unlockAchievement(achId, true);
        }
    }

    /// <summary>
    /// For a known key, starCount 1 picks the first id, 2 the second, and any other value (0, 3,
    /// -1) the third. An unknown key returns an empty string.
    /// </summary>
    public string ReterieveID(string achievementKey, int starCount)
    {
        string key = string.Empty;

        switch (achievementKey)
        {
            case "achievement_win_fights":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_WIN_FIGHTS_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_WIN_FIGHTS_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_WIN_FIGHTS_3";
                }
                break;
            case "achievement_gold_increase":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_GOLD_INCREASE_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_GOLD_INCREASE_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_GOLD_INCREASE_3";
                }
                break;
            case "achievement_capacity_increase":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_CAPACITY_INCREASE_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_CAPACITY_INCREASE_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_CAPACITY_INCREASE_3";
                }
                break;
            case "achievement_bought_robots":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_BOUGHT_ROBOTS_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_BOUGHT_ROBOTS_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_BOUGHT_ROBOTS_3";
                }
                break;
            case "achievement_earn_gold":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_EARN_GOLD_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_EARN_GOLD_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_EARN_GOLD_3";
                }
                break;
            case "achievement_reached_node":
                if (starCount == 1)
                {
                    key = "YOUR_ACHIEVEMENT_ID_REACHED_NODE_1";
                }
                else if (starCount == 2)
                {
                    key = "YOUR_ACHIEVEMENT_ID_REACHED_NODE_2";
                }
                else
                {
                    key = "YOUR_ACHIEVEMENT_ID_REACHED_NODE_3";
                }
                break;
        }

        return key;
    }
}
