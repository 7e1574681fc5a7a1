/*
 * Drives the pre-fight screen for a player-versus-player match. It shows the player's robot card,
 * reveals a server-supplied opponent after a short wait, rates the matchup into one of four
 * difficulty bands, and lists the win rewards. GetAllHandler, run from Awake, caches the child
 * widgets and wires the button callbacks so that ShowScreen can fill the cards, start a 30-second
 * countdown and show a banner ad. Pressing fight, or letting the countdown run out, copies both
 * robots, the difficulty and the fight time into Globals, then closes the door animation before
 * the arena loads. A paid reroll asks the server for another opponent, and each success doubles
 * its gem cost up to 32.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class PvPFightInfoPopupScreen : PopupBase, IMenuScreen
{
	#region Fields
	
	private GameObject robotCardPrefab;
	private UIButton m_trans;
	private UIButton m_cancelButton;
	private UIButton m_fightButton;
	private SpriteText m_fightTitle;
	private SpriteText m_fightWinReward;
	private SpriteText m_researchBonus;
	private SpriteText m_starReward;
	private SpriteText m_difficultyText;	
	private UIButton m_difficltyInfoButton;
	private UIProgressBar m_difficultyBar;
	private Transform stars;

    private Transform m_playerCard;
    private Transform m_opponentCard;
    private Vector3 m_tagPos;
    /// <summary>
    /// Card view wrappers built over the player and opponent card transforms; they render robot
    /// data, ratings, energy and profile pictures.
    /// </summary>
    private RobotDataFightInfo m_playerData;
    private RobotDataFightInfo m_opponentData;

	private float m_OpponentRating;
    /// <summary>
    /// Opponent robot returned by the card wrapper in ShowOpponent; FightButtonDelegate puts it
    /// into the opponent squad.
    /// </summary>
    private RobotInfo m_opponentRobot;

    private Transform m_robotParent;
    private Transform m_oppRobotParent;
    private Transform m_myRobotCamera;
    private Transform m_opponentRobotCamera;	

	/// <summary>
	/// Copied into Globals.FightType when the fight starts, and combined with the stored difficulty
	/// to choose the AI file.
	/// </summary>
	private eFightType m_fightType = eFightType.KO;

    /// <summary>
    /// Countdown set to 30 by ShowScreen; when it runs out, StartFight presses fight automatically.
    /// </summary>
    private Timer m_fightStartTimer;
    private GameObject m_findOpponent;
    private UIButton m_findNextOpponentButton;
    private GameObject m_findingOpponent;
    private GameObject m_loader;
    private GameObject m_arrow;

    /// <summary>
    /// Gem price of the next opponent reroll. ShowScreen resets it to 1 on each opening, and each
    /// successful reroll doubles it, capped at 32.
    /// </summary>
    private int m_findOpponentCost = 1;

    #endregion

	
	#region MonoBehaviour_Functions
    /// <summary>
    /// Widget lookups happen here so they are cached before any ShowScreen call uses them.
    /// </summary>
    protected override void Awake()
	{
        base.Awake();
		GetAllHandler();
    }
	
	protected override void Start()
	{
        base.Start();
	}
	
	protected override void Update()
	{	
        base.Update();
	}
	
	#endregion
	
	
	#region Interface_Functions
	//Get all Buttons and Transforms
	public void GetAllHandler()
	{		
        // Paths are relative to this popup's hierarchy; if a child is renamed, Find returns null
        // and the following GetComponent or gameObject access throws.
        base.GetAllHandler();

        robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;

        m_arrow = transform.Find("fightinfo/arrow").gameObject;

        m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
		
        m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
		m_fightButton.SetValueChangedDelegate( new EZValueChangedDelegate(FightButtonDelegate) );

        m_findOpponent = transform.Find("fightinfo/panel_1/find_opponent").gameObject;
        m_findNextOpponentButton = transform.Find("fightinfo/panel_1/find_opponent/find_opponent_button").GetComponent<UIButton>();
        m_findingOpponent = transform.Find("fightinfo/panel_1/find_opponent/finding_opponent_txt").gameObject;

        stars = transform.Find("fightinfo/stars");

        m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();

        m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();

		//Fight Title
		m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
        m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();

		//Rewards
		m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
        m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
		m_starReward = transform.Find("fightinfo/panel_3/3star_reward/reward_gems").GetComponent<SpriteText>();

        m_fightStartTimer = transform.Find("fightinfo/fight_start_timer").GetComponent<Timer>();
        m_playerCard = transform.Find("fightinfo/panel_1/player_card");
        m_playerData = new RobotDataFightInfo(m_playerCard);
        m_opponentCard = transform.Find("fightinfo/panel_1/opponent_card");
        m_opponentData = new RobotDataFightInfo(m_opponentCard);

        //3D Preview Robot
        Transform RobotInfo = GameObject.Find("3DRobotInfo").transform;
        // RobotInfo and RobotCam come from a scene-wide GameObject.Find, which only sees active
        // objects, so 3DRobotInfo and 3DRobotCam must exist and be active when Awake runs.
        m_robotParent = RobotInfo.Find("robot");
        m_oppRobotParent = RobotInfo.Find("opponent_robot");

        Transform RobotCam = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = RobotCam.Find("MyRobotCamera");
        m_opponentRobotCamera = RobotCam.Find("OpponentCamera");

        m_loader = transform.Find("fightinfo/panel_1/loader").gameObject;

        // Button callbacks are wired once here and ShowScreen adds none, so opening the popup
        // repeatedly does not duplicate them.
        m_difficltyInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(DifficultyInfoButtonDelegate));
        m_findNextOpponentButton.SetValueChangedDelegate(new EZValueChangedDelegate(FindNextOpponentButtonDelegate));
	}

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        m_arrow.SetActive(false);

        // Sounds play only once the shared effect dictionary has entries.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
        }

        // Each opening starts rerolls at 1 gem again.
        m_findOpponentCost = 1;

        // ShowFightInfo runs before UpdateScreen so the player card is filled before its rating is
        // refreshed and the difficulty is recomputed.
        ShowFightInfo();
        UpdateScreen();

        // The handler is added on every show and removed in HideScreen. Shows and hides must
        // alternate, or StartFight would be subscribed twice and run twice at time-up.
        m_fightStartTimer.TimerVal = 30;
        m_fightStartTimer.TimeUpEvent += StartFight;
        m_fightStartTimer.TimerEnabled = true;

        // Hide button if revenge item is present
        if (ServerCodeWrapper.Instance.RevengeItem != null)
        {
            // While a revenge item is set, the reroll panel stays hidden, so no other opponent can
            // be requested.
            m_findOpponent.SetActive(false);
        }
        else
        {
            m_findOpponent.SetActive(true);
        }

        // Top-bar buttons are disabled while this popup is open; HideScreen enables them again.
        MenuControllerObject.UserDataScreenObject.ButtonsControl(false);

		if(!Globals.IsNonIncentiveAdsDisabled)
		{
			CustomHeyzap.ShowBannerAd(string.Empty);	
		}
    }

    public bool HideScreen(bool immidiate = false)
	{
        base.HideScreen(immidiate);

        // Unsubscribing here balances the subscription in ShowScreen and stops an automatic fight
        // start after the popup has closed.
        m_fightStartTimer.TimeUpEvent -= StartFight;
        m_fightStartTimer.TimerEnabled = false;
        
		MenuControllerObject.UserDataScreenObject.ShowScreen();
        MenuControllerObject.UserDataScreenObject.ButtonsControl(true);

		CustomHeyzap.HideBannerAd();		

		return true;
	}
	
	public void UpdateScreen()
	{
        base.UpdateScreen();

        // Buff widgets are refreshed before the player rating and the difficulty band are
        // recomputed.
        GetComponent<BuffHandler>().SetBuffStatus();
        UpdatePlayerDifficulty();
    }
    public string BackScreenName()
	{
        base.BackScreenName();
		// Returns an empty name, so no back target is given.
		return string.Empty;
		}
	#endregion

    #region Private_Functions

    /// <summary>
    /// Sets the layer on the given transform, then recurses depth-first so every descendant gets
    /// the same layer.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in trans)
		{
			ChangeLayersRecursively(child, layerName);
		}
	}

	private void CloseDoor()
	{
		// LoadGamePlay is delayed by the length of the door animation, so the scene switch waits
		// until the door has closed.
		float animTime = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay", animTime);
	}

	private void LoadGamePlay()
	{
		// NextLevel is set to the arena of the selected progression level before the Loading scene
		// is requested.
		LoadLevel.NextLevel = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].Arena;
		Application.LoadLevel("Loading");
	}

    void ShowFightInfo()
    {
        SetFightCategory();
        SetStarCount();
        SetGoldReward();
        SetGemsReward();

        ShowPlayer();

        // Until ShowOpponent runs, the opponent card and reroll button are hidden, the searching
        // text and loader are shown, and the fight button is disabled.
        m_opponentCard.gameObject.SetActive(false);
        m_findNextOpponentButton.gameObject.SetActive(false);
        m_findingOpponent.SetActive(true);
        m_fightButton.controlIsEnabled = false;
        m_loader.SetActive(true);

        // Random.Range with int arguments excludes its maximum, so ShowOpponent is invoked after
        // one second.
        Invoke("ShowOpponent", UnityEngine.Random.Range(1, 2));
    }

    void ShowPlayer()
    {
        // Because of how revenge findng works I must force the players selected robot be the name of the user profile
        if (UserData.Instance.SelectedRobotName != ServerCodeWrapper.Instance.MyPvPProfile.RobotName)
        {
            UserData.Instance.SelectedRobotName = ServerCodeWrapper.Instance.MyPvPProfile.RobotName;
        }

        // SelectedRobot is read after the name sync above, so the card shows the robot named in
        // the PvP profile.
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot, ServerCodeWrapper.Instance.MyPvPProfile);
        // The placeholder picture appears at once; the coroutine swaps in the downloaded picture
        // later.
        StartCoroutine(LoadPlayerProfilePic());
    }

    void ShowOpponent()
    {
        m_opponentCard.gameObject.SetActive(true);
        // Rerolls also call this method after the server replaces OpponentProfile, so the card,
        // robot, difficulty and picture are all rebuilt from the new profile.
        m_opponentRobot = m_opponentData.SetOpponentRobotData(ServerCodeWrapper.Instance.OpponentProfile.Robot, ServerCodeWrapper.Instance.OpponentProfile);
        SetDifficultyLevel();
        StartCoroutine(LoadOpponentProfilePic());

        // The label shows the cost of the next reroll, which has already been doubled after a
        // successful one.
        m_findNextOpponentButton.GetComponentInChildren<SpriteText>().Text = "‰ " + m_findOpponentCost.ToString();
        m_findNextOpponentButton.gameObject.SetActive(true);
        m_findingOpponent.SetActive(false);

        // The fight button becomes usable only now, once m_opponentRobot holds a robot.
        m_fightButton.controlIsEnabled = true;
        m_loader.SetActive(false);
    }

    void ShowOpponentTagline()
    {
        // Places the tagline bubble 1.8 world units above the opponent card's player image,
        // bottom-center aligned.
        m_tagPos = m_opponentCard.Find("player_image").position;
        m_tagPos += new Vector3(0, 1.8f, 0);
        HelpBubble.ShowBubbleFTUE(m_tagPos, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, ServerCodeWrapper.Instance.OpponentProfile.TagLine, 3.5f);
    }
	#endregion

	#region UI_Functions
	
	private void SetStarCount()
	{
        int stars = 0;

        // In each star slot, the first child is the filled mark; case n turns on the first n marks
        // and hides the rest.
        switch (stars)
        {
            case 0:
                this.stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
                this.stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                this.stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 1:
                this.stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                this.stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                this.stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 2:
                this.stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                this.stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                this.stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 3:
                this.stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                this.stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                this.stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(true);
                break;
            default:
                break;
        }
	}
	
	private void SetGoldReward()
	{
        // Rewards come from the PvP data row for the player's current tier.
        int GoldReward = PvPData.Instance.DataList[PlayerGeneration.Instance.CurrentTier].GoldReward;
        // The bonus is the gold reward times the summed coin card bonus, floored; for example,
        // 1000 gold with a 0.15 bonus gives 150.
        int researchBonus = Mathf.FloorToInt(GoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));

        // The pattern groups thousands, so 12500 prints as 12,500 with a comma-grouping culture,
        // while a value of 0 would print no digits.
        m_fightWinReward.Text = "∞ " + GoldReward.ToString("###,###,###");
		
		// Zero needs its own format: the # pattern prints no digits for 0 and would leave only "
		// +", whereas " +0" prints " +0".
		if (researchBonus == 0)
		{
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +0") + "~";
		}
		else
		{
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +###,###,###") + "~";
		}
	}

    private void SetGemsReward()
    {
        // The three-star gem prize comes from the same tier row.
        int GemsReward = PvPData.Instance.DataList[PlayerGeneration.Instance.CurrentTier].GemsReward;
        m_starReward.Text = "‰ " + GemsReward.ToString();
    }

	private void SetFightCategory()
	{
        m_fightTitle.Text = GetTextById("pvp_fight_text");
	}
	
	//player vs enemy difficulty.
    private void SetDifficultyLevel()
    {
        // The player's level starts at the robot rating and gains a tenth of each stat whose
        // matching buff is equipped; for example, rating 100 with an equipped health buff on 200
        // health gives 120.
        float playerLvl = UserData.Instance.SelectedRobot.Stats.Rating;
        if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
        {
            playerLvl += UserData.Instance.SelectedRobot.Stats.Health.CurrentValue / 10f;
        }
        if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
        {
            playerLvl += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue / 10f;
        }
        if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
        {
            playerLvl += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue / 10f;
        }
                
        // The opponent's level is the rating held by its card.
        float botLvl = m_opponentData.GetRobotRating();
        float playerMult = 0;
        if (playerMult != 0)
        {
            playerLvl += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * playerMult;
            playerLvl += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * playerMult;
        }
        float botMult = 0;
        if (botMult != 0)
        {
            botLvl += m_opponentRobot.Stats.LightDamage.CurrentValue * botMult;
            botLvl += m_opponentRobot.Stats.HeavyDamage.CurrentValue * botMult;
        }
       
        // Bands are relative to the opponent's level. With botLvl 100, a difference below -5 is
        // EASY, -5 up to 20 is MEDIUM, 20 up to 45 is HARD, and 45 or more is EXTREME; player
        // levels of 110, 100, 75 and 50 land in each band in turn.
        float ratingDiff = botLvl - playerLvl;
        if (ratingDiff < botLvl * -(0.05f))
        {
            m_difficultyBar.Value = 0.25f;
            m_difficultyBar.SetColor(new Color(0f / 255f, 255f / 255f, 0f / 255f, 1f));
            m_difficultyText.Text = GetTextById("difficulty_easy");
            // Within this class, only this method sets Globals.FightDifficuty, which
            // FightButtonDelegate and the difficulty info button read later.
            Globals.FightDifficuty = eDifficulty.EASY;
        }
        else if (ratingDiff >= botLvl * -(0.05f) && ratingDiff < botLvl * 0.2f)
        {
            m_difficultyBar.Value = 0.5f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 255f / 255f, 0f / 255f, 1f));
            m_difficultyText.Text = GetTextById("difficulty_medium");
            Globals.FightDifficuty = eDifficulty.MEDIUM;
        }
        else if (ratingDiff >= botLvl * 0.2f && ratingDiff < botLvl * 0.45f)
        {
            m_difficultyBar.Value = 0.75f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 0.49f, 0f / 255f, 1f));
            m_difficultyText.Text = GetTextById("difficulty_hard");
            Globals.FightDifficuty = eDifficulty.HARD;
        }
        else
        {
            // When botLvl is 0, every band except EASY is empty, so a player level equal to or
            // below the opponent's falls through to EXTREME.
            m_difficultyBar.Value = 1f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 0f, 0f / 255f, 1f));
            m_difficultyText.Text = GetTextById("difficulty_extreme");
            Globals.FightDifficuty = eDifficulty.EXTREME;
        }
    }

    void UpdatePlayerDifficulty()
    {
        // Refreshes the player card's rating for the selected robot, then reclassifies the
        // matchup.
        m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);
        SetDifficultyLevel();
    }

	private void CloseButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Closes this popup through the menu controller and removes the banner.
        MenuControllerObject.HidePopupScreen();
		CustomHeyzap.HideBannerAd();		
	}

    private void FightButtonDelegate(IUIObject obj)
    {
        // StartFight also runs this method from the countdown, passing the fight button as the
        // sender, so this analytics event is posted for timed-out starts too.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
        }

        if (AudioManager.acBGMusic != null)
            StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));

        // The fight type must be set before Utility.AIFile reads it together with the stored
        // difficulty in the last step.
        Globals.FightType = m_fightType;
        // Each squad is cleared first so it holds exactly one robot, not robots left from an
        // earlier fight.
        Globals.PlayerSquad.Clear();
        Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);

        Globals.FightTime = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightTime;

        Globals.OpponentSquad.Clear();
        Globals.OpponentSquad.Add(m_opponentRobot);

        Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, Globals.FightDifficuty);
        
        // The door closes only after the fade-in callback fires, and CloseDoor then schedules the
        // level load.
        MenuControllerObject.FadeIn(false, () => {

            CloseDoor();
        });
        CustomHeyzap.DestroyBannerAd();
    }

    private void TutorialFightDelegate(IUIObject obj)
    {
        // Like the other mode handlers below, it plays a tap sound and shows a localized mode
        // description in a top-left bubble at the tapped control.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("tutorialmode_short_desc"), 4f);
    }

    private void DefaultFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4f);
    }

    private void RoundFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4f);
    }

    private void SurviveFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4f);
    }

    private void TimeFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4f);
    }
	
	private void DifficultyInfoButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
		// Text is chosen from the difficulty last stored by SetDifficultyLevel; any other enum
		// value shows no bubble.
		switch(Globals.FightDifficuty)
		{
		case eDifficulty.EASY:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4f);
			break;
		case eDifficulty.MEDIUM:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4f);
			break;
		case eDifficulty.HARD:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4f);
			break;
		case eDifficulty.EXTREME:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4f);
			break;
		}
	}
	
	IEnumerator LoadPlayerProfilePic()
	{
        // The bundled placeholder is shown first. With a non-empty URL, the coroutine waits for
        // the download and swaps in the texture only if WWW reports no error; otherwise it logs
        // the error and keeps the placeholder.
        m_playerData.SetPic(Resources.Load("player_thumb") as Texture2D);

        string url = ServerCodeWrapper.Instance.MyPvPProfile.ProfilePicURL;
        if (!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
        	yield return www;
        	
			if(string.IsNullOrEmpty(www.error))
			{
                m_playerData.SetPic(www.texture);
			}
			else
			{
				Debug.Log("LoadPlayerProfilePic " + www.error);
			}
		}
    }

	IEnumerator LoadOpponentProfilePic()
	{
		
        // Same flow as the player picture, using the opponent profile's URL; it runs again on
        // every reroll, so the placeholder briefly returns.
        m_opponentData.SetPic(Resources.Load("player_thumb") as Texture2D);

        string url = ServerCodeWrapper.Instance.OpponentProfile.ProfilePicURL;
		if(!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
			yield return www;
			
			if(string.IsNullOrEmpty(www.error))
			{
                m_opponentData.SetPic(www.texture);
			}
			else
			{
				Debug.Log("LoadOpponentProfilePic " + www.error);
			}
		}
	}

    private void StartFight()
    {
        // Time-up handler for the countdown; it starts the fight exactly as a press of the fight
        // button would.
        FightButtonDelegate(m_fightButton);
    }

    private void FindNextOpponentButtonDelegate(IUIObject obj)
    {
        HelpBubble.HideBubble();

        // Without network or server service, only an informational popup is shown and no gems are
        // spent.
        if (!Utility.NetworkAvailability || !ServerCodeWrapper.Instance.IsServiceAvailable)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),
                                               GetTextById("connect_to_internet_first_text"),
                                               string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            });
        }
        else
        {
            // The balance is checked against the current cost before the server is asked; gems are
            // deducted only in the success callback.
            if (UserData.Instance.BalanceCurrency.Gems >= m_findOpponentCost)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
                // Replacing the button with the searching text prevents another tap while the
                // request is pending.
                m_findNextOpponentButton.gameObject.SetActive(false);
                m_findingOpponent.SetActive(true);

                // The current opponent's PlayerId is sent with the request.
                ServerCodeWrapper.Instance.FindOpponent(ServerCodeWrapper.Instance.OpponentProfile.PlayerId, (status) =>
                    {
                        if (status)
                        {
                            UserData.Instance.BalanceCurrency.SubtractGems(m_findOpponentCost);
                            // The cost doubles after each successful reroll and is clamped to the
                            // range 1 to 32: 1, 2, 4, 8, 16, 32, 32, and so on.
                            m_findOpponentCost = Mathf.Clamp(m_findOpponentCost * 2, 1, 32);

                            ShowOpponent();
                            MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        }
                        else
                        {
                            // On failure, only a popup is shown; no gems are spent and the cost
                            // does not change.
                            GenericPopup.ShowPopup(GetTextById("opponent_not_found_title"), GetTextById("opponent_not_found_txt"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Ok, null);
                        }
                    });
            }
            else
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
                }

                GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                                           GetTextById("buy_missing_gems_msg"),
                                           string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, (status2) =>
                                           {
                                               if (UISFXHelper.uiSfxDict.Count > 0)
                                               {
                                                   AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                                               }

                                               // Confirming opens the shop popup on its gems tab.
                                               MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
                                               MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                                           });
            }
        }
    }

    public void GiveFullEnergyToPlayer()
    {
        // Sets the player card's energy display to the selected robot's current energy.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }

    public void GiveEnergyToPlayer()
    {
        // Sets the player card's energy display to 1.
        m_playerData.SetPlayerEnergy(1);
    }
    #endregion

}
