/*
 * Drives the result screen shown after an event fight. ShowScreen resets the per-fight state,
 * fills in both robot cards and the victory or defeat art, spawns both 3D robots under their scene
 * parents and, on a win, advances event progress. ShowFightInfo then starts one of two coroutines.
 * Each coroutine crosses out the loser's card, pays the gold reward plus a card-based bonus, and
 * only at the end shows the continue or retry buttons and possibly an interstitial ad. A touch
 * during that sequence sets m_waitTime to zero, so the remaining waits take no time. UpdateScreen
 * refreshes the rewarded-video gem offer, and HideScreen destroys the spawned robots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventFightResultScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Particle effect under the gold reward. It plays only on a win, half a second after the gold
    /// target is set.
    /// </summary>
    private ParticleSystem coinSplashVFX;

    private GameObject      rewardPanel;
    private UIButton        m_continueButton;
    private UIButton        m_retryButton;
    private UIButton        m_continue2Button;

    /// <summary>
    /// Card helpers for the two fighters, built once in GetAllHandler; this class only hands them a
    /// robot name.
    /// </summary>
    private RobotDataFightResult  m_playerData;
    private RobotDataFightResult  m_opponentData;

    private GameObject      m_playerCross;
    private GameObject      m_opponentCross;

    private GameObject      m_victoryImage;
    private GameObject      m_defeatImage;

    /// <summary>
    /// False from ShowScreen until a result coroutine has shown its final buttons.
    /// </summary>
    private bool            m_bIsTransitionComplete;
    /// <summary>
    /// Gold for this fight, taken from the current event level's win or lose reward in
    /// SetEventFightResult. A value of zero skips the payout block in both coroutines.
    /// </summary>
    private int             m_iFightWinGoldReward;
    private NumberCounting  m_fightWinGoldReward;
    private SpriteText      m_researchReward;
    private GameplayData    gamePlayData;
    private GameObject      m_earnGem;
    private UIButton        m_watchVideoBtn;
    private eVideoAdType    m_rewardedVideoAdType;
    /// <summary>
    /// Set by the watch-video button and read by UpdateAfterWatchVideo; ShowScreen clears it for
    /// each new result.
    /// </summary>
    private bool            m_isWatchVideoClicked;
    private Transform       m_robotParent;
    private Transform       m_oppRobotParent;
    private Transform       m_myRobotCamera;
    private Transform       m_opponentRobotCamera;
    /// <summary>
    /// Event share reward after the progression factor from SetShareFightAmount is applied.
    /// </summary>
    private int             m_shareReward;
    /// <summary>
    /// Delay in seconds used by every coroutine wait. Once a touch sets it to zero, the coroutines
    /// keep it at zero, because they only assign a new delay when the current one is non-zero.
    /// Apart from the WaitTime setter, nothing here raises it again.
    /// </summary>
    private float m_waitTime = 1f;

    public EventFightResultScreen()
    { }

    /// <summary>
    /// Handlers are wired in Awake, so the buttons and scene references exist before ShowScreen can
    /// be called.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();
        // GameplayData must sit on the same GameObject; only SaveGameData uses it.
        gamePlayData = GetComponent<GameplayData>();
    }

    protected override void Update()
    {
        base.Update();
        // Any touch on any frame while the screen is active skips the remaining result delays.
        if (Input.touchCount > 0)
        {
            m_waitTime = 0.0f;
        }
    }

    /// <summary>
    /// Resolves all UI and scene references by fixed hierarchy paths. When a path does not exist,
    /// Find returns null and the following .gameObject or GetComponent call throws, so renaming
    /// anything under fightresult breaks the screen at Awake.
    /// </summary>
    public void GetAllHandler()
    {
        rewardPanel = transform.Find("fightresult/panel_2").gameObject;
        m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
        m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
        m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
        // The win and lose layouts each have their own continue button, and both route to the same
        // delegate.
        m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
        m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();

        Transform playerCard = transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(playerCard);

        Transform opponentCard = transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(opponentCard);

        m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;

        m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        m_fightWinGoldReward.Prefix = "∞ ";
        m_researchReward = transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();

        coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();

        m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject; 

        // GameObject.Find only finds active objects, so 3DRobotInfo and 3DRobotCam must be active
        // in the scene when Awake runs.
        Transform robotInfo = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = robotInfo.Find("robot").transform;
        m_oppRobotParent = robotInfo.Find("opponent_robot").transform;

        Transform robotCam = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = robotCam.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = robotCam.Find("OpponentCamera").transform;

        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
        m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
        m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
        m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    { 
        // Ads are requested when the screen opens, before ShowInterstatialAd checks their
        // availability at the end of the result sequence.
        CustomHeyzap.FetchInterstitialAd();
        CustomHeyzap.FetchVideoAd();

        if (Globals.CheatEnabled)
        {
            SaveGameData();
        }

        this.gameObject.SetActive(true);
        // Session counter bumped once per shown result, before any result logic runs.
        Globals.FightCountInSession++;
        // The gold counter restarts at zero for each fight; the coroutine later sets the real
        // target and value.
        m_iFightWinGoldReward = 0;
        m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
        m_bIsTransitionComplete = false;
        // Order matters here. ShowFightInfo reads the reward and starts the coroutine before
        // IncrementEventProgression raises CurrentEventFightLevel, so the reward comes from the
        // level just fought. Each coroutine yields on its first statement, so it resumes only
        // after this method has finished.
        ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();
        IncrementEventProgression();

        // When no rewarded video is ready, the gem offer is hidden. Otherwise, it is shown and its
        // reward text is cleared until a video has been watched.
        m_isWatchVideoClicked = false;
        // The watch button is re-enabled because UpdateAfterWatchVideo hides it after a previous
        // click.
        m_watchVideoBtn.gameObject.SetActive(true);
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
        }
        else
        {
            m_earnGem.SetActive(true);
            Transform reward = m_earnGem.transform.Find("reward");
            reward.GetComponent<SpriteText>().Text = string.Empty;
        }
        // The banner is shown here and hidden again by the continue and retry handlers.
        if (!Globals.IsNonIncentiveAdsDisabled) CustomHeyzap.ShowBannerAd(string.Empty);
    }

    public bool HideScreen(bool immidiate = false)
    {
        this.gameObject.SetActive(false);
        // Spawned robots are destroyed so they do not stay under the shared 3DRobotInfo parents
        // after the screen closes.
        DeleteMyRobot();
        DeleteOpponentRobot();
        return true;
    }

    public void UpdateScreen()
    {
        // This only switches the gem offer to its claimed state, and only after a watch-video
        // click.
        UpdateAfterWatchVideo();
    }

    public string BackScreenName()
    {
        return "MapScreen";
    }

    /// <summary>
    /// Everything the coroutines later reveal is hidden first, so a screen reused from an earlier
    /// fight starts without crosses or buttons. Only WIN and LOSE start a coroutine; any other
    /// result leaves all three buttons hidden.
    /// </summary>
    private void ShowFightInfo()
    {
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetEventFightResult();
        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);
        m_continueButton.gameObject.SetActive(false);
        m_continue2Button.gameObject.SetActive(false);
        m_retryButton.gameObject.SetActive(false);

        if (Globals.FightResult == eFightResult.WIN)
        {
            StartCoroutine("ShowWinItems");
            // Win and loss streaks are stored in PlayerPrefs, and each one resets the other: a win
            // after three losses gives winstreak 1 and losestreak 0. The tag is sent only from the
            // second result in a row onward.
            PlayerPrefs.SetInt("winstreak", PlayerPrefs.GetInt("winstreak", 0) + 1);
            PlayerPrefs.SetInt("losestreak", 0);

            if (PlayerPrefs.GetInt("winstreak", 0) >= 2) // Only when user is at least at 2 victories
            {
                OneSignal.SendTag("WinStreak", PlayerPrefs.GetInt("winstreak", 0).ToString());
            }
        }
        else if (Globals.FightResult == eFightResult.LOSE)
        {
            StartCoroutine("ShowLooseItems");
            PlayerPrefs.SetInt("losestreak", PlayerPrefs.GetInt("losestreak", 0) + 1);
            PlayerPrefs.SetInt("winstreak", 0);

            if (PlayerPrefs.GetInt("losestreak", 0) >= 2) // Only when user is at least at 2 defeats
            {
                OneSignal.SendTag("LoseStreak", PlayerPrefs.GetInt("losestreak", 0).ToString());
            }
        }
    }

    /// <summary>
    /// Loss sequence. After 1.5 s the player's card gets its cross, then after 1 s any lose reward
    /// is paid in two steps, and the continue and retry buttons appear last. With no touch, the
    /// whole sequence takes 4 s when gold is paid and 2.5 s otherwise.
    /// </summary>
    private IEnumerator ShowLooseItems()
    {
        if (m_waitTime != 0.0f)
            m_waitTime = 1.5f;
        yield return new WaitForSeconds(m_waitTime);
        m_playerCross.SetActive(true);

        if (m_waitTime != 0.0f)
            m_waitTime = 1f;
        yield return new WaitForSeconds(m_waitTime);

        if (m_iFightWinGoldReward > 0)
        {
            if (m_waitTime != 0.0f)
                m_waitTime = 0.5f;
            yield return new WaitForSeconds(m_waitTime);

            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
            // Base gold is credited as soon as the counter target is set; analytics are then
            // posted and the currency display is refreshed.
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "event_fight_reward", m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "event_fight_reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if (m_waitTime != 0.0f)
                m_waitTime = 1f;
            yield return new WaitForSeconds(m_waitTime);

            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
            // The bonus is the base gold times the coin bonus from SupportCardManager, floored:
            // 200 gold with a 0.15 bonus gives 30 more. It is credited separately from the base
            // and shown only in the research text.
            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);

            // The zero case needs its own format because a pattern of only # digits prints nothing
            // for 0. With the other pattern, 1234 shows as " +1,234".
            if (bonusReward == 0)
                m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
            else
                m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
        }

        m_continue2Button.gameObject.SetActive(true);
        // The ad check runs between showing continue and retry, after all gold has been credited.
        ShowInterstatialAd();
        m_retryButton.gameObject.SetActive(true);
        m_bIsTransitionComplete = true;
    }

    /// <summary>
    /// Mirrors ShowLooseItems, but crosses out the opponent's card, plays the coin splash and shows
    /// only m_continueButton, the button that ContinueButton targets.
    /// </summary>
    private IEnumerator ShowWinItems()
    {
        if (m_waitTime != 0.0f)
            m_waitTime = 1.5f;
        yield return new WaitForSeconds(m_waitTime);
        m_opponentCross.SetActive(true);

        if (m_waitTime != 0.0f)
            m_waitTime = 1f;
        yield return new WaitForSeconds(m_waitTime);

        if (m_iFightWinGoldReward > 0)
        {
            if (m_waitTime != 0.0f)
                m_waitTime = 0.5f;
            yield return new WaitForSeconds(m_waitTime);

            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
            // Runs alongside this coroutine, so the splash fires half a second after the target is
            // set while the main sequence waits its one second.
            StartCoroutine("ShowCoinSplashVFX");

            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "event_fight_reward", m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "event_fight_reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if (m_waitTime != 0.0f)
                m_waitTime = 1f;
            yield return new WaitForSeconds(m_waitTime);

            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);

            if (bonusReward == 0)
                m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
            else
                m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
        }

        m_continueButton.gameObject.SetActive(true);
        ShowInterstatialAd();
        m_bIsTransitionComplete = true;
    }

    private IEnumerator ShowCoinSplashVFX()
    {
        if (m_waitTime != 0.0f)
            m_waitTime = 0.5f;
        yield return new WaitForSeconds(m_waitTime);
        coinSplashVFX.Play();
    }

    /// <summary>
    /// Builds a snapshot of level, currencies, progression, selected robot stats, buff counts and
    /// owned cards, and passes it to GameplayData. ShowScreen calls it only when
    /// Globals.CheatEnabled is set. The buff text joins the health, light and heavy counts with " /
    /// ", for example "2 / 0 / 1".
    /// </summary>
    private void SaveGameData()
    {
        string cardString = "None.";
        string boost_type = BuffManager.Instance.NumberHealthBuff + " / " +
            BuffManager.Instance.NumberLightAttackBuff + " / " +
            BuffManager.Instance.NumberHeavyAttackBuff;

        for (int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; ++i)
        {
            cardString = cardString + SupportCardManager.Instance.OwnedCards[i] + " / ";
        }
        cardString = cardString.Remove(cardString.Length - 1);

        SaveDataFormat save = new SaveDataFormat(XPManager.Instance.CurrentLevel,
                                                 PlayerCurrency.Instance.Gold, 
                                                 PlayerCurrency.Instance.Gems,
                                                 PlayerProgression.Instance.CurrentProgressionLevel,
                                                 UserData.Instance.SelectedRobotName, 
                                                 UserData.Instance.SelectedRobot.Stats.Health.CurrentValue,
                                                 UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue,
                                                 UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue,
									             boost_type,
                                                 "Event Fight " + EventManager.Instance.CurrentEventFileName,
                                                 EventManager.Instance.CurrentEventFightLevel,
                                                 Globals.FightResult.ToString(),
                                                 0,
                                                 cardString);

        gamePlayData.SaveData(save);
    }

    /// <summary>
    /// Scales the event share reward by progression. The factor is level / 15 + 1, clamped to 1..4:
    /// level 0 gives 1, level 20 gives 2, and level 45 or more gives 4. Because of integer
    /// division, levels 15 to 29 all share factor 2.
    /// </summary>
    private void SetShareFightAmount()
    {
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EVENT_FIGHT_RESULT_SHARE);

        int fightBonus = Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel / 15) + 1, 1, 4);
        m_shareReward = m_shareReward * fightBonus;
    }

    private void SetPlayerAndOpponentImage()
    {
        m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
        // Only the first robot of the opponent squad is shown.
        m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }

    /// <summary>
    /// Reads CurrentEventFightLevel as a 1-based index into CurrentEventDataList, so level 1 uses
    /// entry 0, and a level of 0 or one past the end throws. It must run before
    /// IncrementEventProgression changes the level. Results other than WIN and LOSE leave the
    /// reward at zero.
    /// </summary>
    private void SetEventFightResult()
    {
        int winReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightWinReward;

        switch (Globals.FightResult)
        {
            case eFightResult.LOSE:
                // The feedback sound is skipped while the SFX dictionary is still empty.
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(false);
                m_defeatImage.SetActive(true);
                m_defeatImage.GetComponent<Animation>().Play();
                m_earnGem.transform.localPosition = Vector3.zero;                
                m_iFightWinGoldReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].LoseReward;
                break;
            case eFightResult.WIN:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(true);
                m_defeatImage.SetActive(false);
                m_victoryImage.GetComponent<Animation>().Play();
                m_iFightWinGoldReward = winReward;
                break;
        }
    }

    /// <summary>
    /// A win advances the event level and the win counters. flagIndex is the level just won:
    /// winning level 5 moves the level to 6 and gives flagIndex 5. So every fifth win stores the
    /// reward block at flagIndex / 5 (here 1) as the pending EventRewardScreen reward.
    /// </summary>
    private void IncrementEventProgression()
    {
        if (Globals.FightResult == eFightResult.WIN)
        {
            EventManager.Instance.CurrentEventFightLevel++;
            // The map's event info is refreshed right after the level changes, so it shows the new
            // level.
            MenuControllerObject.MapScreenObject.EventHandler.UpdateEventFightInfo();
            AchievementManager.Instance.WinFightCount++;
            ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin++;

            int flagIndex = EventManager.Instance.CurrentEventFightLevel - 1;

            if (flagIndex % 5 == 0)
            {
                int cycle = flagIndex / 5;
                CustomPlayerPref.SetString("EventRewardType", EventRewardScreen.eventBlocksDict[cycle].s_rewardType);
                CustomPlayerPref.SetString("EventRewardValue", EventRewardScreen.eventBlocksDict[cycle].s_rewardValue);
            }
        }
    }

    /// <summary>
    /// Switches to the map first, then opens popups on top of it. On a win that earns the daily
    /// bonus, the event reward screen opens only from the bonus popup's callback, once the player
    /// closes that popup; every other path opens it directly. isComingFromResultScreen is set
    /// before each open.
    /// </summary>
    private void ContinueButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowMenuScreen("MapScreen");

        if (Globals.FightResult == eFightResult.WIN)
        {
            bool dailyBonusStatus = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
            if (dailyBonusStatus)
            {
                MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
                MenuControllerObject.DailyBonusCollectPopUp.ShowPopup((string status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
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
    /// Public entry that behaves like tapping the win-layout continue button.
    /// </summary>
    public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }

    /// <summary>
    /// Retry returns to the map and reopens the event fight popup instead of starting a fight
    /// directly.
    /// </summary>
    private void RetryButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("EventFightPopup");
        CustomHeyzap.HideBannerAd();
    }

    /// <summary>
    /// m_isWatchVideoClicked is set before any check, so the next UpdateScreen switches the offer
    /// to its claimed look on every path. An ad plays only when there is network access, a rewarded
    /// video is ready and the free-video allowance allows it. No network or no allowance shows an
    /// info popup, and an unready video does nothing more.
    /// </summary>
    private void WatchVideoDelegate(IUIObject obj)
    {
        m_isWatchVideoClicked = true;
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
        // The "shown" event is posted with the network status before availability is checked.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
        if (Utility.NetworkAvailability)
        {
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                if (CustomHeyzap.CanWatchFreeVideoAd())
                {  
                    CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
                } else
                {
                    GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"),
                                            GetTextById("no_free_gems_video_msg"), string.Empty,
                                            GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                                            status =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
                }
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"),
                                    GetTextById("no_internet_msg"), string.Empty,
                                    GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                                    status =>
                                    {
                                        if (UISFXHelper.uiSfxDict.Count > 0)
                                        {
                                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                        }
                                    }, false);
        }
    }

    private void UpdateAfterWatchVideo()
    {
        if (m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false);
            Transform rewardText = m_earnGem.transform.Find("reward");
            // Fills the reward text with Globals.WatchVideoGemReward followed by a fixed glyph.
            rewardText.GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
        }
    }

    /// <summary>
    /// Only the first child is destroyed. Destroy takes effect at the end of the frame, so the old
    /// robot still counts as a child until then.
    /// </summary>
    private void DeleteMyRobot()
    {
        if (m_robotParent.childCount > 0)
        {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }
    private void DeleteOpponentRobot()
    {
        if (m_oppRobotParent.childCount > 0)
        {
            Destroy(m_oppRobotParent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Spawns the first robot of the player squad from the main bundle at
    /// robots/&lt;name&gt;/&lt;name&gt;, with "_lo" appended when Globals.IsLDDevice is set. It is
    /// placed on the MyRobotInfo layer under m_robotParent. Clearing the previous robot first keeps
    /// a repeated ShowScreen from leaving two copies.
    /// </summary>
    private void LoadMyRobot()
    {
        DeleteMyRobot();
        string robotName = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
        if (Globals.IsLDDevice) robotName += "_lo";
        Transform robot = Instantiate((Transform)CustomResources.Load(robotName, typeof(Transform), PlayMotionAB.mainBundle));

        ChangeLayersRecursively(robot, "MyRobotInfo");
        robot.name = Globals.PlayerSquad[0].Name;
        robot.parent = m_robotParent;
        robot.localPosition = Vector3.zero;
        robot.localRotation = Quaternion.Euler(0f, 135.0f, 0f);
        // The scale uses the selected robot's multiplier, while the name and paths come from
        // PlayerSquad[0].
        robot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;

        Transform cameraNode = Utility.FindTransform(robot, "camera_node");
        // The camera goes to the robot's camera_node in world space, shifted 0.1 along x and -2.5
        // along z; the opponent camera uses +2.5 along z instead.
        m_myRobotCamera.position    = cameraNode.position;
        m_myRobotCamera.position   += new Vector3(0.1f, 0, -2.5f);

        string animationName = "stylepose";
        Animation anim = robot.GetComponent<Animation>();
        if (anim == null)
        {
            anim = robot.gameObject.AddComponent<Animation>();
        }
        // The clip path is robots/<data name>/animation/<data name>@stylepose; it is registered
        // under the name stylepose before playing. Robots without an Animation component get one
        // added above.
        string clipName = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" + Globals.PlayerSquad[0].StateManagerDataName + "@" + animationName;
        anim.AddClip((AnimationClip)CustomResources.Load(clipName, typeof(AnimationClip), PlayMotionAB.mainBundle), animationName);
        anim.Play(animationName);

        MeshRenderer[] meshRenderers = robot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].useLightProbes = true;
        }
        Utility.DisableObjectWithName(robot, "boss");
    }

    /// <summary>
    /// Same steps as LoadMyRobot, for OpponentSquad[0] on the OpponentInfo layer, facing 40°
    /// instead of 135° and scaled by the opponent's own multiplier.
    /// </summary>
    private void LoadOpponentRobot()
    {
        DeleteOpponentRobot();
        string robotName = Globals.OpponentSquad[0].Name;
        string robotName2 = "robots/" + robotName + "/" + robotName;
        if (Globals.IsLDDevice) robotName2 += "_lo";
        Transform robot = Instantiate((Transform)CustomResources.Load(robotName2, typeof(Transform), PlayMotionAB.mainBundle));

        ChangeLayersRecursively(robot, "OpponentInfo");
        robot.name = robotName;
        robot.parent = m_oppRobotParent;
        robot.localPosition = Vector3.zero;
        robot.localRotation = Quaternion.Euler(0f, 40.0f, 0f);
        robot.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;

        Transform cameraNode = Utility.FindTransform(robot, "camera_node");
        m_opponentRobotCamera.position  = cameraNode.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0, 2.5f);

        string animationName = "stylepose";
        Animation anim = robot.GetComponent<Animation>();
        if (anim == null)
        {
            anim = robot.gameObject.AddComponent<Animation>();
        }
        string clipName = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + animationName;
        anim.AddClip((AnimationClip)CustomResources.Load(clipName, typeof(AnimationClip), PlayMotionAB.mainBundle), animationName);
        anim.Play(animationName);

        MeshRenderer[] meshRenderers = robot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].useLightProbes = true;
        }
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first, so every child gets the layer, not only the root.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
            ChangeLayersRecursively(child, layerName);
    }

    /// <summary>
    /// Runs once per result. CurrentFightCount is incremented first, and its parity picks which
    /// online flag enables auto ads: even counts use IsAutoAdEnabledOnEvanNode, odd counts
    /// IsAutoAdEnabledOnOddNode. Both branches apply the same rotation.
    /// </summary>
    private void ShowInterstatialAd()
    {
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            Globals.CurrentFightCount++;
            if (Globals.CurrentFightCount % 2 == 0)
            {
                if (OnlineFeatures.IsAutoAdEnabledOnEvanNode)
                {
                    // DisplayedStaticInterstitialAds counts shown interstitials. Below 2, an
                    // available interstitial is shown and counted, so an unavailable one does not
                    // advance the count. At 2, a video ad is preferred with an interstitial as
                    // fallback, and the count resets to 0 whether or not anything was shown. With
                    // ads always ready, the pattern is interstitial, interstitial, video.
                    if (PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
                    {
                        if (CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
                        } 
                    }
                    else
                    {
                        if (CustomHeyzap.VideoAdAvailable())
                        {
                            CustomHeyzap.ShowVideoAd();
                        }
                        else if (CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                        }
                        
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
                    }
                }
            }
            else
            {
                if (OnlineFeatures.IsAutoAdEnabledOnOddNode)
                {
                    if (PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
                    {
                        if (CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
                        } 
                    }
                    else
                    {
                        if (CustomHeyzap.VideoAdAvailable())
                        {
                            CustomHeyzap.ShowVideoAd();
                        }
                        else if (CustomHeyzap.InterstitialAdAvailable())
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
    /// Lets other code read or set the delay; setting a non-zero value restores the timed sequence
    /// after a touch has zeroed it.
    /// </summary>
    public float WaitTime
    {
        get { return m_waitTime; }
        set { m_waitTime = value; }
    }
}
