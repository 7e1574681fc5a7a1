/*
 * Drives the menu's top bar: player name, picture, level, trophies, XP bars, gem and gold
 * counters, the messages badge and the offer banners. Awake finds every widget by fixed child
 * paths and wires the button callbacks. ShowScreen refreshes the name, banners, build
 * notifications and button visibility, then calls UpdateScreen to push current values. Update
 * polls for finished upgrades about once per second and checks the dynamic robot pack countdown
 * and starter pack expiry every frame. Banner buttons are destroyed, not hidden, once their offer
 * ends, so later code compares them to null before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

   
public class UserDataScreen : MenuBaseScreen, IMenuScreen
{
	private UIButton m_playerProfile;
	private SpriteText m_stLevelNumber;
	private SpriteText m_playerName;
	private SpriteText m_trophiesCount;
	private UIButton m_playerPic;
	private NumberCounting m_ncGems;
	private NumberCounting m_ncGold;
	private ProgressBarFill m_xpbar;
	private UIButton m_gemsBarButton;
	private UIButton m_goldBarButton;
	private UIButton m_messagesButton;
	private UIButton m_messagesBadge;
	
	/// <summary>
	/// Time.time at which Update next runs its polling block. It only ever advances by refreshTime,
	/// so after a long inactive period it catches up one step per frame: with tempTime at 0 and
	/// Time.time at 10.5, the block runs on eleven frames in a row.
	/// </summary>
	private float tempTime = 0f;
	
	private float refreshTime = 1f;
	
	/// <summary>
	/// Preview bar set by UpdateProjectedXPBar; UpdateScreen puts it back to the current XP.
	/// </summary>
	private UIProgressBar m_projectedXPBar;
	/// <summary>
	/// Single notification widget shared by upgrade and robot-build messages; each message
	/// overwrites its text before Activate.
	/// </summary>
	private GameNotificationEffect m_notification;
	
	private SpriteText m_dynamicRobotPakcTimeText;
	
	/// <summary>
	/// Parent of every offer banner, switched on and off as a group by EnableScreenButtons and
	/// ButtonsControl and hidden while FTUE is incomplete.
	/// </summary>
	private GameObject m_banners; 
	/// <summary>
	/// Banner buttons below can be destroyed by UpdateBanner, Update or StarterPackDelegate; after
	/// that Unity's null comparison on them is true.
	/// </summary>
	private UIButton m_starterpackButton;
	private UIButton m_christmasPackButton;
	private UIButton m_offerDealButton;
	private UIButton m_freeGemsButton;
	private UIButton m_dynamicRobotButton;
	private UIButton m_dynamicDealRobotOne;
	private UIButton m_dynamicDealRobotTwo;
	
	/// <summary>
	/// Offer texts are children of their banner buttons and are destroyed along with them.
	/// </summary>
	private SpriteText m_starterpackOfferText;
	private SpriteText m_christmaspackOfferText;
	private SpriteText m_offerdealOfferText;
	/// <summary>
	/// Hint arrow shown only by IntroducePlayerProfile; ShowScreen and a tap on the profile hide
	/// it.
	/// </summary>
	private GameObject m_profileArrow;

    void Awake()
    {
		// Widgets are looked up here, before Start or ShowScreen, because those read the fields
		// without checks.
		base.Awake();
		GetAllHandler();
    }

    // Use this for initialization
    void Start()
    {
		base.Start();
    }
	void Update()
	{
		base.Update();
		
		// Throttles the upgrade and support-card polling to one pass per refreshTime.
		if(Time.time > tempTime)
		{
			tempTime += refreshTime;
			// Collects this pass's messages; if it is still empty afterwards, no notification is
			// shown.
			string stNotificationText = string.Empty;
            
			if (UserData.Instance.SelectedRobot != null)
			{
				// Polled only while a robot is selected; any result other than None adds a
				// completion message.
				eUpgradeType completedUpgrade = UserData.Instance.SelectedRobot.DeliverPendingUpgrades();
				if(completedUpgrade != eUpgradeType.None)
				{
					if(stNotificationText != string.Empty)
						stNotificationText += "\n";
					
					// The localized template's placeholder takes the localized robot name, looked
					// up by the key "robot_name_" plus SelectedRobotName.
					stNotificationText += string.Format(GetTextById("upgrade_completed_noti_text"),GetTextById("robot_name_" +  UserData.Instance.SelectedRobotName));
				}
                SupportCardManager.Instance.CompleteInProgressSupportCards();
			}
			
			if(stNotificationText != string.Empty)
			{
				m_notification.STText.Text = stNotificationText;
					
				// The sound is skipped while the effects dictionary is still empty.
				if(UISFXHelper.uiSfxDict.Count > 0)
				    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DIALOG_APPEAR"],Globals.SFXVol,false,"amtag_SFX");

				m_notification.Activate(null);
			}
		}
		
		// Runs every frame, not throttled, so the countdown text stays current.
		if(DynamicRobotPackManager.Instance.IsPackAvailable)
		{
			// The cast truncates toward zero, so -0.5 seconds becomes 0 and the pack ends only
			// once the remaining time reaches -1 second.
			int totalSeconds = (int)(DynamicRobotPackManager.Instance.UpdateTime().TotalSeconds);
			if(totalSeconds < 0)
			{
		    	// Clearing the flag stops this block, but the button stays until UpdateBanner runs
		    	// again through ShowScreen or DisableDynamicRobotPack.
		    	DynamicRobotPackManager.Instance.IsPackAvailable = false;
			}
			else
			{
				m_dynamicRobotPakcTimeText.Text = Utility.FormatTime(totalSeconds);
			}
		}
		
		if(StarterPackManager.Instance.IsOfferGoingOn)
		{
			TimeSpan diff = new TimeSpan();
			// Elapsed time uses local DateTime.Now. With a MaxOfferTime of 48 hours and an offer
			// started 49 hours ago, diff is 49 hours, the offer ends and the button is removed at
			// once.
			diff = DateTime.Now - StarterPackManager.Instance.StarterPackOfferTiming;
			if(diff >= StarterPackManager.Instance.MaxOfferTime)
			{
				StarterPackManager.Instance.IsOfferGoingOn = false;
				if(m_starterpackButton != null)
					Destroy(m_starterpackButton.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Every path is relative to this screen's transform, so the prefab must contain each one
	/// exactly; a missing path makes Find return null and the chained GetComponent throw.
	/// </summary>
	public void GetAllHandler()
	{
		m_profileArrow = transform.Find("TL/player_stats/arrow").gameObject;
		m_playerProfile = transform.Find("TL/player_stats/player").GetComponent<UIButton>();
		m_playerName = transform.Find("TL/player_stats/player/player_name").GetComponent<SpriteText>();
		m_trophiesCount = transform.Find("TL/player_stats/player/trophies").GetComponent<SpriteText>();
		m_playerPic = transform.Find("TL/player_stats/player/player_image").GetComponent<UIButton>();
		m_stLevelNumber = transform.Find("TL/player_stats/player/player_image/bg/level_number").GetComponent<SpriteText>();
		m_xpbar = transform.Find("TL/player_stats/player/player_level/xpbar").GetComponent<ProgressBarFill>();
		m_projectedXPBar = transform.Find("TL/player_stats/player/player_level/xpbar_projected").GetComponent<UIProgressBar>();
		m_gemsBarButton = transform.Find("TR/gems").GetComponent<UIButton>();
		m_goldBarButton = transform.Find("TR/gold").GetComponent<UIButton>();
		m_ncGems = transform.Find("TR/gems/value").GetComponent<NumberCounting>();
		m_ncGold = transform.Find("TR/gold/value").GetComponent<NumberCounting>();
		m_messagesButton = transform.Find("TL/player_stats/messages_button").GetComponent<UIButton>();
		m_messagesBadge = transform.Find("TL/player_stats/messages_button/messages_badge").GetComponent<UIButton>();
		m_notification = transform.Find("TC/notification").GetComponent<GameNotificationEffect>();
		
		m_banners = transform.Find("TR/banners").gameObject;
		m_starterpackButton = transform.Find("TR/banners/starterpack_button").GetComponent<UIButton>();
		m_christmasPackButton = transform.Find("TR/banners/christmaspack_button").GetComponent<UIButton>();
		m_offerDealButton = transform.Find("TR/banners/offer_deal_button").GetComponent<UIButton>();
		m_dynamicRobotButton = transform.Find("TR/banners/dynamic_robot_button").GetComponent<UIButton>();
		// These lookups are relative to the dynamic robot button, so they must come after it is
		// found.
		m_dynamicDealRobotOne = m_dynamicRobotButton.transform.Find("robot_one").GetComponent<UIButton>();
		m_dynamicDealRobotTwo = m_dynamicRobotButton.transform.Find("robot_two").GetComponent<UIButton>();
		
		m_starterpackOfferText = transform.Find("TR/banners/starterpack_button/offer_text").GetComponent<SpriteText>();
		m_christmaspackOfferText = transform.Find("TR/banners/christmaspack_button/offer_text").GetComponent<SpriteText>();
		m_offerdealOfferText = transform.Find("TR/banners/offer_deal_button/offer_text").GetComponent<SpriteText>();
		m_freeGemsButton = transform.Find("TL/free_gems_button").GetComponent<UIButton>();
		
		m_dynamicRobotPakcTimeText = m_dynamicRobotButton.transform.Find("time_text").GetComponent<SpriteText>();
			
		// Seeds the counters with the current balances so they do not start from their default;
		// UpdateScreen later sets only TargetNumber.
		m_ncGems.CurrentNumber = UserData.Instance.BalanceCurrency.Gems;
		m_ncGold.CurrentNumber = UserData.Instance.BalanceCurrency.Gold;
		
		// Callbacks are registered once here; every handler below runs from these button events.
		m_playerProfile.SetValueChangedDelegate(PlayerProfileButtonDelegate);
		m_gemsBarButton.SetValueChangedDelegate(GemsBarButtonDelegate);
		m_goldBarButton.SetValueChangedDelegate(GoldBarButtonDelegate);
		m_messagesButton.SetValueChangedDelegate(MessagesButtonDelegate);
		
		m_starterpackButton.SetValueChangedDelegate(StarterPackDelegate);
		m_dynamicRobotButton.SetValueChangedDelegate(DynamicRobotButtonDelegate);
		m_christmasPackButton.SetValueChangedDelegate(ChristmasPackDelegate);
		m_offerDealButton.SetValueChangedDelegate(OfferDealDelegate);

		m_freeGemsButton.SetValueChangedDelegate(FreeGemsDelegate);
	}
	
	private void UpdatePlusOneCount()
	{
	}
	
    /// <summary>
    /// The immidiate argument is ignored. The object is activated first because SetPlayerName
    /// starts a coroutine, which needs an active GameObject.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);
		SetPlayerName();
		UpdateBanner();
		m_profileArrow.SetActive(false);

		// Each non-empty robot name produces a build-completed message, and every one goes through
		// the same notification widget.
		List<string> listCompletedRobots = UserData.Instance.OwnRobot();
		for (int i = 0; i < listCompletedRobots.Count; i++) 
		{
			if(!string.IsNullOrEmpty(listCompletedRobots[i]))
			{
				string notifyText = string.Format(GetTextById("robotbuild_completed_noti_text"), GetTextById("robot_name_" +  listCompletedRobots[i]));
				if(notifyText != string.Empty)
				{
					m_notification.STText.Text = notifyText;
					
					if(UISFXHelper.uiSfxDict.Count > 0)
					    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DIALOG_APPEAR"],Globals.SFXVol,false,"amtag_SFX");
					
					m_notification.Activate(null);
				}
			}
		}
		
		// Screen buttons stay usable only over the garage, map and PvP screens. The check reads
		// CurrentScreen at call time, so the result depends on which screen is current when
		// ShowScreen runs.
		if(MenuControllerObject.CurrentScreen == MenuControllerObject.GarageScreenObject ||
			MenuControllerObject.CurrentScreen == MenuControllerObject.MapScreenObject ||
		   	MenuControllerObject.CurrentScreen == MenuControllerObject.PvPScreenObject)
		{
			EnableScreenButtons(true);
		}
		else
		{
			EnableScreenButtons(false);
		}
		
		if(!FTUE.Instance.IsFTUEComplete)
		{
			// Runs after EnableScreenButtons, so during FTUE the banners stay hidden even over the
			// garage, map or PvP screens.
			m_banners.SetActive(false);
		}
		
        // Runs last so that level, XP, currency and badge reflect current data each time the
        // screen is shown.
        UpdateScreen();
    }
	
	/// <summary>
	/// Decides, for each banner, whether to fill in its offer text or destroy it. Nothing here
	/// recreates a destroyed banner, so once removed it stays gone for the life of this screen.
	/// </summary>
	private void UpdateBanner()
	{
		if(!StarterPackManager.Instance.IsStarterPackBought)
		{
			if(StarterPackManager.Instance.IsOfferGoingOn)
			{
				// The offer template is filled with the starter pack's percentage; the same
				// "offer_text" key is used by all three text banners.
				m_starterpackOfferText.Text = string.Format(GetTextById("offer_text"), StarterPackManager.Instance.STARTERPACK.OfferPercentage);
			}
			else if(m_starterpackButton != null)
			{
				Destroy(m_starterpackButton.gameObject);
			}
		}
		else if(m_starterpackButton != null)
		{
			Destroy(m_starterpackButton.gameObject);
		}
		
		// The deal banner stays if either the gem or the gold offer is valid today, and its
		// percentage is always the fixed "50".
		if(!IAPOfferManager.Instance.IsGemOfferValidToday && !IAPOfferManager.Instance.IsGoldOfferValidToday)
		{
			if(m_offerDealButton != null)
				Destroy(m_offerDealButton.gameObject);
		}
		else
		{
			m_offerdealOfferText.Text = string.Format(GetTextById("offer_text"), "50");
		}
		
		// The Christmas banner goes when the pack is unavailable or already bought.
		if(!ChristmasPackManager.Instance.IsChristmasPackAvailable || ChristmasPackManager.Instance.IsChristmasPackBought)
		{
			if(m_christmasPackButton != null)
				Destroy(m_christmasPackButton.gameObject);
		}
		else
		{
			m_christmaspackOfferText.Text = string.Format(GetTextById("offer_text"), ChristmasPackManager.Instance.OfferPercentage);
		}
		
		if(DynamicRobotPackManager.Instance.IsPackAvailable)
		{
			if(m_dynamicDealRobotOne != null)
			{
				// The card texture is loaded from Resources at "menu_prefabs/robot_card/" plus the
				// robot name, and its alpha from the same path with "_Alpha" appended, into the
				// shader's "_AlphaTex" slot. Reading .material gives this renderer its own
				// material instance.
				m_dynamicDealRobotOne.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotOne);
				m_dynamicDealRobotOne.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotOne + "_Alpha"));
			}
			
			if(m_dynamicDealRobotTwo != null)
			{
				m_dynamicDealRobotTwo.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotTwo);
				m_dynamicDealRobotTwo.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotTwo + "_Alpha"));
			}
		}
		else if(m_dynamicRobotButton != null)
		{
			// Destroying the button also removes both robot cards and the countdown text, which
			// are its children.
			Destroy(m_dynamicRobotButton.gameObject);
		}
	}
	
	public void DisableDynamicRobotPack()
	{
    // Re-runs UpdateBanner, which removes the dynamic robot button once IsPackAvailable is false
    // and also re-checks every other banner.
    UpdateBanner();
	}
	
	/// <summary>
	/// Shows or hides the banners, free gems and messages buttons, unlike ButtonsControl, which
	/// only blocks input on most of them.
	/// </summary>
	public void EnableScreenButtons(bool enable)
	{
		m_banners.SetActive(enable);
		m_freeGemsButton.gameObject.SetActive(enable);
		m_messagesButton.gameObject.SetActive(enable);
	}
	
	/// <summary>
	/// Name fallback order: PvP display name, then Facebook name, then the custom auth name, then
	/// the localized guest name.
	/// </summary>
	public void SetPlayerName()
	{
		string stPlayerName = ServerCodeWrapper.Instance.MyPvPProfile.DisplayName;
		if(string.IsNullOrEmpty(stPlayerName))
		{
			stPlayerName = FacebookScript.Instance.GetPlayerName();
		}
			
		if(string.IsNullOrEmpty(stPlayerName))
		{
			stPlayerName = CustomAuthentication.Instance.PlayerName;
		}
		if(string.IsNullOrEmpty(stPlayerName))
		{
			stPlayerName = GetTextById("guest_name");
		}
		
		m_playerName.Text = stPlayerName;
		
		// Reloads the picture each time the name is set.
		StartCoroutine(LoadPlayerProfilePic());
	}
	
	/// <summary>
	/// With no URL the picture is left unchanged. The yield waits for the download to finish; an
	/// error is only logged, and on success the texture replaces the picture button's material
	/// texture. Deactivating the screen stops this coroutine.
	/// </summary>
	private IEnumerator LoadPlayerProfilePic()
	{
		string url = ServerCodeWrapper.Instance.MyPvPProfile.ProfilePicURL;
		if(!string.IsNullOrEmpty(url))
		{			
			WWW www = new WWW(url);
			yield return www;
			
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("LoadPlayerProfilePic " + www.error);
			}
			else
			{
				m_playerPic.GetComponent<Renderer>().material.mainTexture = www.texture;
			}
		}
	}
	
	/// <summary>
	/// Deactivating also stops Update polling and any picture download; the argument is ignored and
	/// the result is always true.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
    {
		gameObject.SetActive(false);
		return true;
    }
	
	public void UpdateScreen()
	{
		m_stLevelNumber.Text = XPManager.Instance.CurrentLevel.ToString();
		// Trophy count is shown after a fixed glyph prefix.
		m_trophiesCount.Text = "‡" + ServerCodeWrapper.Instance.MyPvPProfile.PvPTrophies.ToString();
		
		if(m_xpbar != null)
		{
			// Fill fraction is CurrentXP divided by TargetXP: a TargetXP of 200 and CurrentXP of
			// 50 give 0.25. A TargetXP of 0 makes the scale infinite.
			float val = 1.0f / XPManager.Instance.TargetXP ;
			m_xpbar.TargetValue = val * XPManager.Instance.CurrentXP;
		}
		
		if(m_projectedXPBar != null)
		{
			float val = 1.0f / XPManager.Instance.TargetXP ;
			// Resets the projected bar to the current XP, discarding any preview.
			m_projectedXPBar.Value = val * XPManager.Instance.CurrentXP;
		}
		
		// Only the targets change here; the counters started from the values seeded in
		// GetAllHandler.
		m_ncGems.TargetNumber = UserData.Instance.BalanceCurrency.Gems;
		m_ncGold.TargetNumber = UserData.Instance.BalanceCurrency.Gold;
		
		// Sends both balances to OneSignal as tags on every refresh.
		OneSignal.SendTag("Gems",UserData.Instance.BalanceCurrency.Gems.ToString());
		OneSignal.SendTag("Gold",UserData.Instance.BalanceCurrency.Gold.ToString());
		
		// The badge shows if either the defense log or the inbox has something new.
		if(ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInDefenseLog ||
		   ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInInbox)
		{
			m_messagesBadge.gameObject.SetActive(true);
		}
		else
		{
			m_messagesBadge.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// val is an XP amount, not a fraction, and is scaled the same way as in UpdateScreen: a
	/// TargetXP of 200 and val of 150 give 0.75.
	/// </summary>
	public void UpdateProjectedXPBar(int val)
	{
		if(m_projectedXPBar != null)
		{
			float f = 1.0f / XPManager.Instance.TargetXP ;
			m_projectedXPBar.Value = f * val;
		}
	}
	
	public string BackScreenName()
	{
        return string.Empty;
	}
    
	/// <summary>
	/// Hides the banners group but leaves the other buttons visible; they only stop taking input
	/// through controlIsEnabled.
	/// </summary>
	public void ButtonsControl(bool enable)
	{
		m_banners.SetActive(enable);
		m_freeGemsButton.controlIsEnabled = enable;
		m_gemsBarButton.controlIsEnabled = enable;
		m_goldBarButton.controlIsEnabled = enable;
		m_playerProfile.controlIsEnabled = enable;
		m_messagesButton.controlIsEnabled = enable;
	}
	
	public void ButtonVisibility(bool isVisible)
	{
		// These two children are looked up by path on every call rather than cached. Hiding
		// player_stats also hides the profile and messages buttons.
		transform.Find("TL/top_bg").gameObject.SetActive(isVisible);
		transform.Find("TL/player_stats").gameObject.SetActive(isVisible);
		m_gemsBarButton.gameObject.SetActive(isVisible); 
		m_goldBarButton.gameObject.SetActive(isVisible); 
	}
	
	/// <summary>
	/// The order matters: ButtonsControl(false) disables the profile button too, so it is
	/// re-enabled afterwards, leaving it as the only live button.
	/// </summary>
	public void IntroducePlayerProfile ()
	{
		ButtonsControl(false);
		m_playerProfile.controlIsEnabled = true;
		m_profileArrow.SetActive(true);
	}
	
	private void MessagesButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
		
		// Both flags are cleared when the popup opens. If both were set, the inbox check runs
		// second, so Inbox becomes the default tab.
		if(ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInDefenseLog)
		{
			ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInDefenseLog = false;
			MenuControllerObject.MessagesPopup.DefaultLogType = MessagesPopupScreen.eActivityLog.Defense;
		}
		
		if(ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInInbox)
		{
			ServerCodeWrapper.Instance.MyPvPProfile.IsNewItemInInbox = false;
			MenuControllerObject.MessagesPopup.DefaultLogType = MessagesPopupScreen.eActivityLog.Inbox;
		}
		
		MenuControllerObject.ShowPopupScreen("MessagesPopupScreen");
		
		// The badge is hidden directly here instead of waiting for the next UpdateScreen.
		m_messagesBadge.gameObject.SetActive(false);
	}
	
	private void PlayerProfileButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
		
		// Tapping again while our own profile popup is open does nothing.
		if(MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.PlayerProfileScreen &&
		   MenuControllerObject.PlayerProfileScreen.PlayerProfile == ServerCodeWrapper.Instance.MyPvPProfile)
		{
			return;
		}
		
		m_profileArrow.SetActive(false);
		
		// With no display name yet, an NPC prompt leads to a name-entry popup prefilled with the
		// auth name, and its result goes to SetPlayerProfileName.
		if(string.IsNullOrEmpty(ServerCodeWrapper.Instance.MyPvPProfile.DisplayName))
		{
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),
			                                      GetTextById("profile_name_ftue"),InfoBubble.eCallOfAction.None,
			                                      delegate
			{
							string playerName = CustomAuthentication.Instance.PlayerName;
							EditTagLinePopup.ShowEnterTextPopup(SetPlayerProfileName,EditTagLinePopup.E_PopupType.EditPlayerName,playerName,GetTextById("profile_name_title"),GetTextById("profile_name_msg"),20);
			});
		}
		else
		{
			// Falls back to the selected robot so the profile popup has a robot to show.
			if(ServerCodeWrapper.Instance.MyPvPProfile.Robot == null)
			{
				ServerCodeWrapper.Instance.MyPvPProfile.Robot = UserData.Instance.SelectedRobot;
			}
            
			MenuControllerObject.PlayerProfileScreen.PlayerProfile = ServerCodeWrapper.Instance.MyPvPProfile;
			MenuControllerObject.ShowPopupScreen("PlayerProfilePopupScreen");
		}
	}

	private void GemsBarButtonDelegate(IUIObject obj)
	{
        // Taps are ignored while an interstitial ad is on screen.
        if (CustomHeyzap.isInterstitialVisible)
            return;

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","menu_scene","gems_store_screen",0);
		
		// DefaultTab must be set before ShowPopupScreen so the shop opens on gems.
		MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
		MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
	}
   
	private void GoldBarButtonDelegate(IUIObject obj)
	{
        if (CustomHeyzap.isInterstitialVisible)
            return;

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","menu_scene","gold_store_screen",0);
		
		MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
		MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
	}
    
	private void StarterPackDelegate(IUIObject Obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","menu_scene","starter_pack_screen",0);
		
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
		
		// A bought pack shows a restore-confirmed popup and removes the banner instead of opening
		// the pack popup.
		if(StarterPackManager.Instance.IsStarterPackBought)
		{
			GenericPopup.ShowPopup(GetTextById("restore_successful"),GetTextById("restore_successful_msg"),string.Empty,GetTextById("ok_text"),GenericPopup.PopupType.Confirm,
								   delegate(string status2)
								   {
										if(UISFXHelper.uiSfxDict.Count > 0)
						    				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
								   });
			
			Destroy(m_starterpackButton.gameObject);
		}
		else
		{
	                		MenuControllerObject.ShowPopupScreen("StarterPackPopupScreen");
		}
	}
	
	private void DynamicRobotButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        
		MenuControllerObject.ShowPopupScreen("DynamicRobotPopupScreen");
	}
	
	private void ChristmasPackDelegate(IUIObject Obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","menu_scene","christmas_pack_screen",0);
		
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
		
			MenuControllerObject.ShowPopupScreen("ChristmasPackPopupScreen");
	}
	
	private void OfferDealDelegate(IUIObject Obj)
	{
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "offer_deal_gems", 0);

        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        // When both offers are valid, the gold check runs second, so the shop opens on gold.
        if (IAPOfferManager.Instance.IsGemOfferValidToday)
        {
            MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
        }
        if (IAPOfferManager.Instance.IsGoldOfferValidToday)
        {
            MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
        }
        MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
	}
	
	private void FreeGemsDelegate(IUIObject Obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","menu_scene","tapjoy_free_gems_offerwall",0);
		
		if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
        
        // Cases: ad available and allowed plays a gems reward ad; ad available but not allowed
        // shows the no-video popup; no ad while offline shows the no-internet popup; no ad, online
        // and at the video limit shows the no-video popup; no ad, online and under the limit does
        // nothing.
        if (CustomHeyzap.RewardedVideoAdAvailable())
        {
            if (CustomHeyzap.CanWatchFreeVideoAd())
            {
                CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
            }
            else
            {
                GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"), GetTextById("no_free_gems_video_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                });
            }
        }
        else if (Utility.NetworkAvailability == false)
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                                           delegate(string status2)
                                           {
                                               if (UISFXHelper.uiSfxDict.Count > 0)
                                                   AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                           });
        }
        else if (CustomPlayerPref.GetInt(CustomHeyzap.FREE_GEMS_VIDEO_COUNT, 0) >= CustomHeyzap.MaxFreeGemsVideoCount)
        {
            GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"), GetTextById("no_free_gems_video_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                                           delegate(string status2)
                                           {
                                               if (UISFXHelper.uiSfxDict.Count > 0)
                                                   AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                           });
        }
	}
	
	/// <summary>
	/// Callback for the name-entry popup. An empty name reopens the same popup with this method as
	/// its callback, so the prompt repeats until a name is given.
	/// </summary>
	public void SetPlayerProfileName (string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			string playerName = CustomAuthentication.Instance.PlayerName;
			EditTagLinePopup.ShowEnterTextPopup(SetPlayerProfileName,EditTagLinePopup.E_PopupType.EditPlayerName,playerName,GetTextById("profile_name_title"),GetTextById("profile_name_msg"),20);
		}
		else
		{
			// Sets the name only on the local MyPvPProfile object, then follows the same path as
			// the profile button's normal branch.
			ServerCodeWrapper.Instance.MyPvPProfile.DisplayName = name;
			
			if(ServerCodeWrapper.Instance.MyPvPProfile.Robot == null)
			{
				ServerCodeWrapper.Instance.MyPvPProfile.Robot = UserData.Instance.SelectedRobot;
			}
            
			MenuControllerObject.PlayerProfileScreen.PlayerProfile = ServerCodeWrapper.Instance.MyPvPProfile;
			MenuControllerObject.ShowPopupScreen("PlayerProfilePopupScreen");
		}
	}
}
