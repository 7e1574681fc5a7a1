/*
 * A popup menu screen that shares a screenshot to Facebook or Twitter and can pay gold for it.
 * Awake looks up the child buttons and text, computes the reward once and wires the click
 * handlers. ShowScreen writes the reward into the label, and HideScreen re-enables both share
 * buttons. A share click needs carrier or LAN reachability, then either posts at once when a
 * session is valid or starts a login. GiveFacebookShareReward repeats the Facebook post steps only
 * while IsComingFromPhotoShareScreen is true. After a post the button is dimmed and disabled, the
 * network's share count rises, and ShareManager decides whether gold is paid.
 */
using UnityEngine;

public class PhotoSharePopUp : MenuBaseScreen, IMenuScreen
{
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_fbButton;
	UIButton m_twitterButton;
	int m_shareReward;
	SpriteText m_shareText;

	/// <summary>
	/// Set on each Facebook click; GiveFacebookShareReward acts only while this is true and clears
	/// it afterwards.
	/// </summary>
	public bool IsComingFromPhotoShareScreen = false;

	void Awake ()
	{
		base.Awake ();
		GetAllHandler();
	}

	// Use this for initialization
	void Start ()
	{
		base.Start ();		
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}
	
	public void GetAllHandler()
	{
		// Child paths are fixed relative to this transform; if one is missing, Find returns null
		// and the GetComponent call throws.
		m_trans  =  transform.Find("photoshare/bg/trans").GetComponent<UIButton>();	
		m_closeButton  =  transform.Find("photoshare/bg/close_button").GetComponent<UIButton>();	
		m_fbButton  =  transform.Find("photoshare/facebook_button").GetComponent<UIButton>();	
		m_twitterButton =  transform.Find("photoshare/twitter_button").GetComponent<UIButton>();
		m_shareText =  transform.Find("photoshare/share_amount_text").GetComponent<SpriteText>();	

		// Computed once in Awake, so level changes after that do not alter the reward this popup
		// pays or shows.
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.PHOTO_SHARE);
		// Integer division before the clamp: with a base of 10 at level 37, 37/15 is 2, giving 20;
		// levels below 30 all give a factor of 1.
		m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel/15, 1, 4);	// Multiply reward by 1/2/3/4

		// The backdrop and the close button share one handler, so tapping either closes the popup.
		m_trans.SetValueChangedDelegate(HomeButtonDelegate);
		m_closeButton.SetValueChangedDelegate(HomeButtonDelegate);
		m_fbButton.SetValueChangedDelegate(FacebookShareDelegate);
		m_twitterButton.SetValueChangedDelegate(TwitterShareDelegate);
	}

	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		// The localized template gets the reward, prefixed with "∞ ", as its format argument.
		m_shareText.Text = string.Format(GetTextById("share_amount_text"),"∞ "+m_shareReward);
	}

	public bool HideScreen(bool immidiate = false)
	{
		// Undoes the dimming and disabling done after a post, so both networks can be shared again
		// the next time the popup opens; it always returns true.
		gameObject.SetActive(false);	
		m_fbButton.controlIsEnabled = true;
		m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 1.0f));
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 1.0f));
		return true;
	}

	public void UpdateScreen()
	{
	}

	public string BackScreenName()
	{
		// Name of the screen to return to from this popup.
		return "PhotoMode";
	}

	void HomeButtonDelegate (IUIObject obj) 
	{
		// The sound plays only once the effects dictionary has been filled.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Closing goes through the menu controller rather than calling HideScreen directly.
		MenuControllerObject.HidePopupScreen ();
	}

	void FacebookShareDelegate(IUIObject obj) 
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_send", 0);
		
		// Set before the reachability check, so it is true even when the player is offline or is
		// sent to log in.
		IsComingFromPhotoShareScreen = true;

		// Only carrier data or LAN count as online; anything else shows the no-internet popup.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if (FacebookScript.Instance.IsSessionValid ())
			{
				// POST IMAGE ON FEED
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_succeed", 0);
				
				// The message key is built from the selected robot's name, so each robot can have
				// its own text.
				string message = GetTextById("fb_photoshare_"+ UserData.Instance.SelectedRobotName);

				FacebookScript.Instance.PublishImage("Screenshot.png", message);

				// Disabling and fading the button to alpha 0.2 blocks a second post until
				// HideScreen restores it.
				m_fbButton.controlIsEnabled = false;
				m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 0.2f));

				// The count is raised before the reward check, so ShareManager judges the count
				// that includes this share.
				ShareManager.Instance.FacebookPhotoShareCount++;

				// On a reward the button's particle effect plays, gold is added, two gold events
				// are logged and the currency display is refreshed.
				if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookPhotoShareCount))
				{
					ParticleSystem collect = m_fbButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
					collect.Play();
					UserData.Instance.BalanceCurrency.AddGold(m_shareReward);

					CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_"+ PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_photo_share", m_shareReward);
					CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_photo_share", m_shareReward);
					MenuControllerObject.UserDataScreenObject.UpdateScreen();
				}
				else
				{
					// With no reward the player only gets an information popup, whose callback
					// just plays a tap sound.
					GenericPopup.ShowPopup (GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), 
					                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
					                        (status2) => {
						if (UISFXHelper.uiSfxDict.Count > 0)
						{
							AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
						}
					}, false);
				}
			}
			else
			{
				// Without a valid session this click only starts the login and posts nothing.
				FacebookScript.Instance.FacebookLogin ();
			}
		}
		else
		{
			GenericPopup.ShowPopup (GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), 
			                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
			                        (status2) => {
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	void TwitterShareDelegate (IUIObject obj) 
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "twitter_photo_share", "request_send", 0);
	
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if (TwitterScript.Instance.IsSessionValid ())
			{
				 // Twitter has no flag like the Facebook one; a valid session leads straight to
				 // the shared post routine.
				 PostImageOnTwitter();
			}
			else
			{
				// Without a valid session only the login starts; nothing is tweeted on this click.
				TwitterScript.Instance.TwitterLogin ();
			}
		}
		else
		{
			GenericPopup.ShowPopup (GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), 
			                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
			                        (status2) => {
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	public void GiveFacebookShareReward()
	{
		// When the flag is false the method does nothing.
		if (IsComingFromPhotoShareScreen) {
			// POST IMAGE ON FEED
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_succeed", 0);

			string message = GetTextById("fb_photoshare_" + UserData.Instance.SelectedRobotName);

			FacebookScript.Instance.PublishImage("Screenshot.png", message);

			m_fbButton.controlIsEnabled = false;
			m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 0.2f));

			ShareManager.Instance.FacebookPhotoShareCount++;

			// Unlike the click path, no popup appears when the reward is refused, and a
			// GameAnalytics resource event takes the place of the league-node event.
			if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookPhotoShareCount)) {
				ParticleSystem collect = m_fbButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
				collect.Play ();
				UserData.Instance.BalanceCurrency.AddGold (m_shareReward);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_photo_share", m_shareReward);
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
						GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Photo Share"); 
				MenuControllerObject.UserDataScreenObject.UpdateScreen ();
			}
			
			// Clearing the flag stops a repeated call from posting and counting again.
			IsComingFromPhotoShareScreen = false;
		}
	}

	/// <summary>
	/// Called from the Twitter click when the session is valid; it posts, dims the button and
	/// decides the reward by the same rules as Facebook.
	/// </summary>
	public void PostImageOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "twitter_photo_share", "request_succeed", 0);

		string message = GetTextById("twitter_photoshare_" + UserData.Instance.SelectedRobotName);
		TwitterScript.Instance.TweetWithImage ("Screenshot.png" , message);

		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));

		ShareManager.Instance.TwitterPhotoShareCount++;

		// The Twitter count is judged on its own, apart from the Facebook count.
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterPhotoShareCount))
		{
			ParticleSystem collect = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			collect.Play();
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "tweet_photo", m_shareReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
					GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Photo"); 
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup (GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), 
			                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
			                        (status2) => {
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
}
