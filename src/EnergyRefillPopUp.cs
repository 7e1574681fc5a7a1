/*
 * Drives the energy refill popup, which offers the selected robot energy for gems, for a Facebook
 * invite or for a tweet, and counts down to the next refill. GetAllHandler, called from Awake,
 * finds the child widgets, wires the button callbacks and loads the persisted first-refill flag,
 * so it must run before ShowScreen or any callback. Every path that adds energy sets
 * m_bIsEnergyBought, and meter refreshes from UpdateScreen set m_bIsEnergyUpdated. HideScreen
 * reads both flags to tell whichever fight-info popup is current to grant energy, then clears
 * them. The static Instance lets GrantBatteryEnergy reach the popup's meter and flags.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;

public class EnergyRefillPopUp : PopupBase, IMenuScreen
{
	/// <summary>
	/// Assigned in Awake; GrantBatteryEnergy reads this popup's fields through it, so it only works
	/// after Awake has run.
	/// </summary>
	public static EnergyRefillPopUp Instance;
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_gemsButton;
    UIButton m_fbInviteButton;
    UIButton m_tweetButton;
    SpriteText m_gemsAmount;
    SpriteText m_energyRefillTimeLeft;
    EnergyMeter m_energyMeter;
    EnergySystem m_energySystem;
    GameObject m_gemsSpendArrow;

    /// <summary>
    /// Set by every path that adds energy (gems, free first refill, a rewarded share or
    /// GrantBatteryEnergy); HideScreen then calls GiveFullEnergyToPlayer on the current popup and
    /// clears it.
    /// </summary>
    bool m_bIsEnergyBought;
    /// <summary>
    /// Set by UpdateRobotEnergy; HideScreen then calls GiveEnergyToPlayer on the current popup and
    /// clears it.
    /// </summary>
    bool m_bIsEnergyUpdated;
    /// <summary>
    /// Persisted under "GemsGivenToPlayer"; while false, the first gems press refills energy for
    /// free.
    /// </summary>
    bool m_bIsEnergyTutorialFinished;
    /// <summary>
    /// Gem price of a full refill, fixed to 5 in GetAllHandler and shown on the gems button.
    /// </summary>
    int m_iGemsAmount;

    protected override void Awake()
    {
        base.Awake();

        // Set before GetAllHandler so the static GrantBatteryEnergy can reach this popup once it
        // exists.
        Instance = this;

        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (UserData.Instance.SelectedRobot == null)
            return;

        // UpdateEnergyBar is called every frame and returns the time left until the next refill;
        // the seconds are cut down to an int, so 90.7 seconds is shown as 90 seconds.
        TimeSpan energyRefillTimeLeft = UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar();
        m_energyRefillTimeLeft.Text = string.Format(GetTextById("enegy_refill_time"), Utility.FormatTime((int)energyRefillTimeLeft.TotalSeconds));
    }

    public void GetAllHandler()
    {
        // Both flags are reset here, so energy gained before the popup is set up never reaches
        // HideScreen.
        base.GetAllHandler();

        m_bIsEnergyBought = false;
        m_bIsEnergyUpdated = false;

        //Other UI Elements
        m_trans = transform.Find("energy/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("energy/bg/close_button").GetComponent<UIButton>();
        m_gemsButton = transform.Find("energy/gems_btn").GetComponent<UIButton>();
        m_fbInviteButton = transform.Find("energy/facebook_invite_btn").GetComponent<UIButton>();
        m_tweetButton = transform.Find("energy/tweet_button").GetComponent<UIButton>();
        m_gemsAmount = transform.Find("energy/gems_btn/gems_text").GetComponent<SpriteText>();
        m_energyRefillTimeLeft = transform.Find("energy/enegy_refill_time").GetComponent<SpriteText>();
        m_energyMeter = transform.Find("energy/energy_bg").GetComponent<EnergyMeter>();
        m_gemsSpendArrow = transform.Find("energy/arrow").gameObject;

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_gemsButton.SetValueChangedDelegate(GemsButtonDelegate);
        m_fbInviteButton.SetValueChangedDelegate(FacebookInviteDelegate);
        m_tweetButton.SetValueChangedDelegate(TweetButtonDelegate);

        // The fallback is the field's default false, which becomes 0, so a player with no stored
        // value starts with the free first refill.
        int tutorialFinished = CustomPlayerPref.GetInt("GemsGivenToPlayer", Convert.ToInt32(m_bIsEnergyTutorialFinished));
        m_bIsEnergyTutorialFinished = Convert.ToBoolean(tutorialFinished);
        m_iGemsAmount = 5;
        m_gemsAmount.Text = "‰ " + m_iGemsAmount;
    }

    /// <summary>
    /// The gems button is left out, so while the free first refill is pending it is the only button
    /// on this popup that still responds.
    /// </summary>
    void EnableButton(bool enable)
    {
        m_trans.controlIsEnabled = enable;
        m_closeButton.controlIsEnabled = enable;
        m_fbInviteButton.controlIsEnabled = enable;
        m_tweetButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Resets the arrow and price label, then, while the free refill is pending, locks the other
    /// buttons and the user data screen buttons, shows the arrow and the free label, and shows the
    /// support character.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        m_gemsSpendArrow.SetActive(false);
        m_gemsAmount.Text = "‰ " + m_iGemsAmount;

        if (!m_bIsEnergyTutorialFinished)
        {
            EnableButton(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
            m_gemsSpendArrow.SetActive(true);
            m_gemsAmount.Text = GetTextById("free_text");
            // The completion callback is empty; the buttons are unlocked again only by
            // GemsButtonDelegate.
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_no_energy_taunt"), GetTextById("npc_buy_energy_taunt"),
            InfoBubble.eCallOfAction.None, () =>
            {
            });
        }

        // Without a selected robot the assignment and the lines after it are skipped.
        if (UserData.Instance.SelectedRobot != null)
        {
            m_energySystem = UserData.Instance.SelectedRobot.RobotEnergy;

            // Registers this popup as the energy system's update screen, and syncs the meter with
            // the robot's current energy.
            m_energySystem.UpdateScreen = this;
            m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
            m_energyMeter.UpdateRobotEnergy();
        }
    }

    /// <summary>
    /// Always returns true. Both flags can be set at once, in which case the current popup receives
    /// the full grant first and then the energy update.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);

		// The garage screen is notified before the energy grants are passed on.
		MenuControllerObject.GarageScreenObject.SetEnergyUpdateScreen();
        if (m_bIsEnergyBought)
        {
            // Only these four popups are handled; with any other current popup the flags are
            // simply cleared.
            if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.LeagueFightInfoPopUp)
            {
                MenuControllerObject.LeagueFightInfoPopUp.GiveFullEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.EventFightInfoPopUp)
            {
                MenuControllerObject.EventFightInfoPopUp.GiveFullEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.SpecialEventPopUp)
            {
                MenuControllerObject.SpecialEventPopUp.GiveFullEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.RestrictionFightInfoPopUp)
            {
                MenuControllerObject.RestrictionFightInfoPopUp.GiveFullEnergyToPlayer();
            }
        }

        if (m_bIsEnergyUpdated)
        {
            if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.LeagueFightInfoPopUp)
            {
                MenuControllerObject.LeagueFightInfoPopUp.GiveEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.EventFightInfoPopUp)
            {
                MenuControllerObject.EventFightInfoPopUp.GiveEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.SpecialEventPopUp)
            {
                MenuControllerObject.SpecialEventPopUp.GiveEnergyToPlayer();
            }
            else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.RestrictionFightInfoPopUp)
            {
                MenuControllerObject.RestrictionFightInfoPopUp.GiveEnergyToPlayer();
            }
        }

        // Clearing the flags here means each grant is passed on once per showing of this popup.
        m_bIsEnergyBought = false;
        m_bIsEnergyUpdated = false;

        return true;
    }

    /// <summary>
    /// Refreshes the meter from the robot's current energy and marks that energy changed, which
    /// HideScreen passes on as GiveEnergyToPlayer.
    /// </summary>
    public void UpdateScreen()
    {
        base.UpdateScreen();
        UpdateRobotEnergy();
    }

    void UpdateRobotEnergy()
    {
        // Reads SelectedRobot without the null check used in Update and ShowScreen, so a robot
        // must be selected.
        m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
        m_energyMeter.UpdateRobotEnergy();
        m_bIsEnergyUpdated = true;
    }

    /// <summary>
    /// Runs the base method but always returns an empty string.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    /// <summary>
    /// Serves both the close button and the transparent background, which GetAllHandler wires to
    /// this same method.
    /// </summary>
    void CloseButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.HideMiniPopupScreen();

        // Sounds are played only once the effect dictionary has entries; the same check guards
        // every clip in this popup.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Posts the click event, then invites when a Facebook session exists or starts a login
    /// otherwise; this method does not invite after the login.
    /// </summary>
    void FacebookInviteDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_fb_invite", "request_send", 0);

        // Either carrier data or local network counts as online; any other reachability shows the
        // no-internet popup.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
			if (FacebookScript.Instance.IsSessionValid() == true)
			{
                InviteFriendOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
        }
    }

    /// <summary>
    /// Plays the tap sound, posts the success event and sends the localized invite text; no energy
    /// is granted here.
    /// </summary>
    public void InviteFriendOnFacebook()
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_fb_invite", "request_succeed", 0);

        string customMessage = GetTextById("facebook_invite_battery_msg");
        FacebookScript.Instance.InviteFriends(customMessage);
    }

    /// <summary>
    /// Does nothing when energy is already full. Otherwise the Facebook refill count is raised
    /// before ShareManager decides whether this share earns a reward; a reward fills one unit of
    /// energy, and a refusal shows the no-energy popup.
    /// </summary>
    public void GivePlayerEnergy()
    {
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == false)
        {
            ShareManager.Instance.FacebookEnergyRefillCount++;
            if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookEnergyRefillCount) == true)
            {
                m_bIsEnergyBought = true;
                // Adds one unit through FillEnergyBar(1) rather than a full refill, then syncs the
                // meter and plays the single-energy effect.
                UserData.Instance.SelectedRobot.RobotEnergy.FillEnergyBar(1);
                m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
                m_energyMeter.UpdateRobotEnergy();
                StartCoroutine(m_energyMeter.PlaySingleEnergyVFX());
            }
            else
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }

                GenericPopup.ShowPopup(GetTextById("no_energy_heading"), GetTextById("no_energy_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                    (status) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
            }
        }
    }

    /// <summary>
    /// Same flow as the Facebook invite: post the click event, then tweet when a Twitter session
    /// exists, log in otherwise, or show the no-internet popup when offline.
    /// </summary>
    void TweetButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_twitter_tweet", "request_send", 0);

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }

			if (TwitterScript.Instance.IsSessionValid() == true)
			{
				TweetResultOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
	    }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
        }
    }

    /// <summary>
    /// The tweet is always sent; the reward check afterwards mirrors GivePlayerEnergy but uses the
    /// Twitter count, and a full energy bar closes the mini popup instead.
    /// </summary>
    public void TweetResultOnTwitter()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_twitter_tweet", "request_succeed", 0);

		// The integer Range excludes its upper bound, so the index is 1 to 5 and the text id is
		// one of tweet_battery_1 to tweet_battery_5.
		int tweetIndex = UnityEngine.Random.Range(1,6);
		string customMessage = GetTextById("tweet_battery_"+tweetIndex);
		TwitterScript.Instance.TweetForBattery(customMessage);

        if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == false)
        {
            ShareManager.Instance.TwitterEnergyRefillCount++;
            // The count is raised before the check, so the first tweet is checked with a count of
            // 1.
            if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterEnergyRefillCount) == true)
            {
                m_bIsEnergyBought = true;
                UserData.Instance.SelectedRobot.RobotEnergy.FillEnergyBar(1);
                m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
                m_energyMeter.UpdateRobotEnergy();
                StartCoroutine(m_energyMeter.PlaySingleEnergyVFX());
            }
            else
            {
                GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                    (status) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
            }
        }
		else
		{
			MenuControllerObject.HideMiniPopupScreen();
		}
    }

    /// <summary>
    /// Copies the price, then either grants the free first refill, refuses when energy is full,
    /// buys a full refill when gems suffice, or offers the shop.
    /// </summary>
    void GemsButtonDelegate(IUIObject obj)
    {
        int gemsCount = m_iGemsAmount;

        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_gem_button", "request_send", 0);

        // Free path: the energy is not checked for being full and no gems are taken; the buttons
        // locked by ShowScreen are unlocked and the price label comes back.
        if (!m_bIsEnergyTutorialFinished)
        {
            EnableButton(true);
            m_gemsSpendArrow.SetActive(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
            m_gemsAmount.Text = "‰ " + m_iGemsAmount;

            m_bIsEnergyBought = true;
            UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();
            m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
            m_energyMeter.UpdateRobotEnergy();
            StartCoroutine(m_energyMeter.PlayFullEnergyVFX());

            m_bIsEnergyTutorialFinished = true;
            // Saving the flag makes later presses, even in later sessions, take the paid path.
            CustomPlayerPref.SetInt("GemsGivenToPlayer", Convert.ToInt32(m_bIsEnergyTutorialFinished));
        }
        else
        {
            if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == true)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }

                GenericPopup.ShowPopup(GetTextById("full_energy_heading"), GetTextById("full_energy_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                    (status) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
            }
            else
            {
                // A balance equal to the price is enough; for example 5 gems buys a refill and
                // leaves 0.
                if (UserData.Instance.BalanceCurrency.Gems >= gemsCount)
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ENERGY_REFILL"], Globals.SFXVol, false, "amtag_SFX");
                    }

                    m_bIsEnergyBought = true;
                    UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();
                    // Gems are taken after the energy is filled, and the user data screen is
                    // refreshed below so the new balance shows.
                    UserData.Instance.BalanceCurrency.SubtractGems(gemsCount);
                    CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_gem_button", "request_succeed", 0);
                    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "energy", gemsCount);
                    
					// Records the spend with GameAnalytics as a sink of the GEMS currency with
					// item type "energy".
					GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", gemsCount, "GEMS", "energy");
                    
					MenuControllerObject.UserDataScreenObject.UpdateScreen();
                    m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
                    m_energyMeter.UpdateRobotEnergy();
                    StartCoroutine(m_energyMeter.PlayFullEnergyVFX());
                }
                else
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                    }

                    // The callback ignores status: it records energy as the purchase reason with
                    // the robot name, closes this mini popup and opens the shop on the gems tab.
                    GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm,
                        (status) =>
                        {
                            if (UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                            }

                            CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ENERGY;
                            CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.SelectedRobotName;
                            MenuControllerObject.HideMiniPopupScreen();
                            ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                            MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                        }, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts the click event and shows a rewarded ad for energy only when one is available; with
    /// none available nothing else happens.
    /// </summary>
    void WatchVideoButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_watch_video", "request_send", 0);

        if (CustomHeyzap.RewardedVideoAdAvailable())
        {
            CustomHeyzap.ShowRewardedAd(eAdRewardType.Energy);
        }
    }

    /// <summary>
    /// Static entry that fills energy fully through Instance, or shows the full-energy popup when
    /// it is already full; it uses the static GetTextByTextID because it has no instance context of
    /// its own.
    /// </summary>
    public static void GrantBatteryEnergy()
    {
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == true)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            GenericPopup.ShowPopup(GetTextByTextID("full_energy_heading"), GetTextByTextID("full_energy_msg"), string.Empty, GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
        }
        else
        {
            // Setting the flag means HideScreen later passes a full grant to the current popup;
            // the meter is synced and plays the single-energy effect.
            Instance.m_bIsEnergyBought = true;
            UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();
            Instance.m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
            Instance.m_energyMeter.UpdateRobotEnergy();
            Instance.StartCoroutine(Instance.m_energyMeter.PlaySingleEnergyVFX());
        }
    }

    /// <summary>
    /// Exposes the persisted free-refill flag; it is false until the first gems press on this
    /// popup.
    /// </summary>
    public bool IsEnergySystemTutorialFinished
    {
        get
        {
            return m_bIsEnergyTutorialFinished;
        }
    }
}
