/*
 * Drives the result screen shown after a restricted-mode fight. ShowScreen resets the per-showing
 * state and reads the played node's fight data to pick the win or lose reward. It then spawns both
 * robots into the 3D preview containers, and only after that advances the saved progression, so
 * rewards come from the fight just played. A win or lose coroutine reveals the result step by
 * step, credits gold plus a support-card bonus, then enables the exit buttons and may show an
 * interstitial. A screen touch zeroes the shared m_waitTime, which removes the delay from every
 * remaining step of those coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The screen's entry points are ShowScreen, UpdateScreen and HideScreen, and all child and scene
/// lookups happen once in Awake.
/// </summary>
public class RestrictedFightResultScreen : MenuBaseScreen, IMenuScreen 
{
    ParticleSystem coinSplashVFX;
    GameObject rewardPanel;
    UIButton m_continueButton;
    UIButton m_retryButton;
    UIButton m_continue2Button;
    RobotDataFightResult m_playerData;
    RobotDataFightResult m_opponentData;
    GameObject m_playerCross;
    GameObject m_opponentCross;
    GameObject m_victoryImage;
    GameObject m_defeatImage;

    /// <summary>
    /// Cleared by ShowScreen and set at the end of either reveal coroutine.
    /// </summary>
    bool m_bIsTransitionComplete;

    /// <summary>
    /// Gold for this result. ShowScreen zeroes it, then SetRestrictionFightResult sets
    /// FightWinReward on a win or LoseReward on a loss. The coroutines credit nothing while it is
    /// zero.
    /// </summary>
    int m_iFightWinGoldReward;
    NumberCounting m_fightWinGoldReward;
    /// <summary>
    /// Delay in seconds shared by all reveal coroutines. They overwrite it only while it is
    /// non-zero. Once a touch in Update sets it to 0, every later wait in this class is skipped.
    /// ShowScreen does not restore it; only the WaitTime setter can.
    /// </summary>
    float m_waitTime = 1;
    /// <summary>
    /// Zero-based index of the fight within the selected node, read before progression is advanced.
    /// </summary>
    int m_iCurrentFightNumber;
    int m_iSelectedNode;
    RestrictionModeManager m_restrictionModeManager;
    MapData m_currentFightDetails;
    GameplayData gamePlayData;

    GameObject m_earnGem;
    UIButton m_watchVideoBtn;
    eVideoAdType m_rewardedVideoAdType;
    SpriteText m_researchReward;
    /// <summary>
    /// Set when a rewarded video is started from this screen. UpdateAfterWatchVideo reads it to
    /// reveal the gem reward.
    /// </summary>
    bool m_isWatchVideoClicked;
    Transform m_robotParent;
    Transform m_oppRobotParent;
    Transform m_myRobotCamera;
    Transform m_opponentRobotCamera;
    /// <summary>
    /// Share reward scaled by progression level in SetShareFightAmount.
    /// </summary>
    int m_shareReward;
    
    /// <summary>
    /// Resolves every child and scene reference once, before Start and before any ShowScreen call
    /// uses them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }
    
    protected override void Start()
    {
        base.Start();
        gamePlayData = transform.GetComponent<GameplayData>();
        // Cached in Start rather than Awake. GetNodeData and IncrementRestrictedFightProgression
        // use it, so ShowScreen must not run before Start.
        m_restrictionModeManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
    }

    protected override void Update()
    {
        base.Update();
        // Any touch during the reveal zeroes the delay, so the remaining steps happen immediately.
        if(Input.touchCount > 0)
        {
            m_waitTime = 0;
        }
    }

    /// <summary>
    /// Paths are relative to this screen's transform, except the two preview containers, which are
    /// found by name in the scene. Button delegates are wired once here.
    /// </summary>
    public void GetAllHandler()
    {
        rewardPanel = transform.Find("fightresult/panel_2").gameObject;
        m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
        m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
        m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
        m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
        m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();
        Transform rewardPlayer = transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(rewardPlayer);
        Transform rewardOpponent = transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(rewardOpponent);
        m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;

        m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        m_fightWinGoldReward.Prefix = "∞ "; 
        coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
        m_researchReward = transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();

        m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;

        // GameObject.Find only returns active objects, so 3DRobotInfo and 3DRobotCam must be
        // active when Awake runs.
        Transform robotContainer = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = robotContainer.Find("robot").transform;
        m_oppRobotParent = robotContainer.Find("opponent_robot").transform;
        Transform cameraContainer = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = cameraContainer.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = cameraContainer.Find("OpponentCamera").transform;

        // Both continue buttons share one handler. The first is shown after a win, the second
        // after a loss.
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
        m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
        m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
        m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
   }
    
    /// <summary>
    /// Per-showing state is reset before ShowFightInfo, so the reward, flags and counter start from
    /// zero each time. The order matters: ShowFightInfo reads the current fight's data and starts
    /// the reveal coroutine, and only afterwards does IncrementRestrictedFightProgression advance
    /// the saved fight number.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        // Ads are requested up front. ShowInterstatialAd later shows one only if it reports
        // available.
        CustomHeyzap.FetchInterstitialAd();
        CustomHeyzap.FetchVideoAd();

        if(Globals.CheatEnabled)
        {
            SaveGameData();
        }
 
        gameObject.SetActive(true);
        Globals.FightCountInSession++;

        m_iFightWinGoldReward = 0;
        m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
        m_bIsTransitionComplete = false;
        m_isWatchVideoClicked = false;

        ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();
        IncrementRestrictedFightProgression();

        // The earn-gem panel appears only when a rewarded video is available at show time. Its
        // reward text is cleared so a value from a previous showing is not kept.
        if(!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
        }
        
        else
        {
            m_earnGem.SetActive(true);
            m_watchVideoBtn.gameObject.SetActive(true);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }

		// Every exit path (HideScreen, continue, retry) hides this banner again.
		if (!Globals.IsNonIncentiveAdsDisabled)
		{
			CustomHeyzap.ShowBannerAd(string.Empty);
	    }
	}

    /// <summary>
    /// Always returns true. Removing the preview robots lets the next ShowScreen start with empty
    /// containers.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        DeleteMyRobot();
        DeleteOpponentRobot();

        CustomHeyzap.HideBannerAd();
        
        return true;
    }
    
    /// <summary>
    /// Only refreshes the earn-gem panel after a rewarded video was started.
    /// </summary>
    public void UpdateScreen ()
    {
        UpdateAfterWatchVideo();
    }

    public string BackScreenName()
    {
        return "MapScreen";
    }
    
    /// <summary>
    /// GetNodeData must run first because the share and reward steps read the fields it sets. All
    /// result buttons are hidden here and re-enabled by the coroutine when its steps finish. Only
    /// WIN and LOSE start a coroutine; for any other result the buttons stay hidden.
    /// </summary>
    void ShowFightInfo()
    {
        GetNodeData();
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetRestrictionFightResult();

        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);
        m_continueButton.gameObject.SetActive(false);
        m_continue2Button.gameObject.SetActive(false);
        m_retryButton.gameObject.SetActive(false);
        
        if(Globals.FightResult == eFightResult.WIN)
        {
            StartCoroutine("ShowWinItems");
            // Streaks persist across sessions in PlayerPrefs. A win increments winstreak and
            // resets losestreak. Example: a stored 1 becomes 2, which reaches the threshold, so
            // "2" is sent as the WinStreak tag.
            PlayerPrefs.SetInt("winstreak", PlayerPrefs.GetInt("winstreak", 0) + 1);
            PlayerPrefs.SetInt("losestreak", 0);

            if(PlayerPrefs.GetInt("winstreak", 0) >= 2)
            {
                OneSignal.SendTag("WinStreak", PlayerPrefs.GetInt("winstreak", 0).ToString());
            }
        }

        else if (Globals.FightResult == eFightResult.LOSE)
        {
            StartCoroutine("ShowLooseItems");
            
            // Mirrors the win case: losestreak grows, winstreak resets, and from the second loss
            // in a row the count is sent as a tag.
            PlayerPrefs.SetInt("losestreak", PlayerPrefs.GetInt("losestreak", 0) + 1);
            PlayerPrefs.SetInt("winstreak", 0);

            if(PlayerPrefs.GetInt("losestreak", 0) >= 2)
            {
                OneSignal.SendTag("LoseStreak", PlayerPrefs.GetInt("losestreak", 0).ToString());
            }
        }
    }
    
    /// <summary>
    /// Loss reveal: crosses out the player's card, then credits any lose reward plus the
    /// support-card bonus, and finally shows the continue and retry buttons. With a reward and no
    /// touch the waits are 1.5 + 1 + 0.5 + 1 = 4 seconds. After a touch they are all 0.
    /// </summary>
    IEnumerator ShowLooseItems()
    {
        if(m_waitTime != 0)
        {
            m_waitTime = 1.5f;
        }
        yield return new WaitForSeconds(m_waitTime);
        m_playerCross.SetActive(true);
        
        if(m_waitTime != 0)
        {
            m_waitTime = 1f;
        }
        yield return new WaitForSeconds(m_waitTime);
        
        if(m_iFightWinGoldReward > 0)
        {
            if(m_waitTime != 0)
            {
                m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(m_waitTime);
            // The base gold is credited when the counter target is set. The bonus is credited
            // separately after the next wait.
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;            
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "restricted_fight_reward", m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Restricted Fight Reward");
            // Refreshes the currency display so the new balance shows at once.
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            
            if(m_waitTime != 0)
            {
                m_waitTime = 1f;
            }
            yield return new WaitForSeconds(m_waitTime);
            
            // Sets the counter's current value to the target, so it displays the final amount.
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
            // The bonus is the floored product of the reward and the coin bonus returned for all
            // support cards. Example: 150 gold with a 0.1 bonus gives floor(15.0) = 15, credited
            // on top of the 150.
            int bonusReward = Mathf.FloorToInt((float)m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            // A zero bonus needs its own format because # digits print nothing for 0. Otherwise
            // 1500 is shown as " +1,500". The text is wrapped in the research colour prefix and
            // the ~ suffix.
            m_researchReward.Text = (bonusReward == 0) ? Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~" : Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
        }
        
        m_continue2Button.gameObject.SetActive(true);
        ShowInterstatialAd();
        m_retryButton.gameObject.SetActive(true);
        m_bIsTransitionComplete = true;
    }
    
    /// <summary>
    /// Win reveal with the same timing and crediting as ShowLooseItems. It crosses out the
    /// opponent's card instead, plays the coin splash, and enables only the first continue button.
    /// </summary>
    IEnumerator ShowWinItems()
    {
        if(m_waitTime != 0)
        {
            m_waitTime = 1.5f;
        }
        yield return new WaitForSeconds(m_waitTime);
        m_opponentCross.SetActive(true);
        
        if(m_waitTime != 0)
        {
            m_waitTime = 1f;
        }
        yield return new WaitForSeconds(m_waitTime);
        
        if(m_iFightWinGoldReward > 0)
        {
            if(m_waitTime != 0)
            {
                m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
            // Runs alongside this coroutine. Its own one-second wait overlaps the wait below, so
            // the splash plays at about the moment the counter is set to its final value.
            StartCoroutine("ShowCoinSplashVFX");
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "restricted_fight_reward", m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Restricted Fight Reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            
            if(m_waitTime != 0)
            {
                m_waitTime = 1f;
            }
            yield return new WaitForSeconds(m_waitTime);
            
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
            int bonusReward = Mathf.FloorToInt((float)m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            m_researchReward.Text = (bonusReward == 0) ? Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~" : Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
        }
        
        m_continueButton.gameObject.SetActive(true);
        ShowInterstatialAd();
        m_bIsTransitionComplete = true;
    }
    
    /// <summary>
    /// Waits m_waitTime (no time after a touch), then plays the coin particles.
    /// </summary>
    IEnumerator ShowCoinSplashVFX()
    {
        if(m_waitTime != 0)
        {
            m_waitTime = 1;
        }
        yield return new WaitForSeconds(m_waitTime);
        coinSplashVFX.Play();
    }
    
    /// <summary>
    /// Builds a snapshot of level, currencies, progression, robot stats, research buffs, support
    /// cards and the fight result, and hands it to the GameplayData component. Called only when
    /// cheats are enabled.
    /// </summary>
    void SaveGameData()
    {
        string l_sSupportCardList = "None.";
        // Research buffs are formatted as health / light attack / heavy attack counts.
        string l_sResearchBonus =  BuffManager.Instance.NumberHealthBuff + " / " + BuffManager.Instance.NumberLightAttackBuff + " / " + BuffManager.Instance.NumberHeavyAttackBuff;
        string LastFightName = "Restriction Fight - " + m_iSelectedNode;
        
        for(int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
        {
            l_sSupportCardList += SupportCardManager.Instance.OwnedCards[i] + " / ";
        }
        
        // Drops the last character. With no owned cards "None." becomes "None"; otherwise the
        // trailing space of the final " / " is removed.
        l_sSupportCardList = l_sSupportCardList.Remove(l_sSupportCardList.Length - 1);
        
        // m_iCurrentFightNumber is a list index, so +1 records the fight as one-based.
        SaveDataFormat l_newSaveData = new SaveDataFormat(
            XPManager.Instance.CurrentLevel,
            PlayerCurrency.Instance.Gold,
            PlayerCurrency.Instance.Gems,
            PlayerProgression.Instance.CurrentProgressionLevel,
            UserData.Instance.SelectedRobotName,
            UserData.Instance.SelectedRobot.Stats.Health.CurrentValue,
            UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue,
            UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue,
            l_sResearchBonus,
            LastFightName,
            m_iCurrentFightNumber + 1,
            Globals.FightResult.ToString(),
            0,
            l_sSupportCardList);
        
        gamePlayData.SaveData(l_newSaveData);
    }

    /// <summary>
    /// Reads the selected node and its saved fight number, then takes that fight's data from the
    /// node's list. It must run before IncrementRestrictedFightProgression advances the saved
    /// number, or the rewards would come from the next fight.
    /// </summary>
    void GetNodeData()
    {
        m_iSelectedNode = Globals.SelectedRestrictionFight;        
        m_iCurrentFightNumber = m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode);        
        m_currentFightDetails = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber];
    }

    /// <summary>
    /// Scales the base share reward by one step per 15 progression levels, using integer division
    /// and clamping to 1..4. Example: level 20 gives 20 / 15 + 1 = 2, so a base of 5 becomes 10.
    /// Level 45 or higher always gives 4.
    /// </summary>
    void SetShareFightAmount()
    {
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.RESTRICTED_FIGHT_RESULT_SHARE);
        m_shareReward = m_shareReward * Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel / 15 + 1), 1, 4);
    }
    /// <summary>
    /// Card images come from the selected robot name and the first robot in the opponent squad.
    /// </summary>
    void SetPlayerAndOpponentImage()
    {        
        m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
        m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }
    
    /// <summary>
    /// Shows the banner for the result, plays its animation and picks the gold: FightWinReward on
    /// WIN, LoseReward on LOSE. For any other result m_iFightWinGoldReward keeps the zero set by
    /// ShowScreen.
    /// </summary>
    void SetRestrictionFightResult()
    {
        int l_iFightWinReward = m_currentFightDetails.FightWinReward;
        
        switch(Globals.FightResult)
        {
            case eFightResult.WIN:
            
                // Skips the sound lookup when no UI sounds are loaded.
                if(UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                
                m_victoryImage.SetActive(true);
                m_defeatImage.SetActive(false);
                m_victoryImage.GetComponent<Animation>().Play();
                m_iFightWinGoldReward = l_iFightWinReward;
                
                break;
            
            case eFightResult.LOSE:
                
                if(UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                
                m_victoryImage.SetActive(false);
                m_defeatImage.SetActive(true);
                m_defeatImage.GetComponent<Animation>().Play();
                // On a loss the earn-gem panel is moved to its parent's origin.
                m_earnGem.transform.localPosition = Vector3.zero;
                m_iFightWinGoldReward = m_currentFightDetails.LoseReward;
                
                break;
        }        
    }
    
    /// <summary>
    /// Only a win advances progression. The manager saves the next fight number, restriction nodes
    /// are re-evaluated and the win counters grow. When the new fight index is a multiple of 5, the
    /// matching event block's reward type and value are stored for EventRewardScreen.
    /// </summary>
    void IncrementRestrictedFightProgression()
    {
        if(Globals.FightResult == eFightResult.WIN)
        {            
            m_restrictionModeManager.SaveCurrentFightNumber(m_iSelectedNode);
            MenuControllerObject.MapScreenObject.EventHandler.ActivateRestrictionNodes();  
            AchievementManager.Instance.WinFightCount++;
            ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin++;
            
            int l_NextIndex = m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode);            
            // Example: a new index of 10 passes 10 % 5 == 0 and uses block key 10 / 5 = 2. An
            // index of 7 stores nothing.
            if(l_NextIndex % 5 == 0)
            {
                int l_sIndex = l_NextIndex / 5;
                CustomPlayerPref.SetString("EventRewardType", EventRewardScreen.eventBlocksDict [l_sIndex].s_rewardType);
				CustomPlayerPref.SetString("EventRewardValue", EventRewardScreen.eventBlocksDict [l_sIndex].s_rewardValue);                              
            }            
        }
    }
    
    /// <summary>
    /// Returns to the map first, then opens the event reward popup over it. After a win that earns
    /// the daily bonus, the daily bonus popup comes first. isComingFromResultScreen is set before
    /// each ShowPopupScreen call.
    /// </summary>
    void ContinueButtonDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        MenuControllerObject.ShowMenuScreen("MapScreen");
        
        if(Globals.FightResult == eFightResult.WIN)
        {
            bool isWinBonus = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
            
            if(isWinBonus)
            {
                MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
                // EventRewardScreen only opens once the daily bonus popup reports back through
                // this callback.
                MenuControllerObject.DailyBonusCollectPopUp.ShowPopup((status) =>
                    {
                        if(UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }	                  
                        
                        EventRewardScreen.isComingFromResultScreen = true;
                        MenuControllerObject.ShowPopupScreen("EventRewardScreen");
                    });
            }
            
            else
            {
                EventRewardScreen.isComingFromResultScreen = true;
                MenuControllerObject.ShowPopupScreen("EventRewardScreen");
            }
        }
        
        else
        {
            EventRewardScreen.isComingFromResultScreen = true;
            MenuControllerObject.ShowPopupScreen("EventRewardScreen");
        }
        CustomHeyzap.HideBannerAd();
    }
    
     /// <summary>
     /// Public entry that runs the continue flow as if the first continue button had been tapped.
     /// </summary>
     public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }
    
    /// <summary>
    /// Retry reopens the map and shows the restriction fight popup over it.
    /// </summary>
    void RetryButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("RestrictionFightPopUp");
        CustomHeyzap.HideBannerAd();
    }
    
    private void WatchVideoDelegate(IUIObject obj)
    {
        // The flag is set only when a rewarded video is actually shown.
        
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
        // Both events are posted on every tap, before any check, so they are logged even when no
        // video follows.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
        
        // Shows a popup when offline or out of free views. If no rewarded ad is available, nothing
        // happens.
        if(Utility.NetworkAvailability)
        {
            if(CustomHeyzap.RewardedVideoAdAvailable())
            {
                if(CustomHeyzap.CanWatchFreeVideoAd())
                {
                    // The flag is set before the ad is requested so a later UpdateScreen can
                    // reveal the gem reward.
                    m_isWatchVideoClicked = true;
                    CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
                }
                
                else
                {
                    GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"), GetTextById("no_free_gems_video_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                        {
                            if(UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                            }
                        }, false);
                }
            }
        }
        
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                {
                    if(UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
        }
    }

    /// <summary>
    /// After a rewarded video was started, hides the watch button and writes the gem amount
    /// followed by a glyph into the reward label.
    /// </summary>
    private void UpdateAfterWatchVideo()
    {
        if(m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
        }
    }
    
    /// <summary>
    /// Destroys only the first child. Unity defers Destroy to the end of the frame, so the old
    /// robot still exists while LoadMyRobot spawns the new one.
    /// </summary>
    void DeleteMyRobot()
    {
        if(m_robotParent.childCount > 0)
        {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }
    
    /// <summary>
    /// Same as DeleteMyRobot, for the opponent container.
    /// </summary>
    void DeleteOpponentRobot()
    {
        if(m_oppRobotParent.childCount > 0)
        {
            Destroy(m_oppRobotParent.GetChild(0).gameObject);
        }
    }
    
    /// <summary>
    /// Spawns the player's first squad robot into the preview container, then poses and lights it.
    /// The prefab path repeats the robot name: a robot named R loads robots/R/R, or robots/R/R_lo
    /// on low-detail devices.
    /// </summary>
    void LoadMyRobot()
    {
        DeleteMyRobot();
        
        string l_sPrefabPath = "robots/" + Globals.PlayerSquad[0].Name+"/"+Globals.PlayerSquad[0].Name;
        
        if(Globals.IsLDDevice)
        {
            l_sPrefabPath = l_sPrefabPath + "_lo";
        }
        
        Transform robot = (Transform)CustomResources.Load(l_sPrefabPath, typeof(Transform), TorriMexAB.mainBundle);
        Transform l_selectedRobot = Instantiate(robot) as Transform;
        // Puts the robot and every descendant on the MyRobotInfo layer through the recursive
        // helper.
        ChangeLayersRecursively(l_selectedRobot, "MyRobotInfo");
        l_selectedRobot.name = Globals.PlayerSquad[0].Name;
        l_selectedRobot.parent = m_robotParent;
        l_selectedRobot.localPosition = Vector3.zero;
        l_selectedRobot.localRotation = Quaternion.Euler(0f, 135.0f, 0f);
        Transform l_cameraNode = Utility.FindTransform(l_selectedRobot, "camera_node");
        // Scale comes from the selected robot's data, not from the squad entry used for the prefab
        // name.
        l_selectedRobot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
        // The camera is placed at the prefab's camera_node, offset 0.1 on x and 2.5 units back on
        // z.
        m_myRobotCamera.position = l_cameraNode.position;
        m_myRobotCamera.position += new Vector3 (0.1f, 0f, -2.5f);
        
        string l_animClip = "stylepose";
        
        Animation l_anim = l_selectedRobot.GetComponent<Animation>();
        
        // Prefabs without an Animation component get one so the pose clip can be added.
        if(l_anim == null)
        {
            l_anim = l_selectedRobot.gameObject.AddComponent<Animation>();
        }
        
        // The clip path uses the state manager data name, not the robot name:
        // robots/S/animation/S@stylepose.
        string l_sAnimPath = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" + Globals.PlayerSquad[0].StateManagerDataName + "@" + l_animClip;
        
        l_anim.AddClip((AnimationClip)CustomResources.Load(l_sAnimPath, typeof(AnimationClip), TorriMexAB.mainBundle), l_animClip);
        l_anim.Play(l_animClip);
        
        MeshRenderer[] l_meshRendererList = l_selectedRobot.GetComponentsInChildren<MeshRenderer>();
        
        for(int i = 0; i < l_meshRendererList.Length; i++)
        {
            l_meshRendererList[i].useLightProbes = true;
        }
        
        // Only the player's robot goes through DisableObjectWithName with "boss";
        // LoadOpponentRobot skips this step.
        Utility.DisableObjectWithName(l_selectedRobot, "boss");
    }
    
    /// <summary>
    /// Mirrors LoadMyRobot for the first opponent in the squad. Differences: the OpponentInfo
    /// layer, a 40 degree turn instead of 135, the opponent's own scale multiplier, and a camera
    /// offset of +2.5 on z instead of -2.5.
    /// </summary>
    void LoadOpponentRobot()
    {
        DeleteOpponentRobot();
        
        string l_sOpponentRobotName = Globals.OpponentSquad[0].Name;
        string l_sPrefabPath = "robots/" + l_sOpponentRobotName+"/"+l_sOpponentRobotName;
        
        if(Globals.IsLDDevice)
        {
            l_sPrefabPath = l_sPrefabPath + "_lo";
        }
        
        Transform robot = (Transform)CustomResources.Load(l_sPrefabPath, typeof(Transform), TorriMexAB.mainBundle);
        Transform l_selectedRobot = Instantiate(robot) as Transform;
        ChangeLayersRecursively(l_selectedRobot, "OpponentInfo");
        l_selectedRobot.name = l_sOpponentRobotName;
        l_selectedRobot.parent = m_oppRobotParent;
        l_selectedRobot.localPosition = Vector3.zero;
        l_selectedRobot.localRotation = Quaternion.Euler(0f, 40.0f, 0f);
        Transform l_cameraNode = Utility.FindTransform(l_selectedRobot, "camera_node");
        l_selectedRobot.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
        m_opponentRobotCamera.position = l_cameraNode.position;
        m_opponentRobotCamera.position += new Vector3 (0.1f, 0f, 2.5f);
        
        string l_animClip = "stylepose";
        
        Animation l_anim = l_selectedRobot.GetComponent<Animation>();
        
        if(l_anim == null)
        {
            l_anim = l_selectedRobot.gameObject.AddComponent<Animation>();
        }
        
        string l_sAnimPath = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + l_animClip;
        
        l_anim.AddClip((AnimationClip)CustomResources.Load(l_sAnimPath, typeof(AnimationClip), TorriMexAB.mainBundle), l_animClip);
        l_anim.Play(l_animClip);
        
        MeshRenderer[] l_meshRendererList = l_selectedRobot.GetComponentsInChildren<MeshRenderer>();
        
        for(int i = 0; i < l_meshRendererList.Length; i++)
        {
            l_meshRendererList[i].useLightProbes = true;
        }
    }
    
    /// <summary>
    /// Depth-first recursion sets the layer on the given transform and every descendant.
    /// </summary>
    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
    
    /// <summary>
    /// Uses the parity of a global fight counter to choose between two remote switches, then
    /// follows a cycle stored in PlayerPrefs. While DisplayedStaticInterstitialAds is below 2, an
    /// available interstitial is shown and counted. At 2 a video ad is preferred, falling back to
    /// an interstitial, and the count resets to 0 whether or not any ad was shown.
    /// </summary>
    private void ShowInterstatialAd()
    {
        if(!Globals.IsNonIncentiveAdsDisabled)
        {
            Globals.CurrentFightCount++;
            
            // Example: the counter going from 1 to 2 is even, so the IsAutoAdEnabledOnEvanNode
            // switch applies. The next result makes it 3, and the odd switch applies.
            if(Globals.CurrentFightCount % 2 == 0)
            {
                if(OnlineFeatures.IsAutoAdEnabledOnEvanNode)
                {
                    if(PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
                    {
                        if(CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                            // Only interstitials actually shown are counted, so an unavailable ad
                            // does not advance the cycle. Example: counts 0 and 1 show
                            // interstitials; at 2 a video plays and the count returns to 0.
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
                        }
                    }
                    
                    else
                    {
                        if(CustomHeyzap.VideoAdAvailable())
                        {
                            CustomHeyzap.ShowVideoAd();
                        }
                        
                        else if(CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                        }
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
                    }
                }
            }
            
            else
            {
                // Same cycle as the even branch, gated by the odd switch.
                if(OnlineFeatures.IsAutoAdEnabledOnOddNode)
                {
                    if(PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
                    {
                        if(CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
                        }
                    }
                    
                    else
                    {
                        if(CustomHeyzap.VideoAdAvailable())
                        {
                            CustomHeyzap.ShowVideoAd();
                        }
                        
                        else if(CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                        }
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads or restores the reveal delay. Setting 0 skips all remaining waits. Any non-zero value
    /// re-enables the default delays, because the coroutines replace a non-zero value with their
    /// own.
    /// </summary>
    public float WaitTime
    {
        get
        {
            return m_waitTime;
        }
        set
        {
            m_waitTime = value;
        }
    }
}
