/*
 * Runs the pre-fight popup for a special-event fight. It reads the current event level's entry
 * from SpecialEventManager and shows the fight type, the reward, both robots' cards, a difficulty
 * rating and 3D models of both robots. ShowScreen fills these in a set order: ShowFightInfo
 * assigns m_opponentRobot before LoadOpponentRobot builds its model, and HideScreen destroys both
 * models. The fight button copies the event settings, both squads and an AI file chosen from
 * m_eDifficulty into Globals, takes one energy, then fades, closes the door and loads the loading
 * scene. Picking a robot from the list changes the selection, rebinds the player card, reruns the
 * difficulty and reloads the player model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEventFightInfoPopupScreen : PopupBase, IMenuScreen
{
    /// <summary>
    /// Fight-type icons, found once in GetAllHandler. SetFightType turns exactly one of them on for
    /// a known fight type. robotCardPrefab is the template that CreateCard clones for each entry in
    /// the robot list.
    /// </summary>
    GameObject defaultFightPrefab,roundFightPrefab,surviveFightPrefab,timeFightPrefab,bossFightPrefab,robotCardPrefab; 
    
    /// <summary>
    /// Background area of the popup. Tapping it goes through the same close handler as the close
    /// button.
    /// </summary>
    UIButton m_trans;
    UIButton m_closeButton;
    UIButton m_fightButton;
    UIButton m_robotListTrans;
    UIButton m_openRobotListButton;

    SpriteText m_fightTitle;
    SpriteText m_fightWinReward,m_researchBonus;
    SpriteText m_difficultyText;
    UIButton m_difficltyInfoButton;
    SpriteText m_fightDesc;

    UIProgressBar m_difficultyBar;

    UIScrollList m_robotScrollList;

    /// <summary>
    /// Card views for the two fighters. Their ratings are also the inputs to SetDifficultyLevel.
    /// </summary>
    RobotDataFightInfo m_playerData;
    RobotDataFightInfo m_opponentData;

    float m_OpponentRating;
    GameObject m_robotListScreen;
    /// <summary>
    /// Opponent chosen for the current event level, set in ShowFightInfo. LoadOpponentRobot and the
    /// squad setup in FightButtonDelegate read it, so ShowFightInfo must run before either of them.
    /// </summary>
    RobotInfo m_opponentRobot;

    /// <summary>
    /// Stops repeat fight taps from starting the launch sequence twice. ShowScreen clears it each
    /// time the popup opens.
    /// </summary>
    bool m_bIsFightButtonPressed;

    /// <summary>
    /// Last difficulty bucket from SetDifficultyLevel. It drives the info bubble text and the AI
    /// file chosen for the fight.
    /// </summary>
    eDifficulty m_eDifficulty;

    /// <summary>
    /// Scene anchors for the two 3D models and their cameras, taken from the scene objects
    /// "3DRobotInfo" and "3DRobotCam".
    /// </summary>
    Transform m_robotParent;
    Transform m_oppRobotParent;
    Transform m_myRobotCamera;
    Transform m_opponentRobotCamera;
	
	protected override void Awake()
	{
        base.Awake();
        // Runs in Awake so every reference and delegate is ready before the first ShowScreen.
        GetAllHandler();
	}

    protected override void Start()
	{
		base.Start();
	}

    protected override void Update()
    {
        base.Update();

        //Update Self Energy Bar
        if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
        {
            // UpdateEnergyBar returns the time left on the current recharge step. When that
            // reaches zero or below, the card's energy display is refreshed from the robot's
            // current energy. The whole check is skipped once energy is full.
            if (UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
            {
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            }
        }
    }

    #region INTERFACE IMPLEMENTATIONS

    public void GetAllHandler()
    {
        base.GetAllHandler();

        // Every lookup here relies on the exact child paths under this popup. A renamed node makes
        // Find return null, and the following .gameObject or component access then throws.
        defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
        roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
        surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
        timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
        bossFightPrefab = transform.Find("fightinfo/fightType/boss_fight").gameObject;

        // Loaded from Resources rather than found in the hierarchy, because CreateCard clones it
        // once for each listed robot.
        robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;

        m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
        m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
        m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
        m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();
        m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();

        m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();

        m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
        m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
        m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
        m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
        m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();
        m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
        m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();

        
        Transform playerTrans = transform.Find("fightinfo/panel_1/player_card");
        // The bool argument marks which card belongs to the player. The robot list cards in
        // CreateCard pass true as well.
        m_playerData = new RobotDataFightInfo(playerTrans,true);

        Transform opponentTrans = transform.Find("fightinfo/panel_1/opponent_card");
        m_opponentData = new RobotDataFightInfo(opponentTrans, false);

        // GameObject.Find searches the whole scene and only finds active objects. Both 3D anchor
        // objects must therefore exist and be active when this runs.
        GameObject robotInfoParent = GameObject.Find("3DRobotInfo") as GameObject;
        m_robotParent = robotInfoParent.transform.Find("robot");
        m_oppRobotParent = robotInfoParent.transform.Find("opponent_robot");

        GameObject robotInfoCameraParent = GameObject.Find("3DRobotCam") as GameObject;
        m_myRobotCamera = robotInfoCameraParent.transform.Find("MyRobotCamera");
        m_opponentRobotCamera = robotInfoCameraParent.transform.Find("OpponentCamera");


        // The background tap and the close button share one handler. The robot list's own
        // background only hides the list, not the whole popup.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
        m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
        m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        // Sound lookups are guarded by the dictionary count. An empty dictionary means the UI
        // sounds have not been set up yet.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
        }

        m_bIsFightButtonPressed = false;

        m_robotListScreen.SetActive(false);
        // Order matters here: ShowFightInfo fills m_opponentRobot, which LoadOpponentRobot then
        // reads to build the opponent model.
        ShowFightInfo();

        LoadMyRobot();
        LoadOpponentRobot();

        // With one robot or none owned there is nothing to switch to, so the list button is
        // hidden.
        if (UserData.Instance.OwnedRobots.Count <= 1)
        {
            m_openRobotListButton.gameObject.SetActive(false);
        }
        else
        {
            m_openRobotListButton.gameObject.SetActive(true);
        }

        // Recomputes the player rating and the difficulty after the cards are bound. This covers
        // buffs shown by BuffHandler.
        UpdateScreen();

        if(!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd();
        }
    }

    public bool HideScreen(bool immidiate = false)
    {
        // Destroying the models here keeps the 3D anchors empty for the next popup.
        base.HideScreen(immidiate);

        DeleteMyRobot();
        DeleteOpponentRobot();
        MenuControllerObject.UserDataScreenObject.ShowScreen(false);

        CustomHeyzap.HideBannerAd();

        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();

        GetComponent<BuffHandler>().SetBuffStatus();

        // Refreshes the player's rating first, so the difficulty bucket reflects buff changes.
        UpdatePlayerDifficulty();
    }

    public string BackScreenName()
    {
        base.BackScreenName();

        // An empty name means this popup gives no back-screen target.
        return string.Empty;
    }

    #endregion
    #region CLOSING DOOR AND LEVEL LOAD

    void CloseDoor()
    {
        // CloseTheDoor returns how long the door animation takes. Loading waits that long so the
        // scene switch happens behind a closed door.
        float time = DoorSlider.Instance.CloseTheDoor();
        Invoke("LoadGamePlay", time);
    }

    void LoadGamePlay()
    {
        // CurrentEventFightLevel is one-based and CurrentEventDataList is zero-based, so level 1
        // reads index 0. The same "- 1" appears at every lookup in this class.
        LoadLevel.NextLevel = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].Arena;
        Application.LoadLevel("Loading");
    }

    #endregion
    #region ROBOT LIST

    void InitRobotScrollList()
    {
        // Clears the old cards before rebuilding, so opening the list again does not pile up
        // duplicates.
        m_robotScrollList.ClearList(true);

        // The selected robot's card is added first, so it sits at the top of the list. The sorted
        // owned robots follow.
        CreateCard(UserData.Instance.SelectedRobotName);

        List<RobotRatingStruct> playerOwnedRobotRating;
        UserData.Instance.OwnedRobotWithSorting(out playerOwnedRobotRating);
        for (int i = 0; i < playerOwnedRobotRating.Count; i++)
        {
            CreateCard(playerOwnedRobotRating[i].RobotName);
        }
    }

    void CreateCard(string robotName)
    {
        GameObject robotCard = (GameObject)Instantiate(robotCardPrefab);
        m_robotScrollList.AddItem(robotCard);
        // Positions are recalculated after every add. OpenRobotListButtonDelegate repositions once
        // more after the list is shown.
        m_robotScrollList.PositionItems();

        UIButton robotCardButton = robotCard.transform.Find("robot_card/card_holder").GetComponent<UIButton>();
        // SelectRobotDelegate reads the robot name from the "robotname" label under this card
        // holder. That label must therefore show the exact name UserData uses as a key.
        robotCardButton.SetValueChangedDelegate(SelectRobotDelegate);

        RobotDataFightInfo playerData = new RobotDataFightInfo(robotCard.transform.GetChild(0), true);
        // A fresh PlayerRobot is built from the name only to fill this card's display.
        playerData.SetPlayerRobotData(new PlayerRobot(robotName, false));
    }

    #endregion
    #region FIGHT INFO

    void ShowFightInfo()
    {
        SetFightType();
        SetFightCategory();
        SetGoldReward();
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        // Fills the opponent card and returns the RobotInfo used later for the 3D model, the squad
        // and the AI setup.
        m_opponentRobot = m_opponentData.SetSpecialEventOpponentRobotData(SpecialEventManager.Instance.CurrentEventFightLevel - 1);

        // Runs last because it needs the ratings of both cards just bound above.
        SetDifficultyLevel();
    }

    void SetGoldReward()
    {
        int rewardText = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].FightWinReward;
        // The bonus is the reward times the combined COINS bonus from support cards, rounded down.
        // For example, a reward of 1200 with a bonus of 0.15 gives FloorToInt(180) = 180, shown as
        // " +180".
        int researchBonus = Mathf.FloorToInt(rewardText * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));

        // The "###,###,###" format adds group separators, so 1234567 shows as "1,234,567".
        m_fightWinReward.Text = "∞ " + rewardText.ToString("###,###,###");

		// The custom "#" format prints nothing for zero, so zero gets its own " +0" format to keep
		// the label from being blank.
		if (researchBonus == 0) {
			m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString (" +0") + "~";
		} else {
			m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString (" +###,###,###") + "~";
		}
    }

    void SetFightType()
    {
        eFightType fightType = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].FightType;
        // Each case turns on one icon, binds its tap handler and sets the short description. A
        // fight type not listed here leaves the icons and the description unchanged.
        switch (fightType)
        {
            case eFightType.KO :
                {
                    defaultFightPrefab.SetActive(true);
                    defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
                    m_fightDesc.Text = GetTextById("komode_short_desc");
                    roundFightPrefab.SetActive(false);
                    surviveFightPrefab.SetActive(false);
                    timeFightPrefab.SetActive(false);
                    bossFightPrefab.SetActive(false);
                }
                break;
            case eFightType.ROUND:
                {
                    roundFightPrefab.SetActive(true);
                    roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                    m_fightDesc.Text = GetTextById("roundmode_short_desc");
                    defaultFightPrefab.SetActive(false);
                    surviveFightPrefab.SetActive(false);
                    timeFightPrefab.SetActive(false);
                    bossFightPrefab.SetActive(false);
                }
                break;
            case eFightType.SURVIVE:
                {
                    surviveFightPrefab.SetActive(true);
                    surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate);
                    m_fightDesc.Text = GetTextById("survivalmode_short_desc");
                    defaultFightPrefab.SetActive(false);
                    roundFightPrefab.SetActive(false);
                    timeFightPrefab.SetActive(false);
                    bossFightPrefab.SetActive(false);
                }
                break;
            case eFightType.TIME:
                {
                    timeFightPrefab.SetActive(true);
                    timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
                    m_fightDesc.Text = GetTextById("timemode_short_desc");
                    defaultFightPrefab.SetActive(false);
                    roundFightPrefab.SetActive(false);
                    surviveFightPrefab.SetActive(false);
                    bossFightPrefab.SetActive(false);
                }
                break;
            case eFightType.BOSS:
                {
                    defaultFightPrefab.SetActive(false);
                    roundFightPrefab.SetActive(false);
                    surviveFightPrefab.SetActive(false);
                    timeFightPrefab.SetActive(false);
                    bossFightPrefab.SetActive(true);
                    // Boss fights reuse the round-mode description and, below, the round-mode tap
                    // handler.
                    m_fightDesc.Text = GetTextById("roundmode_short_desc");

                    string bossName = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].BossName;
                    // The boss icon takes its main texture and its "_AlphaTex" mask from
                    // "boss/other/<BossName>" and "boss/other/<BossName>_Alpha" in Resources.
                    bossFightPrefab.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossName) as Texture;
                    bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossName + "_Alpha") as Texture);

                    bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                }
                break;
        }
    }

    void SetFightCategory()
    {
        // Example: level 3 shows the localized "event_fight_text" followed by " 3".
        m_fightTitle.Text = GetTextById("event_fight_text") + " " + SpecialEventManager.Instance.CurrentEventFightLevel;
    }
    void SetDifficultyLevel()
    {
        float playerRating = m_playerData.GetRobotRating();
        float oppRating = m_opponentData.GetRobotRating();
        float extraMultiplier = 0;
        if (extraMultiplier != 0)
        {
            playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * extraMultiplier;
            playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * extraMultiplier;
        }

        extraMultiplier = 0;
        if (extraMultiplier != 0)
        {
            oppRating += m_opponentRobot.Stats.LightDamage.CurrentValue * extraMultiplier;
            oppRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue * extraMultiplier;
        }
        
        // A positive difference means the opponent is rated higher. The buckets below compare it
        // to fractions of oppRating. With oppRating 100: player 110 gives -10, which is below -5,
        // so EASY. Player 100 gives 0, so MEDIUM (-5 to under 20). Player 75 gives 25, so HARD (20
        // to under 45). Player 50 gives 50, so EXTREME.
        float robotRatingDiff = oppRating - playerRating;

        if (robotRatingDiff < oppRating * -0.05f)
        {
            // Each bucket sets the bar fill, its colour, the label and m_eDifficulty together.
            // That keeps the display and the AI choice in step.
            m_difficultyBar.Value = 0.25f;
            m_difficultyBar.SetColor(new Color(0, 1.00f, 0.0f, 1.0f));
            m_difficultyText.Text = GetTextById("difficulty_easy");
            m_eDifficulty = eDifficulty.EASY;
        }
        else if (robotRatingDiff >= oppRating * -0.05f && robotRatingDiff < oppRating * 0.2f)
        {
            m_difficultyBar.Value = 0.50f;
            m_difficultyBar.SetColor(new Color(1.00f, 1.00f, 0.0f, 1.0f));
            m_difficultyText.Text = GetTextById("difficulty_medium");
            m_eDifficulty = eDifficulty.MEDIUM;
        }
        else if (robotRatingDiff >= oppRating * 0.2f && robotRatingDiff < oppRating * 0.45f)
        {
            m_difficultyBar.Value = 0.75f;
            m_difficultyBar.SetColor(new Color(1.00f, 0.49f, 0, 1.0f));
            m_difficultyText.Text = GetTextById("difficulty_hard");
            m_eDifficulty = eDifficulty.HARD;
        }
        else
        {
            m_difficultyBar.Value = 1f;
            m_difficultyBar.SetColor(new Color(1.00f, 0.0f, 0.0f, 1.0f));
            m_difficultyText.Text = GetTextById("difficulty_extreme");
            m_eDifficulty = eDifficulty.EXTREME;
        }
    }

    void UpdatePlayerDifficulty()
    {
        // Rebuilds the player rating from the current robot so the difficulty uses current stats.
        m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);

        SetDifficultyLevel();
    }

    #endregion
    #region BUTTON DELEGATES

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Hiding goes through the menu controller, which is expected to call this popup's
        // HideScreen and so remove the 3D models.
        MenuControllerObject.HidePopupScreen();

        CustomHeyzap.HideBannerAd();
    }

    private void CloseRobotListDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        m_robotListScreen.SetActive(false);
    }

    private void SelectRobotDelegate(IUIObject obj)
    {
        // The name comes from the tapped card's label, not from a stored field. This depends on
        // the card layout built in CreateCard.
        string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
        UserData.Instance.SelectedRobotName = robotName;
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        m_robotListScreen.SetActive(false);
        // Only the player side changed, so the difficulty is recomputed against the same opponent
        // before the player model is swapped.
        SetDifficultyLevel();
        LoadMyRobot();
    }

    private void FightButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button");

        //Check if robot is out of battery
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
        }
        else
        {
            if (!m_bIsFightButtonPressed)
            {
                // Set before any launch work, so a second tap during the fade and door sequence
                // does nothing.
                m_bIsFightButtonPressed = true;

                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
                }

                if (AudioManager.acBGMusic != null)
                {
                    StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
                }

                // Fight type, time, squads and AI parameters go into Globals because the gameplay
                // scene loaded later reads them from there.
                Globals.FightType = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].FightType;
                Globals.FightTime = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].FightTime;

                Globals.PlayerSquad.Clear();
                Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot as RobotInfo);
                Globals.OpponentSquad.Clear();
                Globals.OpponentSquad.Add(m_opponentRobot);

                // The AI file depends on the difficulty computed on this screen.
                Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, m_eDifficulty);
                Globals.AIParameters.SmartLevelUpPoints = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].SmartLevelUpPoints;
                Globals.AIParameters.SmartLevelDownPoints = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].SmartLevelDownPoints;

                // The launch chain runs in this order: fade, then CloseDoor, then after the door
                // time LoadGamePlay. The energy steps below run right away, not after the fade.
                MenuControllerObject.FadeIn(false, () => CloseDoor());

                //Deduct one energy for player
                UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
                // Updates the card right away so the spent energy shows before the scene changes.
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

                //Setup battery full notification
                //Since we deplete one battery, the battery will become not full after fight, thus we have to schedule notification
                if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
                {
                    //Remove Previous Battery Full Notification
                    CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full);

                    // The alert time is now plus the seconds left until the battery is full, in
                    // local time.
                    DateTime whenBatteryFull = System.DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
                    // The localized "robot_battery_full" template gets the robot's localized
                    // display name filled into its first placeholder.
                    string batteryNotificationString = string.Format(MenuBaseScreen.GetTextByTextID("robot_battery_full"), MenuBaseScreen.GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));

                    CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full,
                                                                            batteryNotificationString,
                                                                            whenBatteryFull,
                                                                            "ironkill_notification_sound", 1, "noimage", true);
                }
            }
        }

        // Runs in both branches, so the banner is removed even when the refill popup opens
        // instead.
        CustomHeyzap.DestroyBannerAd();
    }

    private void OpenRobotListButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The list is rebuilt each time it opens, so it reflects the current selection and owned
        // robots.
        InitRobotScrollList();

        m_robotListScreen.SetActive(true);
        // Positioned again after activation; the earlier positioning in CreateCard happened while
        // the list was still inactive.
        m_robotScrollList.PositionItems();
    }

    private void DefaultFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The description bubble only shows when Globals.CheatEnabled is false. The same split
        // appears in the round, survival and time handlers.
        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            // The last argument is passed to ShowBubble as 4. The other fight-type and difficulty
            // bubbles use the same value.
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4);
        }
    }

    private void RoundFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4);
        }
    }

    private void SurviveFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4);
        }
    }

    private void TimeFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4);
        }
    }

    private void DifficultyInfoButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Picks the bubble text from the bucket last set by SetDifficultyLevel.
        switch (m_eDifficulty)
        {
            case eDifficulty.EASY:
                {
                    HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4);
                    break;
                }
            case eDifficulty.MEDIUM:
                {
                    HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4);
                    break;
                }
            case eDifficulty.HARD:
                {
                    HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4);
                    break;
                }
            case eDifficulty.EXTREME:
                {
                    HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4);
                    break;
                }
        }
    }

    #endregion
    #region ROBOT

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Moves the whole model hierarchy onto one named layer. Unity cameras filter by layer, so
        // this decides which cameras draw the model. Every child is visited, because a layer set
        // on a parent does not carry down to its children.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    private void DeleteMyRobot()
    {
        // Only the first child is removed, so each anchor is expected to hold at most one model.
        // Unity's Destroy takes effect at the end of the frame, so the old model briefly exists
        // next to a newly loaded one.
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

    private void LoadMyRobot()
    {
        // Clears the previous model first, so switching robots in the list does not stack models.
        DeleteMyRobot();

        // For a robot named X the path is "robots/X/X", or "robots/X/X_lo" on devices flagged by
        // Globals.IsLDDevice.
        string robotPrefabPath = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
        if (Globals.IsLDDevice)
        {
            robotPrefabPath += "_lo";
        }
        Transform prefabTrans = Instantiate(CustomResources.Load(robotPrefabPath, typeof(Transform), PlayMotionAB.mainBundle)) as Transform;
        ChangeLayersRecursively(prefabTrans, "MyRobotInfo");
        prefabTrans.name = UserData.Instance.SelectedRobotName;
        prefabTrans.parent = m_robotParent;
        prefabTrans.localPosition = Vector3.zero;
        // The player model turns 135 degrees and the opponent 40, so the two are posed differently
        // on their stages.
        prefabTrans.localRotation = Quaternion.Euler(0, 135, 0);
        prefabTrans.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;

        Transform cameraNode = Utility.FindTransform(prefabTrans, "camera_node");
        // The camera starts at the model's "camera_node" and then moves 2.5 units back along
        // negative z. The opponent camera moves +2.5 z instead, matching its opposite side.
        m_myRobotCamera.position = cameraNode.position;
        m_myRobotCamera.position = m_myRobotCamera.position + new Vector3(0.1f, 0, -2.5f);

        //Play Style Anim
        string animName = "stylepose";
        Animation anim = prefabTrans.GetComponent<Animation>();
        if (anim == null)
        {
            // Some prefabs have no Animation component, so one is added before the pose clip is
            // attached.
            anim = prefabTrans.gameObject.AddComponent<Animation>();
        }
        // The pose clip is loaded by StateManagerDataName, not by robot name, so robots can share
        // one animation set. It is stored under the key "stylepose" and played right away.
        string animPath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + animName;
        anim.AddClip(CustomResources.Load(animPath, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animName);
        anim.Play(animName);

        MeshRenderer[] meshRendererList = prefabTrans.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRendererList.Length; i++)
        {
            // Turns on light probes for every mesh renderer so the models are lit by the scene's
            // probes.
            meshRendererList[i].useLightProbes = true;
        }

        //Hide Boss
        Utility.DisableObjectWithName(prefabTrans, "boss");

    }

    private void LoadOpponentRobot()
    {
        DeleteOpponentRobot();

        // The opponent's model, scale and animation all come from m_opponentRobot. It must be set
        // by ShowFightInfo before this runs.
        string oppRobotName = m_opponentRobot.Name;
        string oppPrefabPath = "robots/" + oppRobotName + "/" + oppRobotName;
        if (Globals.IsLDDevice)
        {
            oppPrefabPath += "_lo";
        }
        Transform prefabTrans = Instantiate(CustomResources.Load(oppPrefabPath, typeof(Transform), PlayMotionAB.mainBundle)) as Transform;
        ChangeLayersRecursively(prefabTrans, "OpponentInfo");
        prefabTrans.name = oppRobotName;
        prefabTrans.parent = m_oppRobotParent;
        prefabTrans.localPosition = Vector3.zero;
        prefabTrans.localRotation = Quaternion.Euler(0, 40, 0);
        prefabTrans.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;


        Transform cameraNode = Utility.FindTransform(prefabTrans, "camera_node");
        m_opponentRobotCamera.position = cameraNode.position;
        m_opponentRobotCamera.position = m_opponentRobotCamera.position + new Vector3(0.1f, 0, 2.5f);

        //Play Style Anim
        string animName = "stylepose";
        Animation anim = prefabTrans.GetComponent<Animation>();
        if (anim == null)
        {
            anim = prefabTrans.gameObject.AddComponent<Animation>();
        }
        string animPath = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + animName;
        anim.AddClip(CustomResources.Load(animPath, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animName);
        anim.Play(animName);

        MeshRenderer[] meshRendererList = prefabTrans.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRendererList.Length; i++)
        {
            meshRendererList[i].useLightProbes = true;
        }
    }

    #endregion
    #region CHEATS

    void WinFight()
    {
    }

    #endregion
    public void GiveFullEnergyToPlayer()
    {
        // Refreshes the player card's energy display from the robot's current energy. It does not
        // change the stored energy.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }

    public void GiveEnergyToPlayer()
    {
        // Changes only the displayed value, showing one more than the robot's CurrentEnergy. The
        // stored energy is left as it was.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy + 1);
    }
}
