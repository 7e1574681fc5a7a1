/*
 * Shows a level-up popup that displays the new level, grants the gem reward the player has built
 * up, and pays gold for sharing the level-up on Facebook or Twitter. Awake calls GetAllHandler,
 * which finds child objects by path and wires the button delegates. ShowScreen fills the texts
 * from XPManager, takes and zeroes the combined reward, hides the six lines and starts the
 * ShowItems coroutine. ShowItems credits the gems and then reveals the lines on a timer. The share
 * delegates check the network and the login session before calling the share methods, which pay
 * gold and disable their button. HideScreen stops the coroutine and restores both share buttons
 * for the next showing.
 */
using UnityEngine;
using System.Collections;


using GameAnalyticsSDK;

public class LevelUpPopup : PopupBase, IMenuScreen
{
	/// <summary>
	/// Gold paid for one share. ShowScreen sets it, and both share methods read it. A share button
	/// disables itself after paying, so each button can pay only once per showing.
	/// </summary>
	private int m_shareReward;

	/// <summary>
	/// A button under the background. It closes the popup through the same delegate as
	/// m_closeButton.
	/// </summary>
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_facebookButton;
	private UIButton m_twitterButton;

	/// <summary>
	/// The six lines are hidden in ShowScreen and then shown one by one, in this order, by
	/// ShowItems.
	/// </summary>
	private GameObject m_line1;
	private GameObject m_line2;
	private GameObject m_line3;
	private GameObject m_line4;
	private GameObject m_line5;
	private GameObject m_line6;
	
	private SpriteText m_new_LevelNumber;
	private UIScrollList m_levelNumbers;
	private SpriteText m_stLevelUpReward;	
	private SpriteText m_stShareReward;
	private SpriteText m_stUnlockContent;

	private GameObject m_continueArrow;
	private ParticleSystem m_gemCollectionVFX;
	
	/// <summary>
	/// The gem amount taken from XPManager.CombineReward in ShowScreen. ShowItems credits it.
	/// </summary>
	private int m_reward;
	
	// Use this for initialization
	private void Awake()
	{
		base.Awake();	
		// The lookups run in Awake so that ShowScreen, which uses these fields directly, works as
		// soon as the object exists.
		GetAllHandler();
	}
	
	// Use this for initialization
	private void Start ()
	{
		base.Start();	
	}
	
	// Update is called once per frame
	private void Update ()
	{
		base.Update();
	}

	public	void GetAllHandler()
	{
		base.GetAllHandler();
		
		// The paths are relative to this transform. If a child is missing, Find returns null and
		// the following .gameObject or GetComponent call throws.
		m_continueArrow = transform.Find("level_up/arrow").gameObject;  
		
		m_trans	 		= transform.Find("level_up/bg/trans").GetComponent<UIButton>();
		m_closeButton 	= transform.Find("level_up/bg/close_button").GetComponent<UIButton>();
		m_facebookButton = transform.Find("level_up/share/facebook_button").GetComponent<UIButton>();
		m_twitterButton	= transform.Find("level_up/share/twitter_button").GetComponent<UIButton>();
		
		m_line1 		= transform.Find("level_up/level_up_1_text").gameObject;
		m_line2 		= transform.Find("level_up/level_up_2_text").gameObject;
		m_line3 		= transform.Find("level_up/level_up_tag").gameObject;
		m_line4 		= transform.Find("level_up/level_up_reward_text").gameObject;
		m_line5 		= transform.Find("level_up/level_up_reward").gameObject;
		m_line6 		= transform.Find("level_up/unlock_content").gameObject;
		
		m_new_LevelNumber = transform.Find("level_up/level_up_tag/level_numbers/level_number").GetComponent<SpriteText>();
		m_levelNumbers	= transform.Find("level_up/level_up_tag/level_numbers").GetComponent<UIScrollList>();
		m_stLevelUpReward	= transform.Find("level_up/level_up_reward").GetComponent<SpriteText>();	
		m_stShareReward 	= transform.Find("level_up/share/level_up_share_reward").GetComponent<SpriteText>();
		m_stUnlockContent	= transform.Find("level_up/unlock_content").GetComponent<SpriteText>();
		m_gemCollectionVFX	= transform.Find("level_up/level_up_reward/GemCollectionVFX").GetComponent<ParticleSystem>();
		
		// The background button and the close button share one handler, so they behave the same
		// way.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
		m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		
			// The sound plays only when the UI sound dictionary has entries.
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"] , Globals.SFXVol, false, "amtag_SFX");
			}
		
