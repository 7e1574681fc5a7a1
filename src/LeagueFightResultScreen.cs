/*
 * Runs the result screen shown after a league fight on a map node: it shows who won, counts the
 * gold and gem rewards into the player's balance, and records stars, trophies and map progress.
 * ShowScreen resets the per-visit state, then ShowFightInfo picks the reward amounts and starts
 * either the win or the loss reveal coroutine. After that it saves progression, spawns both robot
 * models under the scene's 3D info roots and advances the tutorial stage. The reveal coroutines
 * share m_waitTime, so a touch caught in Update shortens every remaining pause. The continue
 * button leads on to the map, and then to taunt, bonus and hint bubbles and ad prompts. The retry
 * button reopens the fight popup, and HideScreen removes the spawned models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueFightResultScreen : MenuBaseScreen, IMenuScreen
{
    private ParticleSystem coinSplashVFX;

    private ParticleSystem gemSplashVFX;

    private GameObject stars;

    private Animation star1;

    private Animation star2;

    private Animation star3;

    private GameObject rewardPanel;

    private UIButton m_continueButton;

    private UIButton m_retryButton;

    private UIButton m_continue2Button;

    private RobotDataFightResult m_playerData;

    private RobotDataFightResult m_opponentData;

    private GameObject m_playerCross;

    private GameObject m_opponentCross;

    private GameObject m_victoryImage;

    private GameObject m_defeatImage;

    /// <summary>
    /// Set to false by ShowScreen and to true as the last step of ShowWinItems or ShowLooseItems,
    /// once the reveal sequence has finished.
    /// </summary>
    private bool m_bIsTransitionComplete;

    /// <summary>
    /// Gold for this fight, chosen by SetLeagueFightResult from the node's first-win, replay or
    /// loss reward. It is zero for any other fight result, and is paid out by the reveal
    /// coroutines.
    /// </summary>
    private int m_iFightWinGoldReward;

    /// <summary>
    /// Gems for earning three stars for the first time on this node, set by GetFullStarReward.
    /// ShowWinItems pays it only when it is above zero.
    /// </summary>
    private int m_iFightWinGemsReward;

    private NumberCounting m_fightWinGoldReward;

    private SpriteText m_researchReward;

    private NumberCounting m_starReward;

    private GameObject m_continueButtonArrow;

    private GameObject m_retryButtonArrow;

    private GameplayData gamePlayData;

    /// <summary>
    /// True when a won node already had stars before this fight. It is written only on a win and
    /// read only in the win branch of NPCNotifaction, which skips the taunt and boss bonus for
    /// replays.
    /// </summary>
    private bool m_bIsThisRepeatFight;

    private GameObject m_earnGem;

    private UIButton m_watchVideoBtn;

    private eVideoAdType m_rewardedVideoAdType;

    /// <summary>
    /// Set when the watch-video button is pressed. Cleared in ShowScreen and read by
    /// UpdateAfterWatchVideo to swap the button for the reward text.
    /// </summary>
    private bool m_isWatchVideoClicked;

    /// <summary>
    /// Scene transforms that hold the spawned player and opponent models. The delete methods remove
    /// the first child of each.
    /// </summary>
    private Transform m_robotParent;

    private Transform m_oppRobotParent;

    /// <summary>
    /// Cameras placed in front of each spawned model, relative to that model's camera_node.
    /// </summary>
    private Transform m_myRobotCamera;

    private Transform m_opponentRobotCamera;

    private int m_shareReward;

    /// <summary>
    /// Seconds the reveal coroutines wait between steps. Each step sets a new value only while it
    /// is nonzero, so once a touch sets it to 0 every later wait in the sequence is zero.
    /// </summary>
    private float m_waitTime = 1f;

    private int m_rateUsPopUpRate = 5;

    /// <summary>
    /// Lets other code set the pause length directly. Setting it to 0 has the same skipping effect
    /// as a touch.
    /// </summary>
    public float WaitTime
    {
        get
        {
            return this.m_waitTime;
        }
        set
        {
            this.m_waitTime = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this.GetAllHandler();
        // Found in Awake: MenuController.Start shows this screen on the return from a fight, which may be before this Start.
        this.gamePlayData = base.transform.GetComponent<GameplayData>();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Any touch on any frame sets the wait to zero, which fast-forwards the running reveal
    /// coroutine, since its guards keep zero as zero.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Input.touchCount > 0)
        {
            this.m_waitTime = 0f;
        }
    }

    /// <summary>
    /// Caches every child object by its fixed hierarchy path and wires the button handlers. It runs
    /// in Awake, so all of these fields are ready before ShowScreen can be called. Transform.Find
    /// returns null for a missing path, so a renamed child makes the chained .gameObject or
    /// GetComponent throw here.
    /// </summary>
    public void GetAllHandler()
    {
        this.rewardPanel = base.transform.Find("fightresult/panel_2").gameObject;
        this.m_victoryImage = base.transform.Find("fightresult/panel_1/victory_image").gameObject;
        this.m_defeatImage = base.transform.Find("fightresult/panel_1/defeat_image").gameObject;
        this.m_continueButton = base.transform.Find("fightresult/continue_button").GetComponent<UIButton>();
        this.m_continue2Button = base.transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
        this.m_retryButton = base.transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();
        Transform playerCard = base.transform.Find("fightresult/panel_1/player_card");
        this.m_playerData = new RobotDataFightResult(playerCard);
        Transform opponentCard = base.transform.Find("fightresult/panel_1/opponent_card");
        this.m_opponentData = new RobotDataFightResult(opponentCard);
        this.m_playerCross = base.transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        this.m_opponentCross = base.transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
        this.m_fightWinGoldReward = base.transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        this.m_fightWinGoldReward.Prefix = "∞ ";
        this.m_researchReward = base.transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();
        this.coinSplashVFX = base.transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
        this.gemSplashVFX = base.transform.Find("fightresult/panel_2/3star_reward/reward_gems/GemCollectionVFX").GetComponent<ParticleSystem>();
        this.m_starReward = base.transform.Find("fightresult/panel_2/3star_reward/reward_gems").GetComponent<NumberCounting>();
        this.m_starReward.Prefix = "‰ ";
        this.m_continueButtonArrow = base.transform.Find("fightresult/arrow/continue").gameObject;
        this.m_retryButtonArrow = base.transform.Find("fightresult/arrow/retry").gameObject;
        this.m_watchVideoBtn = base.transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        this.m_earnGem = base.transform.Find("fightresult/panel_3/earn_gem").gameObject;
        this.stars = base.transform.Find("fightresult/panel_1/stars").gameObject;
        this.star1 = base.transform.Find("fightresult/panel_1/stars/star1").GetComponent<Animation>();
        this.star2 = base.transform.Find("fightresult/panel_1/stars/star2").GetComponent<Animation>();
        this.star3 = base.transform.Find("fightresult/panel_1/stars/star3").GetComponent<Animation>();
        // These two roots are looked up by name in the whole scene, not under this screen, so
        // objects with these names must exist when Awake runs.
        Transform robotInfoRoot = UnityEngine.GameObject.Find("3DRobotInfo").transform;
        this.m_robotParent = robotInfoRoot.Find("robot").transform;
        this.m_oppRobotParent = robotInfoRoot.Find("opponent_robot").transform;
        Transform robotCamRoot = UnityEngine.GameObject.Find("3DRobotCam").transform;
        this.m_myRobotCamera = robotCamRoot.Find("MyRobotCamera").transform;
        this.m_opponentRobotCamera = robotCamRoot.Find("OpponentCamera").transform;
        // Both continue buttons, the one on the win layout and the one under lose, share one
        // handler, which checks Globals.FightResult itself.
        this.m_continueButton.SetValueChangedDelegate(new EZValueChangedDelegate(this.ContinueButtonDelegate));
        this.m_continue2Button.SetValueChangedDelegate(new EZValueChangedDelegate(this.ContinueButtonDelegate));
        this.m_retryButton.SetValueChangedDelegate(new EZValueChangedDelegate(this.RetryButtonDelegate));
        this.m_watchVideoBtn.SetValueChangedDelegate(new EZValueChangedDelegate(this.WatchVideoDelegate));
    }

    /// <summary>
    /// The order matters. ShowFightInfo reads the node's saved star count to decide between the
    /// first-win and the replay reward before IncrementPlayerProgression saves the new stars.
    /// Swapping them would make every first win pay the replay reward. The immidiate flag is not
    /// used.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        CustomHeyzap.FetchInterstitialAd();
        CustomHeyzap.FetchVideoAd();
        // With cheats on, a snapshot of the player state is written through GameplayData before
        // this fight's rewards are added.
        if (Globals.CheatEnabled)
        {
            this.SaveGameData();
        }
        base.gameObject.SetActive(true);
        this.m_continueButtonArrow.SetActive(false);
        this.m_retryButtonArrow.SetActive(false);
        // Fights count toward the session total only once the tutorial is complete.
        if (FTUE.Instance.IsFTUEComplete)
        {
            Globals.FightCountInSession++;
        }
        // The reward fields and counters are reset on every show, so a result with no matching
        // branch in SetLeagueFightResult displays and pays zero.
        this.m_iFightWinGoldReward = 0;
        this.m_fightWinGoldReward.CurrentNumber = this.m_iFightWinGoldReward;
        this.m_iFightWinGemsReward = 0;
        this.m_starReward.CurrentNumber = this.m_iFightWinGemsReward;
        this.m_bIsTransitionComplete = false;
        this.m_isWatchVideoClicked = false;
        // ShowFightInfo starts a coroutine that runs to its first yield right away. The reward
        // amounts are set before it starts, and payment happens on later frames.
        this.ShowFightInfo();
        this.LoadMyRobot();
        this.LoadOpponentRobot();
        this.IncrementPlayerProgression();
        MenuControllerObject.MapScreenObject.CheckRestrictionNode();
        this.CallFTUE();
        // The free-gem panel appears only while a rewarded video is ready. Its reward text is
        // cleared so that UpdateAfterWatchVideo can fill it in after a view.
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            this.m_earnGem.SetActive(false);
        }
        else
        {
            this.m_earnGem.SetActive(true);
            this.m_watchVideoBtn.gameObject.SetActive(true);
            this.m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd(string.Empty);
        }
    }

    /// <summary>
    /// Plays the coin burst after about one second, or on the next resume when a touch has zeroed
    /// the wait. ShowWinItems starts it alongside the gold count-up.
    /// </summary>
    private IEnumerator ShowCoinSplashVFX()
    {
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1f;
        }
        yield return new WaitForSeconds(this.m_waitTime);
        this.coinSplashVFX.Play();
        yield break;
    }

    /// <summary>
    /// Builds one SaveDataFormat row from the current level, currencies, robot stats, buff counts,
    /// fight result, stars and owned cards, then hands it to GameplayData.SaveData. It is called
    /// only when cheats are enabled.
    /// </summary>
    private void SaveGameData()
    {
        string ownedCards = "None.";
        // The buff counts are written as health / light attack / heavy attack, for example 2 / 0 /
        // 1.
        string buffCounts = string.Concat(new object[]
        {
            BuffManager.Instance.NumberHealthBuff,
            " / ",
            BuffManager.Instance.NumberLightAttackBuff,
            " / ",
            BuffManager.Instance.NumberHeavyAttackBuff
        });
        for (int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
        {
            ownedCards = ownedCards + SupportCardManager.Instance.OwnedCards[i] + " / ";
        }
        // Drops the final character: the trailing space of the last " / " separator when there are
        // cards, or the period of "None." when there are none.
        ownedCards = ownedCards.Remove(ownedCards.Length - 1);
        SaveDataFormat data = new SaveDataFormat(XPManager.Instance.CurrentLevel, PlayerCurrency.Instance.Gold, PlayerCurrency.Instance.Gems, PlayerProgression.Instance.CurrentProgressionLevel, UserData.Instance.SelectedRobotName, UserData.Instance.SelectedRobot.Stats.Health.CurrentValue, UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue, UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue, buffCounts, "League Fight", PlayerProgression.Instance.SelectedProgressionLevel, Globals.FightResult.ToString(), Globals.WinStarCount, ownedCards);
        this.gamePlayData.SaveData(data);
    }

    /// <summary>
    /// Moves the tutorial forward one stage after each scripted fight is won. A loss, or a stage
    /// not listed, leaves it unchanged.
    /// </summary>
    private void CallFTUE()
    {
        if (!FTUE.Instance.IsFTUEComplete && Globals.FightResult == eFightResult.WIN)
        {
            switch (FTUE.Instance.CurrentStageFTUE)
            {
                case eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE:
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND;
                    FTUE.Instance.SaveCurrentFTUEStage();
                    break;
                case eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE:
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_LA_STAGE;
                    FTUE.Instance.SaveCurrentFTUEStage();
                    break;
                case eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE:
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRO_BOSS_BONUS;
                    FTUE.Instance.SaveCurrentFTUEStage();
                    break;
                case eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE:
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE;
                    FTUE.Instance.SaveCurrentFTUEStage();
                    break;
                // The boss stage uses the overload that takes the next stage. The other cases
                // assign CurrentStageFTUE first and then save.
                case eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE:
                    FTUE.Instance.SaveCurrentFTUEStage(eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT);
                    break;
            }
        }
    }

    /// <summary>
    /// Deactivates the screen and destroys the spawned player and opponent models. It always
    /// reports success.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.gameObject.SetActive(false);
        this.DeleteMyRobot();
        this.DeleteOpponentRobot();
        return true;
    }

    /// <summary>
    /// Only the watch-video state is refreshed here. The rest of the screen is built once per
    /// ShowScreen.
    /// </summary>
    public void UpdateScreen()
    {
        this.UpdateAfterWatchVideo();
    }

    public string BackScreenName()
    {
        return "MapScreen";
    }

    /// <summary>
    /// Sets the share amount, the robot portraits and the result and reward amounts, hides the
    /// crosses and all buttons, and then starts the reveal for a win or a loss. Each branch also
    /// updates the streak counters stored in PlayerPrefs.
    /// </summary>
    private void ShowFightInfo()
    {
        this.SetShareFightAmount();
        this.SetPlayerAndOpponentImage();
        this.SetLeagueFightResult();
        this.m_playerCross.SetActive(false);
        this.m_opponentCross.SetActive(false);
        this.m_continueButton.gameObject.SetActive(false);
        this.m_continue2Button.gameObject.SetActive(false);
        this.m_retryButton.gameObject.SetActive(false);
        if (Globals.FightResult == eFightResult.WIN)
        {
            // The coroutine is started by name, so renaming ShowWinItems without changing this
            // string breaks the reveal without any compile error.
            base.StartCoroutine("ShowWinItems");
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_league_fight_v2", "league_node_" + PlayerProgression.Instance.SelectedProgressionLevel.ToString("000"), "win", 1);
            // A win increases winstreak and resets losestreak to 0. From the second win in a row,
            // the current count is sent as a WinStreak tag. The loss branch mirrors this with the
            // two keys swapped.
            PlayerPrefs.SetInt("winstreak", PlayerPrefs.GetInt("winstreak", 0) + 1);
            PlayerPrefs.SetInt("losestreak", 0);
            if (PlayerPrefs.GetInt("winstreak", 0) >= 2)
            {
                OneSignal.SendTag("WinStreak", PlayerPrefs.GetInt("winstreak", 0).ToString());
            }
        }
        else if (Globals.FightResult == eFightResult.LOSE)
        {
            base.StartCoroutine("ShowLooseItems");
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_league_fight_v2", "league_node_" + PlayerProgression.Instance.SelectedProgressionLevel.ToString("000"), "loss", -1);
            PlayerPrefs.SetInt("losestreak", PlayerPrefs.GetInt("losestreak", 0) + 1);
            PlayerPrefs.SetInt("winstreak", 0);
            if (PlayerPrefs.GetInt("losestreak", 0) >= 2)
            {
                OneSignal.SendTag("LoseStreak", PlayerPrefs.GetInt("losestreak", 0).ToString());
            }
        }
    }

    /// <summary>
    /// Loss reveal: it hides the stars, marks the player's card with a cross, and pays any loss
    /// gold plus the support-card coin bonus. It then shows continue and retry, with the tutorial
    /// arrow on retry. The pauses are 1.5s, 1s, then 0.5s and 1s around the gold, unless a touch
    /// has zeroed them.
    /// </summary>
    private IEnumerator ShowLooseItems()
    {
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1.5f;
        }
        this.stars.SetActive(false);
        yield return new WaitForSeconds(this.m_waitTime);
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol, false, "amtag_SFX");
        }
        this.m_playerCross.SetActive(true);
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1f;
        }
        yield return new WaitForSeconds(this.m_waitTime);
        // The gold is added to the balance before the counter settles. The card bonus is added as
        // a second, separate amount.
        if (this.m_iFightWinGoldReward > 0)
        {
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
            this.m_fightWinGoldReward.TargetNumber = this.m_iFightWinGoldReward;
            UserData.Instance.BalanceCurrency.AddGold(this.m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "league_fight_reward", this.m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", (float)this.m_iFightWinGoldReward, "GOLD", "League Fight Reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 1f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
            this.m_fightWinGoldReward.CurrentNumber = this.m_iFightWinGoldReward;
            // Bonus = floor(gold × summed coin bonus of the owned cards). For example, 250 gold
            // with a 0.1 bonus gives 25.
            int cardBonusGold = Mathf.FloorToInt((float)this.m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(cardBonusGold);
            // The grouped format prints no digits for zero, so zero has its own " +0" format. 1234
            // becomes " +1,234".
            if (cardBonusGold == 0)
            {
                this.m_researchReward.Text = Globals.ResearchBonusColor + cardBonusGold.ToString(" +0") + "~";
            }
            else
            {
                this.m_researchReward.Text = Globals.ResearchBonusColor + cardBonusGold.ToString(" +###,###,###") + "~";
            }
        }
        // The retry arrow shows only during the tutorial. The interstitial check runs before the
        // retry button is revealed.
        if (!FTUE.Instance.IsFTUEComplete)
        {
            this.m_retryButtonArrow.SetActive(true);
        }
        this.m_continue2Button.gameObject.SetActive(true);
        this.ShowInterstatialAd();
        this.m_retryButton.gameObject.SetActive(true);
        this.m_bIsTransitionComplete = true;
        yield break;
    }

    /// <summary>
    /// Win reveal: it crosses out the opponent, plays one star animation per earned star, pays the
    /// gold with its card bonus, then pays any three-star gem reward. It finally shows continue,
    /// with the tutorial arrow during the tutorial, and runs the interstitial check.
    /// </summary>
    private IEnumerator ShowWinItems()
    {
        this.stars.SetActive(true);
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1.5f;
        }
        yield return new WaitForSeconds(this.m_waitTime);
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol, false, "amtag_SFX");
        }
        this.m_opponentCross.SetActive(true);
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1f;
        }
        yield return new WaitForSeconds(this.m_waitTime);
        int winStarCount = 1;
        int i = 0;
        // Each earned star plays its animation and sound and is followed by a 0.5s pause. The
        // switch covers only indexes 0 to 2, so a count above 3 adds pauses with no animation.
        while (i < Globals.WinStarCount)
        {
            winStarCount++;
            // The third star uses the three-star sound, while the first two share the single-star
            // sound.
            switch (i)
            {
                case 0:
                    this.star1.Play();
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    break;
                case 1:
                    this.star2.Play();
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    break;
                case 2:
                    this.star3.Play();
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_3_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    break;
            }
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
            i++;
        }
        // This mirrors the loss branch, but also starts the coin burst coroutine, which runs in
        // parallel with the waits here.
        if (this.m_iFightWinGoldReward > 0)
        {
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
            this.m_fightWinGoldReward.TargetNumber = this.m_iFightWinGoldReward;
            base.StartCoroutine("ShowCoinSplashVFX");
            UserData.Instance.BalanceCurrency.AddGold(this.m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "league_fight_reward", this.m_iFightWinGoldReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", (float)this.m_iFightWinGoldReward, "GOLD", "League Fight Reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 1f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
            this.m_fightWinGoldReward.CurrentNumber = this.m_iFightWinGoldReward;
            int cardBonusGold = Mathf.FloorToInt((float)this.m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(cardBonusGold);
            if (cardBonusGold == 0)
            {
                this.m_researchReward.Text = Globals.ResearchBonusColor + cardBonusGold.ToString(" +0") + "~";
            }
            else
            {
                this.m_researchReward.Text = Globals.ResearchBonusColor + cardBonusGold.ToString(" +###,###,###") + "~";
            }
        }
        if (this.m_waitTime != 0f)
        {
            this.m_waitTime = 1f;
        }
        yield return new WaitForSeconds(this.m_waitTime);
        // The gems were set by GetFullStarReward, which had already saved the three-star claim for
        // this node.
        if (this.m_iFightWinGemsReward > 0)
        {
            this.m_starReward.TargetNumber = this.m_iFightWinGemsReward;
            this.gemSplashVFX.Play();
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_GEMS_COLLECT"], Globals.SFXVol, false, "amtag_SFX");
            }
            UserData.Instance.BalanceCurrency.AddGems(this.m_iFightWinGemsReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "league_fight_reward", this.m_iFightWinGemsReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", (float)this.m_iFightWinGemsReward, "GEMS", "league_fight_reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            if (this.m_waitTime != 0f)
            {
                this.m_waitTime = 1f;
            }
            yield return new WaitForSeconds(this.m_waitTime);
        }
        // The continue button appears only after every payout has been added to the balance.
        if (!FTUE.Instance.IsFTUEComplete)
        {
            this.m_continueButtonArrow.SetActive(true);
        }
        this.m_continueButton.gameObject.SetActive(true);
        this.ShowInterstatialAd();
        this.m_bIsTransitionComplete = true;
        yield break;
    }

    /// <summary>
    /// Share reward = base amount × tier, where tier = clamp(level / 15 + 1, 1, 4) with integer
    /// division. Level 0 gives ×1, level 20 gives ×2, level 44 gives ×3, and level 45 or more gives
    /// ×4.
    /// </summary>
    private void SetShareFightAmount()
    {
        this.m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.LEAGUE_FIGHT_RESULT_SHARE);
        this.m_shareReward *= Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel / 15 + 1, 1, 4);
    }

    /// <summary>
    /// Only the first robot of each squad is shown on the cards.
    /// </summary>
    private void SetPlayerAndOpponentImage()
    {
        this.m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
        this.m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }

    /// <summary>
    /// Picks the headline image and the gold for this fight from the map data of the selected node.
    /// A result that is neither WIN nor LOSE leaves both images as they are and the gold at zero.
    /// </summary>
    private void SetLeagueFightResult()
    {
        int fightWinReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightWinReward;
        eFightResult fightResult = Globals.FightResult;
        if (fightResult != eFightResult.LOSE)
        {
            if (fightResult == eFightResult.WIN)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                this.m_victoryImage.SetActive(true);
                this.m_defeatImage.SetActive(false);
                this.m_victoryImage.GetComponent<Animation>().Play();
                // A node with stars saved before this fight counts as a replay and pays
                // ReplayReward. A node with no stars pays FightWinReward.
                // IncrementPlayerProgression has not yet saved this fight's stars at this point.
                if (PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel) != 0)
                {
                    this.m_iFightWinGoldReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].ReplayReward;
                    this.m_bIsThisRepeatFight = true;
                }
                else
                {
                    this.m_bIsThisRepeatFight = false;
                    this.m_iFightWinGoldReward = fightWinReward;
                }
                // The gem reward is decided only on a win, so on a loss it stays at the zero set
                // by ShowScreen.
                this.GetFullStarReward();
            }
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
            }
            this.m_victoryImage.SetActive(false);
            this.m_defeatImage.SetActive(true);
            this.m_defeatImage.GetComponent<Animation>().Play();
            // On a loss, the node's LoseReward is the gold, and the free-gem panel is moved to its
            // parent's origin.
            this.m_iFightWinGoldReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].LoseReward;
            this.m_earnGem.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Grants the node's FullStarReward gems once per node. YES means it was already claimed, so
    /// the gems are 0. NO with three or more stars sets the gems and saves the claim right away.
    /// Fewer stars, or any other value, leaves zero.
    /// </summary>
    private void GetFullStarReward()
    {
        eGotFullStarReward starReward = PlayerProgression.Instance.GetStarReward(PlayerProgression.Instance.SelectedProgressionLevel);
        switch (starReward)
        {
            case eGotFullStarReward.YES:
                this.m_iFightWinGemsReward = 0;
                break;
            case eGotFullStarReward.NO:
                if (Globals.WinStarCount >= 3)
                {
                    this.m_iFightWinGemsReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FullStarReward;
                    PlayerProgression.Instance.SaveStarReward(PlayerProgression.Instance.SelectedProgressionLevel);
                }
                else
                {
                    this.m_iFightWinGemsReward = 0;
                }
                break;
        }
    }

    /// <summary>
    /// On a win, saves a better star count, awards trophies for the improvement and counts the win.
    /// If the selected node is the player's frontier, it also advances to the next node.
    /// </summary>
    private void IncrementPlayerProgression()
    {
        if (Globals.FightResult == eFightResult.WIN)
        {
            int starCount = PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel);
            // Only an improvement is saved. For example, a node saved with 1 star and won with 3
            // stars saves 3 and sends 3 − 1 = 2 trophies, while winning with 1 star again changes
            // nothing.
            if (Globals.WinStarCount > starCount)
            {
                PlayerProgression.Instance.SaveStarCount(Globals.WinStarCount);
                MenuControllerObject.MapScreenObject.SetStarOnPlayedNode();
                int trofyCount = Globals.WinStarCount - starCount;
                ServerCodeWrapper.Instance.UpdateTrophies(trofyCount, ServerCodeWrapper.Instance.MyPvPProfile.Country);
            }
            // Replaying an earlier node never moves the frontier. At the frontier, the level stops
            // at the last index of MapDataList.
            if (PlayerProgression.Instance.SelectedProgressionLevel == PlayerProgression.Instance.CurrentProgressionLevel)
            {
                if (PlayerProgression.Instance.CurrentProgressionLevel < MapScreenManager.Instance.MapDataList.Count - 1)
                {
                    PlayerProgression instance = PlayerProgression.Instance;
                    instance.CurrentProgressionLevel++;
                    AchievementManager.Instance.ReachFightOnMap++;
                    if (FacebookScript.Instance.IsSessionValid())
                    {
                        FacebookScript.Instance.PostScore();
                    }
                }
                // The path up to the next boss is unlocked only for ROUND fights, and it happens
                // even on the final node where the level did not advance.
                if (Globals.FightType == eFightType.ROUND)
                {
                    MenuControllerObject.MapScreenObject.ActivateTillNextBoss();
                }
            }
            // These win counters grow on every league win, replays included.
            AchievementManager.Instance.WinFightCount++;
            ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin++;
            SalaryPayoutSystem.Instance.IsGenerationRateMissionComplete();
        }
    }

    /// <summary>
    /// Returns to the map first, so any popup or NPC bubble opens over it. On a win, a pending
    /// daily bonus popup comes first, and NPCNotifaction runs from its callback. Otherwise
    /// NPCNotifaction runs right away. The banner ad is hidden in every case.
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
            bool wonDailyBonus = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
            if (wonDailyBonus)
            {
                MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
                MenuControllerObject.DailyBonusCollectPopUp.ShowPopup(delegate (string status)
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    this.NPCNotifaction();
                });
            }
            else
            {
                this.NPCNotifaction();
            }
        }
        else
        {
            this.NPCNotifaction();
        }
        CustomHeyzap.HideBannerAd();
    }

    /// <summary>
    /// A public entry point with the same effect as tapping the win continue button.
    /// </summary>
    public void ContinueButton()
    {
        this.ContinueButtonDelegate(this.m_continueButton);
    }

    /// <summary>
    /// The final node gets its own transition. Any other node animates the player to the next node,
    /// and its callback shows either the rate-us prompt or the upgrade, research or buy suggestion.
    /// </summary>
    private void MoveToNextNodeOnMap()
    {
        if (PlayerProgression.Instance.SelectedProgressionLevel == MapScreenManager.Instance.MapDataList.Count - 1)
        {
            MenuControllerObject.MapScreenObject.ChangeFinalNode();
        }
        else
        {
            MenuControllerObject.MapScreenObject.ChangePlayerNodeState(delegate (bool status)
            {
                // ROUND fights beyond level 7 ask for a rating only if the player has not rated.
                // If they have, nothing is shown. Every other case gets the suggestion instead.
                if (Globals.FightType == eFightType.ROUND && PlayerProgression.Instance.CurrentProgressionLevel > 7)
                {
                    if (!FreeGemsManager.Instance.PlayerRateUsTheGame)
                    {
                        MenuControllerObject.ShowRateUs();
                    }
                }
                else
                {
                    MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                }
            });
        }
    }

    /// <summary>
    /// Picks the follow-up after continue. A first-time win shows the boss taunt and any boss
    /// bonus, then moves on the map. A replay win shows the suggestion. A loss shows a taunt and
    /// hint only when the loss counter has run out.
    /// </summary>
    private void NPCNotifaction()
    {
        Globals.NonLeagueFightWinCount = 0;
        string text_id = string.Empty;
        // Enum.Parse throws if the opponent's faction string does not match an eFactionType name,
        // which stops this method before any follow-up is shown.
        eFactionType opponentFaction = (eFactionType)Enum.Parse(typeof(eFactionType), Globals.OpponentSquad[0].Faction);
        if (Globals.FightResult == eFightResult.WIN)
        {
            if (!this.m_bIsThisRepeatFight)
            {
                text_id = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].OpponentTauntId;
                string bossname = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
                // With a taunt, the bonus check and the map move wait until the taunt bubble's
                // callback. Without one, they run right away in the branch below.
                if (text_id != string.Empty)
                {
                    NPCManager.ShowNPCSupportCharacter(this.GetTextById("npc_" + bossname + "_name"), this.GetTextById(text_id), bossname, delegate
                    {
                        // The bonus gold is added as soon as the taunt closes, before the reward
                        // bubble is shown. The flag is cleared after the bubble opens, so the
                        // bonus is paid only once.
                        if (MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer)
                        {
                            int goldReward = MapScreenManager.Instance.BossBonusDataList[MenuControllerObject.MapScreenObject.BossBonusID].GoldReward;
                            UserData.Instance.BalanceCurrency.AddGold(goldReward);
                            BonusRewardManager.Instance.SaveBonusReward(MenuControllerObject.MapScreenObject.BossBonusID);
                            NPCManager.ShowNPCSupportCharacter(this.GetTextById("npc_" + bossname + "_name"), string.Format(this.GetTextById("boss_win_bonus"), "∞ " + goldReward), bossname, InfoBubble.eCallOfAction.Reward, delegate
                            {
                                MenuControllerObject.UserDataScreenObject.UpdateScreen();
                                CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_YES";
                                this.MoveToNextNodeOnMap();
                            });
                            MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer = false;
                        }
                        else
                        {
                            CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_NO";
                            this.MoveToNextNodeOnMap();
                        }
                    });
                }
                else if (MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer)
                {
                    // This is the same bonus payout as in the taunt callback, used when the node
                    // has no taunt text.
                    int goldReward2 = MapScreenManager.Instance.BossBonusDataList[MenuControllerObject.MapScreenObject.BossBonusID].GoldReward;
                    UserData.Instance.BalanceCurrency.AddGold(goldReward2);
                    BonusRewardManager.Instance.SaveBonusReward(MenuControllerObject.MapScreenObject.BossBonusID);
                    NPCManager.ShowNPCSupportCharacter(this.GetTextById("npc_" + bossname + "_name"), string.Format(this.GetTextById("boss_win_bonus"), "∞ " + goldReward2), bossname, InfoBubble.eCallOfAction.Reward, delegate
                    {
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_YES";
                        this.MoveToNextNodeOnMap();
                    });
                    MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer = false;
                }
                else
                {
                    CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_NO";
                    this.MoveToNextNodeOnMap();
                }
                // Maps the player's generation to a tier for the progression event. G_II, G_III
                // and G_IV map to tiers II to IV, and any other generation falls back to TIER_I.
                eTierType tierType = eTierType.TIER_I;
                switch (PlayerGeneration.Instance.PlayerCurrentGen)
                {
                    case eGenerationType.G_II:
                        tierType = eTierType.TIER_II;
                        break;
                    case eGenerationType.G_III:
                        tierType = eTierType.TIER_III;
                        break;
                    case eGenerationType.G_IV:
                        tierType = eTierType.TIER_IV;
                        break;
                }
                // The level sent here has already been advanced by IncrementPlayerProgression when
                // this was the frontier node.
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, tierType.ToString(), bossname, PlayerProgression.Instance.CurrentProgressionLevel.ToString(), UserData.Instance.BalanceCurrency.Gold);
            }
            else
            {
                // During the tutorial, a replay win also marks the player as coming from the
                // garage.
                MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                if (!FTUE.Instance.IsFTUEComplete)
                {
                    MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
                }
            }
        }
        else if (FTUE.Instance.IsFTUEComplete && Globals.OnLoseUpdradeBuyResearchAFterCount <= 0)
        {
            // The counter is set to 3 here and then reduced at the end of the method to 2. With
            // the decrement on every call, wins included, the hint returns once the counter
            // reaches 0 again, after three more calls.
            Globals.OnLoseUpdradeBuyResearchAFterCount = 3;
            // Random.Range with integer bounds excludes the upper bound, so this picks loss_taunt1
            // to loss_taunt17. The hint picks below choose suffix 1 or 2.
            text_id = "loss_taunt" + UnityEngine.Random.Range(1, 18).ToString();
            string bossname2 = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
            NPCManager.ShowNPCSupportCharacter(this.GetTextById("npc_" + bossname2 + "_name"), this.GetTextById(text_id), bossname2, delegate
            {
                // A fully upgraded robot gets a support-card hint, but only when
                // CheckLowPriceSupportCard returns a card. Otherwise no hint is shown. A robot
                // that is not fully upgraded gets an upgrade hint.
                if (UserData.Instance.SelectedRobot.IsFullyUpgraded)
                {
                    SupportCardData supportCardData = MenuControllerObject.CheckLowPriceSupportCard();
                    if (supportCardData != null)
                    {
                        SupportCardsScreen.SelectedCardName = supportCardData.CardName;
                        text_id = "buy_support_card_hint" + UnityEngine.Random.Range(1, 3).ToString();
                        NPCManager.ShowPlayerSupportCharacter(this.GetTextById("npc_support_name"), this.GetTextById(text_id), InfoBubble.eCallOfAction.Research, null);
                    }
                }
                else
                {
                    text_id = "upgrade_hint" + UnityEngine.Random.Range(1, 3).ToString();
                    NPCManager.ShowPlayerSupportCharacter(this.GetTextById("npc_support_name"), this.GetTextById(text_id), InfoBubble.eCallOfAction.Upgrade, null);
                }
            });
        }
        else
        {
            // Reached on a loss during the tutorial, or while the hint counter is still above
            // zero.
            MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
        }
        // This runs on every call, wins included, so wins also count down toward the next loss
        // hint.
        Globals.OnLoseUpdradeBuyResearchAFterCount--;
    }

    /// <summary>
    /// Opens the map and then the league fight popup on top of it, so the player can start the same
    /// node again. The banner ad is hidden.
    /// </summary>
    private void RetryButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("LeagueFightPopupScreen");
        CustomHeyzap.HideBannerAd();
    }

    /// <summary>
    /// Sets the clicked flag and logs the tap before any check. A rewarded gem video plays only
    /// when there is a network, an ad is ready and the free-view allowance permits it. No network
    /// or no allowance shows a popup. A ready network with no ad does nothing.
    /// </summary>
    private void WatchVideoDelegate(IUIObject obj)
    {
        this.m_isWatchVideoClicked = true;
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
        if (Utility.NetworkAvailability)
        {
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                if (CustomHeyzap.CanWatchFreeVideoAd())
                {
                    CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
                }
                else
                {
                    GenericPopup.ShowPopup(this.GetTextById("no_free_gems_video_heading"), this.GetTextById("no_free_gems_video_msg"), string.Empty, this.GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate (string status2)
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
            GenericPopup.ShowPopup(this.GetTextById("no_internet_heading"), this.GetTextById("no_internet_msg"), string.Empty, this.GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate (string status2)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    /// <summary>
    /// Called through UpdateScreen. After a watch-video click, it hides the button and shows the
    /// configured gem reward in the panel's reward label.
    /// </summary>
    private void UpdateAfterWatchVideo()
    {
        if (this.m_isWatchVideoClicked)
        {
            this.m_watchVideoBtn.gameObject.SetActive(false);
            this.m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
        }
    }

    /// <summary>
    /// Removes only the first child of the holder. Unity's Destroy takes effect at the end of the
    /// frame, so the old model is still a child while a new one is added in the same frame.
    /// </summary>
    private void DeleteMyRobot()
    {
        if (this.m_robotParent.childCount > 0)
        {
            UnityEngine.Object.Destroy(this.m_robotParent.GetChild(0).gameObject);
        }
    }

    private void DeleteOpponentRobot()
    {
        if (this.m_oppRobotParent.childCount > 0)
        {
            UnityEngine.Object.Destroy(this.m_oppRobotParent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Replaces the player's model with the first squad robot, loaded from the main bundle. The
    /// model is put on the MyRobotInfo layer, posed and scaled by the selected robot's multiplier,
    /// and lit with light probes. The camera is moved in front of it.
    /// </summary>
    private void LoadMyRobot()
    {
        this.DeleteMyRobot();
        // The asset path repeats the robot name. For example, a robot named X loads robots/X/X, or
        // robots/X/X_lo on low-detail devices.
        string robotPath = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
        if (Globals.IsLDDevice)
        {
            robotPath += "_lo";
        }
        Transform robot = UnityEngine.Object.Instantiate<Transform>((Transform)CustomResources.Load(robotPath, typeof(Transform), PlayMotionAB.mainBundle));
        this.ChangeLayersRecursively(robot, "MyRobotInfo");
        robot.name = Globals.PlayerSquad[0].Name;
        robot.parent = this.m_robotParent;
        robot.localPosition = Vector3.zero;
        // The player faces 135° about Y and the opponent 40°, so the two face different ways.
        robot.localRotation = Quaternion.Euler(0f, 135f, 0f);
        robot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
        Transform cameraNode = Utility.FindTransform(robot, "camera_node");
        // The camera is moved to the model's camera_node and then offset by 0.1 on X and −2.5 on
        // Z. The opponent's camera uses +2.5 on Z. FindTransform must find that node, or reading
        // its position throws.
        this.m_myRobotCamera.position = cameraNode.position;
        this.m_myRobotCamera.position += new Vector3(0.1f, 0f, -2.5f);
        string poseClipName = "stylepose";
        Animation animation = robot.GetComponent<Animation>();
        // A missing Animation component is added so that the style pose clip can always be
        // attached and played.
        if (animation == null)
        {
            animation = robot.gameObject.AddComponent<Animation>();
        }
        string poseClipPath = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" + Globals.PlayerSquad[0].StateManagerDataName + "@" + poseClipName;
        AnimationClip clip = (AnimationClip)CustomResources.Load(poseClipPath, typeof(AnimationClip), PlayMotionAB.mainBundle);
        animation.AddClip(clip, poseClipName);
        animation.Play(poseClipName);
        var meshRenderers = robot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].useLightProbes = true;
        }
        // Only the player's model has its child named boss hidden.
        Utility.DisableObjectWithName(robot, "boss");
    }

    /// <summary>
    /// Same steps as LoadMyRobot for the first opponent robot, on the OpponentInfo layer, using
    /// that robot's own scale multiplier and no boss hiding.
    /// </summary>
    private void LoadOpponentRobot()
    {
        this.DeleteOpponentRobot();
        string name = Globals.OpponentSquad[0].Name;
        string robotPath = "robots/" + name + "/" + name;
        if (Globals.IsLDDevice)
        {
            robotPath += "_lo";
        }
        Transform robot = UnityEngine.Object.Instantiate<Transform>((Transform)CustomResources.Load(robotPath, typeof(Transform), PlayMotionAB.mainBundle));
        this.ChangeLayersRecursively(robot, "OpponentInfo");
        robot.name = name;
        robot.parent = this.m_oppRobotParent;
        robot.localPosition = Vector3.zero;
        robot.localRotation = Quaternion.Euler(0f, 40f, 0f);
        robot.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
        Transform cameraNode = Utility.FindTransform(robot, "camera_node");
        this.m_opponentRobotCamera.position = cameraNode.position;
        this.m_opponentRobotCamera.position += new Vector3(0.1f, 0f, 2.5f);
        string poseClipName = "stylepose";
        Animation animation = robot.GetComponent<Animation>();
        if (animation == null)
        {
            animation = robot.gameObject.AddComponent<Animation>();
        }
        string poseClipPath = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + poseClipName;
        AnimationClip clip = (AnimationClip)CustomResources.Load(poseClipPath, typeof(AnimationClip), PlayMotionAB.mainBundle);
        animation.AddClip(clip, poseClipName);
        animation.Play(poseClipName);
        var meshRenderers = robot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].useLightProbes = true;
        }
    }

    /// <summary>
    /// Sets the layer depth-first on the given transform and all of its descendants, so every mesh
    /// in a model follows the layer of its root.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            this.ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Runs at the end of each reveal, unless non-incentive ads are disabled. CurrentFightCount
    /// goes up first, then its parity decides which remote flag applies. The stored
    /// DisplayedStaticInterstitialAds count then alternates between interstitials and a video.
    /// </summary>
    private void ShowInterstatialAd()
    {
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            Globals.CurrentFightCount++;
            // An even count uses IsAutoAdEnabledOnEvanNode and an odd count uses
            // IsAutoAdEnabledOnOddNode. The branches below are otherwise the same.
            if (Globals.CurrentFightCount % 2 == 0)
            {
                if (OnlineFeatures.IsAutoAdEnabledOnEvanNode)
                {
                    // While fewer than 2 interstitials are stored, one is shown and the count
                    // rises, but only if an ad was available. For example, counts 0 and 1 show
                    // interstitials, and count 2 tries a video.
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
                        // The count resets to 0 even if neither ad was available, which starts the
                        // next cycle of two interstitials.
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
                    }
                }
            }
            else if (OnlineFeatures.IsAutoAdEnabledOnOddNode)
            {
                // Same cycle as the even branch: two interstitials, then a video or interstitial
                // and a reset.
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