		base.ShowScreen(immidiate);
		
		m_continueArrow.SetActive(false);
		
		// While the tutorial is at or before INTRO_HIT_LIST, all four buttons start disabled.
		// ShowItems later turns on only the close button and the continue arrow.
		if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTRO_HIT_LIST)
		{
			ButtonControl(false);
		}
		
		m_new_LevelNumber.Text = XPManager.Instance.CurrentLevel.ToString();
		// The reward is read and then zeroed, so it is used up by one showing. For example, a
		// CombineReward of 25 gives m_reward 25 and leaves XPManager at 0, and a second ShowScreen
		// with no new reward would grant 0.
		m_reward = XPManager.Instance.CombineReward;
		XPManager.Instance.CombineReward = 0;
		
		m_stLevelUpReward.Text = "‰ ".TrimEnd() + m_reward;
		
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.LEVEL_UP);
		// The multiplier uses integer division and is clamped to 1–4. Progression 5 gives 0,
		// clamped to 1. Progression 40 gives 2. Progression 100 gives 6, clamped to 4. A base
		// reward of 10 at progression 40 pays 20.
		m_shareReward = m_shareReward * Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel/15), 1, 4);// Increase the share rewards based on the Player Progression Level
		// The localized text has two placeholders: the prefix string and the share amount.
		m_stShareReward.Text = string.Format(GetTextById("level_up_share_reward"), "∞ " , m_shareReward);
		
		
		// An empty UnlockContent clears the text. "supportcard" and "robots" set their own text.
		// Any other non-empty value leaves the previous text in place, though the garage status is
		// still refreshed.
		if(XPManager.Instance.UnlockContent == string.Empty)
		{
			m_stUnlockContent.Text = string.Empty;
		}
		else
		{
			if(XPManager.Instance.UnlockContent == "supportcard")
			{
				m_stUnlockContent.Text = GetTextById("unlock_content_support_cards");
				// The current level is passed so the support card manager can mark the cards
				// unlocked at that level as new.
				SupportCardManager.Instance.MakeNewStatusOnUnlock(XPManager.Instance.CurrentLevel);
			}
			if(XPManager.Instance.UnlockContent == "robots")
			{
				m_stUnlockContent.Text = GetTextById("unlock_content_robots");
			}
			
			MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
		}
		
		// All six lines are hidden first so that ShowItems reveals them from the start on every
		// showing.
		m_line1.SetActive(false);
		m_line2.SetActive(false);
		m_line3.SetActive(false);
		m_line4.SetActive(false);
		m_line5.SetActive(false);
		m_line6.SetActive(false);
		
		// The string form of StartCoroutine is used so HideScreen can stop the coroutine by name.
		// ShowItems takes no parameters, so no argument is passed.
		StartCoroutine("ShowItems");		
	}
	
	/// <summary>
	/// Switches the four buttons together. The continue arrow is not affected.
	/// </summary>
	public void ButtonControl(bool enable)
	{
		m_closeButton.controlIsEnabled			= enable;
		m_facebookButton.controlIsEnabled		= enable;
		m_twitterButton.controlIsEnabled		= enable;
		m_trans.controlIsEnabled				= enable;
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		
		// StopCoroutine with a string stops only coroutines started with the same string. This
		// means no lines appear after the popup is hidden.
		StopCoroutine("ShowItems");
		// This undoes what the share methods did: it re-enables the buttons and sets their alpha
		// back from 0.2 to 1.
		m_facebookButton.controlIsEnabled = true;
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r,m_twitterButton.color.g,m_twitterButton.color.b, 1f));
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 1f));
		
		
		
		// The method returns true on every call.
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	public string BackScreenName()
	{
		return string.Empty;
	}
	
	
	private IEnumerator ShowItems()
	{
		// The gem credit, the analytics events and the balance refresh run before the first yield.
		// They therefore happen right inside StartCoroutine, even if the popup is hidden at once.
		UserData.Instance.BalanceCurrency.AddGems(m_reward);
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2","gems", "level_up", m_reward);
		GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", m_reward, "GEMS", "Level Up");
		
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		
		// The waits add up. Lines appear at 0.3, 0.6, 0.7, 1.2, 1.3 and 1.4 seconds. The gem
		// effect plays at 1.5 seconds and the tutorial arrow appears at 1.6 seconds.
		// WaitForSeconds uses scaled time.
		yield return new WaitForSeconds(0.3f);
		m_line1.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		m_line2.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		m_line3.SetActive(true);
		
		
		yield return new WaitForSeconds(0.5f);
		m_line4.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		m_line5.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		m_line6.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		
		m_gemCollectionVFX.Play();
		
		yield return new WaitForSeconds(0.1f);
		
		// The continue arrow and close button appear only while the tutorial is at or before the
		// INTRO_HIT_LIST stage.
		if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTRO_HIT_LIST)
		{
			m_continueArrow.SetActive(true);
			m_closeButton.controlIsEnabled = true;
		}
	}

	private void ContinueButtonDelegate(IUIObject obj)
	{
		// The buttons are turned back on only when the tutorial is unfinished, which undoes the
		// lockout from ShowScreen. The popup is hidden in either case.
		if(!FTUE.Instance.IsFTUEComplete)
		{
			ButtonControl(true);
		}
		MenuControllerObject.HideMiniPopupScreen();
		
				if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"] , Globals.SFXVol, false, "amtag_SFX");
		}
		
	}

	private void CloseButtonDelegate(IUIObject obj)
	{
		MenuControllerObject.HideMiniPopupScreen();
		
				if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"] , Globals.SFXVol, false, "amtag_SFX");
		}
	}
	
	private void FacebookButtonDelegate(IUIObject obj)
	{
		
		// The attempt is logged first, whatever happens next.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_fb_share", "request_send", 0);

		// Only LAN or carrier reachability counts as online. When a session is valid, the share
		// happens at once. Otherwise only login starts, and no reward is paid here.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			if(FacebookScript.Instance.IsSessionValid())
			{
				ShareLevelUpOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"] , Globals.SFXVol, false, "amtag_SFX");
			}
			
			// If offline, a confirm popup with a single OK is shown. Its callback only plays the
			// tap sound.
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"),GetTextById("no_internet_msg"),string.Empty,GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
				status2 => {
						
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"] , Globals.SFXVol, false, "amtag_SFX");
					}

				},false);
		}
	}
	
	private void TwitterButtonDelegate(IUIObject obj)
	{
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_twitter_tweet", "request_send", 0);

		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"] , Globals.SFXVol, false, "amtag_SFX");
			}
			// Same flow as Facebook, except that the tap sound plays before the session check.
			if(TwitterScript.Instance.IsSessionValid())
			{
				TweetLevelUpOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"] , Globals.SFXVol, false, "amtag_SFX");
			}
			
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"),GetTextById("no_internet_msg"),string.Empty,GetTextById("ok_text"), GenericPopup.PopupType.Confirm, 
				status2 => {

					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"] , Globals.SFXVol, false, "amtag_SFX");
					}

				},false);
		}
	}
	
	public void TweetLevelUpOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_twitter_tweet", "request_succeed", 0);

		// The int overload of Random.Range excludes its upper bound, so the message id ends in 1
		// or 2. The current level fills the placeholder.
		string tweet = string.Format(GetTextById("twitter_levelup_msg_" + UnityEngine.Random.Range(1,3)) ,(XPManager.Instance.CurrentLevel));
		TwitterScript.Instance.TweetForLevelUp(tweet);
		// The button is disabled and dimmed to alpha 0.2 so the reward is paid once. HideScreen
		// restores it.
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r,m_twitterButton.color.g,m_twitterButton.color.b, 0.2f));
		
		// The coin effect is found under the button on each call.
		ParticleSystem coinCollection = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
		coinCollection.Play();
		// Sharing pays gold, not gems, using the multiplied m_shareReward.
		UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "tweet_level_up", m_shareReward);
		GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Level Up");
		
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}

	public void ShareLevelUpOnFacebook()
	{
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_fb_share", "request_succeed", 0);

			if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"] , Globals.SFXVol, false, "amtag_SFX");
		}
		
		string fbHeading = string.Format(GetTextById("fb_levelup_heading") ,(XPManager.Instance.CurrentLevel));
		// As with Twitter, one of two random message ids is picked. Both the heading and the
		// message take the current level.
		string fbMessage = string.Format(GetTextById("fb_levelup_msg_" + UnityEngine.Random.Range(1,3)) ,(XPManager.Instance.CurrentLevel));
		FacebookScript.Instance.PostLevelUp(fbHeading,fbMessage);
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));
		
		ParticleSystem coinCollection = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
		coinCollection.Play();
		UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_level_up_share", m_shareReward);
		GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Level Up Share");
		
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}
}
