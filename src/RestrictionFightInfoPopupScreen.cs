/*
 * Shows the details of one restriction-mode fight and launches it. ShowScreen reads the selected
 * node from Globals.SelectedRestrictionFight and that node's current fight from the
 * RestrictionModeManager. It fills in the title, rewards, fight-type icon, description, both robot
 * cards and the difficulty bar, then spawns 3D models of both robots under scene containers with
 * their own cameras. The fight button is shown only while the selected robot is the one the node
 * requires. Pressing it copies the fight setup into Globals, spends one energy, schedules a
 * battery-full notification, and fades out to the "Loading" scene. Indices and the opponent set by
 * ShowFightInfo are read by every later step, so ShowScreen's call order matters.
 */
using System;
using UnityEngine;

public class RestrictionFightInfoPopupScreen : PopupBase, IMenuScreen
{
    // Prefabs for fight visuals
    private GameObject defaultFightPrefab;
    /// <summary>
    /// Together with defaultFightPrefab, these are the five fight-type icons; SetFightType shows
    /// the one that matches the current fight and hides the other four.
    /// </summary>
    private GameObject roundFightPrefab;
    private GameObject surviveFightPrefab;
    private GameObject timeFightPrefab;
    private GameObject bossFightPrefab;

    // Ui elements
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_fightButton;

    private SpriteText m_fightTitle;
    private SpriteText m_fightWinReward;
    private SpriteText m_researchBonus;
    private SpriteText m_difficultyText;
    private UIButton m_difficltyInfoButton;

    private SpriteText m_fightDesc;
    private UIProgressBar m_difficultyBar;

    /// <summary>
    /// Player and opponent stat cards, built once in GetAllHandler from the player_card and
    /// opponent_card children.
    /// </summary>
    private RobotDataFightInfo m_playerData;
    private RobotDataFightInfo m_opponentData;
    private float m_OpponentRating;
    /// <summary>
    /// Opponent returned by SetRestrictionRobotData in ShowFightInfo; LoadOpponentRobot,
    /// SetDifficultyLevel and FightButtonDelegate all read it afterwards.
    /// </summary>
    private RobotInfo m_opponentRobot;

    /// <summary>
    /// Stops a second press from launching the fight twice; ShowScreen resets it each time the
    /// popup opens.
    /// </summary>
    private bool m_bIsFightButtonPressed;
    /// <summary>
    /// Last band computed by SetDifficultyLevel; it picks the difficulty help text and the AI file
    /// passed to gameplay.
    /// </summary>
    private eDifficulty m_eDifficulty;

    /// <summary>
    /// Zero-based index into the node's NodeFightsData; the title shows it plus one.
    /// </summary>
    private int m_iCurrentFightNumber;
    /// <summary>
    /// Copied from Globals.SelectedRestrictionFight in GetNodeData and used to index both
    /// ConditionList and FightsDataList.
    /// </summary>
    private int m_iSelectedNode;
    private RestrictionModeManager m_restrictionModeManager;
    /// <summary>
    /// Data for the fight about to be played; its Arena is the level loaded after the door closes.
    /// </summary>
    private MapData m_currentFightDetails;

    // 3D Robot
    private Transform m_robotParent;
    /// <summary>
    /// Parents found through the scene objects "3DRobotInfo" and "3DRobotCam", not under this
    /// popup; each robot parent is expected to hold at most one spawned model.
    /// </summary>
    private Transform m_oppRobotParent;
    private Transform m_myRobotCamera;
    private Transform m_opponentRobotCamera;
    private SpriteText m_restrictionRobotRequired;

    protected override void Awake()
    {
        base.Awake();

        // Resolves every child reference once; all later methods assume these lookups succeeded.
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();

        // Resolved in Start, not Awake, because the map screen may not exist yet during Awake.
        // ShowScreen reads this manager; if it runs before Start, GetNodeData resolves it first.
        m_restrictionModeManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
    }

    protected override void Update()
    {
        base.Update();

        // While the robot is recharging, the card is refreshed whenever the time reported by
        // UpdateEnergyBar has reached zero or below, so the shown energy follows the robot's
        // actual energy.
        if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
        {
            if (UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
            {
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            }
        }
    }

    public void GetAllHandler()
    {
        // Each path is fixed in the popup hierarchy; if one is missing, transform.Find returns
        // null and the chained call throws.
        base.GetAllHandler();
        // Fight Prefab
        defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
        roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
        surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
        timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
        bossFightPrefab = transform.Find("fightinfo/fightType/boss_fight").gameObject;

        m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
        // Fight Button
        m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();

        m_restrictionRobotRequired = transform.Find("fightinfo/restriction_robot_required").GetComponent<SpriteText>();

        // Difficulty
        m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
        m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();

        // Title
        m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
        m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
        // Rewards
        m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
        m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();

        // Description
        m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();

        // Player
        Transform playerInfo = transform.Find("fightinfo/panel_1/player_card");
        m_playerData = new RobotDataFightInfo(playerInfo, true);

        // Opponent
        Transform opponentInfo = transform.Find("fightinfo/panel_1/opponent_card");
        m_opponentData = new RobotDataFightInfo(opponentInfo, false);

        // GameObject.Find searches the whole scene by name, so these containers live outside the
        // popup.
        Transform robotContainer_trans = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = robotContainer_trans.Find("robot");
        m_oppRobotParent = robotContainer_trans.Find("opponent_robot");

        Transform robotCameraContainer_trans = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = robotCameraContainer_trans.Find("MyRobotCamera");
        m_opponentRobotCamera = robotCameraContainer_trans.Find("OpponentCamera");

        // Tapping the background and tapping the close button both close the popup.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
        m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_VERSUS.ToString()], 0.6f, Globals.SFXVol);
        }

        // Re-arms the fight button each time the popup opens, because FightButtonDelegate sets
        // this flag and never clears it.
        m_bIsFightButtonPressed = false;

        // ShowFightInfo must come first because it sets the node indices and m_opponentRobot,
        // which LoadOpponentRobot and UpdateScreen read.
        ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();
        UpdateScreen();

        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd();
        }
    }

    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);

        // Brings the user data screen back and removes both spawned models, so the next ShowScreen
        // starts with empty containers.
        MenuControllerObject.UserDataScreenObject.ShowScreen(false);

        // Clear Old Robot
        DeleteMyRobot();
        DeleteOpponentRobot();

        CustomHeyzap.HideBannerAd();

        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();

        GetComponent<BuffHandler>().SetBuffStatus();

        // Recomputes the player's rating from the selected robot before re-banding the difficulty.
        UpdatePlayerDifficulty();

        string robotName = m_restrictionModeManager.ConditionList[m_iSelectedNode].RobotName;

        // The fight is allowed only for the required robot or its "_se" variant; for a required
        // name "R", selections "R" and "R_se" pass. Otherwise the fight button is hidden and a
        // message naming the required robot is shown instead.
        if ((UserData.Instance.SelectedRobotName != robotName) && (UserData.Instance.SelectedRobotName != robotName + "_se"))
        {
            m_fightButton.gameObject.SetActive(false);
            m_restrictionRobotRequired.gameObject.SetActive(true);

            m_restrictionRobotRequired.Text = string.Format(GetTextById("restriction_robot_required"), GetTextById("robot_name_" + robotName));
        }
        else
        {
            m_fightButton.gameObject.SetActive(true);
            m_restrictionRobotRequired.gameObject.SetActive(false);
        }
    }

    public string BackScreenName()
    {
        base.BackScreenName();

        // Returns an empty string as this popup's back-screen name.
        return string.Empty;
    }

    private void CloseDoor()
    {
        // CloseTheDoor returns how long the door animation takes, and LoadGamePlay runs only after
        // that delay. Invoke finds the method by its name string, so renaming LoadGamePlay breaks
        // this call without a compile error.
        float delay = DoorSlider.Instance.CloseTheDoor();
        Invoke("LoadGamePlay", delay);
    }

    private void LoadGamePlay()
    {
        // Stores the arena in LoadLevel.NextLevel for the "Loading" scene to pick up.
        LoadLevel.NextLevel = m_currentFightDetails.Arena;
        Application.LoadLevel("Loading");
    }

    private void ShowFightInfo()
    {
        // GetNodeData must run first: every following setter indexes the manager's data by
        // m_iSelectedNode and m_iCurrentFightNumber.
        GetNodeData();
        SetFightType();
        SetFightCategory();
        SetGoldReward();

        // Setup robot data
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        // The opponent card builds the opponent from the fight data and returns it; that robot is
        // later spawned and placed in the opponent squad.
        m_opponentRobot = m_opponentData.SetRestrictionRobotData(m_currentFightDetails);

        // setup difficulty bar
        SetDifficultyLevel();
    }

    private void GetNodeData()
    {
        if (m_restrictionModeManager == null)
        {
            m_restrictionModeManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
        }

        m_iSelectedNode = Globals.SelectedRestrictionFight;
        // The manager reports which fight of this node comes next, and that index selects the
        // entry in NodeFightsData.
        m_iCurrentFightNumber = m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode);

        m_currentFightDetails = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber];
    }

    private void SetGoldReward()
    {
        int fightGoldReward = (m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].FightWinReward);
        // The bonus is the reward times the summed coin card bonus, rounded down; a reward of 1200
        // with a 0.15 bonus gives floor(180.0) = 180, shown as " +180".
        int researchBonus = Mathf.FloorToInt(fightGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));

        m_fightWinReward.Text = "∞ " + fightGoldReward.ToString("###,###,###");

        // The "###" custom format prints nothing for zero, so zero gets its own " +0" format;
        // 1234567 with the other format prints " +1,234,567".
        if (researchBonus == 0)
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +0") + "~";
        }
        else
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +###,###,###") + "~";
        }
    }

    private void SetFightType()
    {
        eFightType fightType = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].FightType;

        // Each case shows one icon, hides the rest and sets the short description; the icon's
        // button then opens the matching help bubble. A fight type with no case leaves the icons
        // and description from the previous showing.
        switch (fightType)
        {
            case eFightType.KO: // Default
                defaultFightPrefab.SetActive(true);
                defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
                m_fightDesc.Text = GetTextById("komode_short_desc");
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);

                break;
            case eFightType.ROUND: // Roundmode
                roundFightPrefab.SetActive(true);
                roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                m_fightDesc.Text = GetTextById("roundmode_short_desc");
                defaultFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);

                break;
            case eFightType.SURVIVE: // Survival
                surviveFightPrefab.SetActive(true);
                surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate);
                m_fightDesc.Text = GetTextById("survivalmode_short_desc");
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);

                break;
            case eFightType.TIME: // Time
                timeFightPrefab.SetActive(true);
                timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
                m_fightDesc.Text = GetTextById("timemode_short_desc");
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);

                break;
            case eFightType.BOSS:
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(true);
                // Boss fights reuse the round-mode description and RoundFightDelegate. The icon's
                // texture and alpha texture are loaded from "boss/other/" plus the boss name.
                m_fightDesc.Text = GetTextById("roundmode_short_desc");
                string bossName = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].BossName;
                bossFightPrefab.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/other/" + bossName);
                bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("boss/other/" + bossName + "_Alpha"));
                bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                break;
        }
    }

    private void SetFightCategory()
    {
        // Shows the fight number one-based, so index 0 appears as fight 1.
        m_fightTitle.Text = string.Format(GetTextById("restriction_fight_title"), (m_iCurrentFightNumber + 1));
    }

    private void SetDifficultyLevel()
    {
        // Player rating
        float playerRating = m_playerData.GetRobotRating();

        // Opponent rating
        float opponentRating = m_opponentData.GetRobotRating();

        // Calculating difficulty
        float difficultyOffset = 0f;

        // Player robot rating
        playerRating = (difficultyOffset == 0) ? playerRating : playerRating + (UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * difficultyOffset);
        // With difficultyOffset at 0, this line and the one above leave playerRating unchanged; a
        // nonzero offset would add both damage stats scaled by it.
        playerRating = (difficultyOffset == 0) ? playerRating : playerRating + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * difficultyOffset);

        // Opponent robot rating
        difficultyOffset = 0f;
        // The opponent offset is also 0, so the opponent's rating passes through unchanged here as
        // well.
        opponentRating = (difficultyOffset == 0) ? opponentRating : opponentRating + (m_opponentRobot.Stats.LightDamage.CurrentValue * difficultyOffset);
        opponentRating = (difficultyOffset == 0) ? opponentRating : opponentRating + (m_opponentRobot.Stats.HeavyDamage.CurrentValue * difficultyOffset);

        // Calculating difficluty ratio, positive difficulty means player rating is lesser than that of opponent
        float ratio = (opponentRating - playerRating);
        
        // Bands are relative to the opponent's rating: below -5% is easy, -5% to 20% is medium,
        // 20% to 45% is hard, and anything above is extreme. For an opponent rated 1000, a player
        // at 1100 gives -100 (easy), at 900 gives 100 (medium), at 700 gives 300 (hard), and at
        // 500 gives 500 (extreme). The bar fills to 0.25, 0.5, 0.75 or 1 in green, yellow, orange
        // or red.
        if (ratio < (opponentRating * -0.05f))
        {
            m_difficultyBar.Value = 0.25f;
            m_difficultyBar.SetColor(new Color(0f / 255f, 255f / 255f, 0f / 255f, 255f / 255f));
            m_difficultyText.Text = GetTextById("difficulty_easy");
            m_eDifficulty = eDifficulty.EASY;
        }
        else if ((ratio >= (opponentRating * -0.05f)) && (ratio < (opponentRating * 0.2f)))
        {
            m_difficultyBar.Value = 0.5f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 255f / 255f, 0f / 255f, 255f / 255f));
            m_difficultyText.Text = GetTextById("difficulty_medium");
            m_eDifficulty = eDifficulty.MEDIUM;
        }
        else if ((ratio >= (opponentRating * 0.2f)) && (ratio < (opponentRating * 0.45f)))
        {
            m_difficultyBar.Value = 0.75f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 0.49f, 0f / 255f, 255f / 255f));
            m_difficultyText.Text = GetTextById("difficulty_hard");
            m_eDifficulty = eDifficulty.HARD;
        }
        else
        {
            m_difficultyBar.Value = 1f;
            m_difficultyBar.SetColor(new Color(255f / 255f, 0f / 255f, 0f / 255f, 255f / 255f));
            m_difficultyText.Text = GetTextById("difficulty_extreme");
            m_eDifficulty = eDifficulty.EXTREME;
        }
    }

    private void UpdatePlayerDifficulty()
    {
        // Refreshes the card's rating from the current selection before re-banding, so the bar
        // follows robot changes.
        m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);

        SetDifficultyLevel();
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_HOME_EXIT.ToString()], Globals.SFXVol, false);
        }

        MenuControllerObject.HidePopupScreen();
        CustomHeyzap.HideBannerAd();
    }

    private void SelectRobotDelegate(IUIObject obj)
    {
        // Takes the new robot name from the tapped object's "robotname" label, then refreshes the
        // card, difficulty, 3D model and fight button for that robot.
        string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
        UserData.Instance.SelectedRobotName = robotName;

        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);

        SetDifficultyLevel();

        LoadMyRobot();
        UpdateScreen();
    }
    private void FightButtonDelegate(IUIObject obj)
    {
        // Every press is logged, even one that goes on to the energy popup.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button");

        // With no energy, the refill popup opens and nothing is launched.
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
            }

            MenuControllerObject.ShowMiniPopupScreen(MenuControllerClass.eMiniPopupName.EnergyRefillPopUp.ToString());
        }
        else
        {
            if (!m_bIsFightButtonPressed)
            {
                m_bIsFightButtonPressed = true;

                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_FIGHT_BUTTON.ToString()], Globals.SFXVol, false);
                }

                if (AudioManager.acBGMusic != null)
                {
                    StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
                }

                // Gameplay reads the fight setup from these Globals once the new scene has loaded.
                Globals.FightType = m_currentFightDetails.FightType;
                Globals.FightTime = m_currentFightDetails.FightTime;

                // Each squad holds exactly one robot: the selected robot against the opponent
                // built for this fight.
                Globals.PlayerSquad.Clear();
                Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);

                Globals.OpponentSquad.Clear();
                Globals.OpponentSquad.Add(m_opponentRobot);

                // The AI file comes from the fight type and the difficulty computed on this screen.
                Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, m_eDifficulty);
                Globals.AIParameters.SmartLevelUpPoints = m_currentFightDetails.SmartLevelUpPoints;
                Globals.AIParameters.SmartLevelDownPoints = m_currentFightDetails.SmartLevelDownPoints;

                // Fades out and then calls CloseDoor, which waits for the door animation before
                // loading the level.
                MenuControllerObject.FadeIn(false, CloseDoor);

                // Spends one energy and shows the new value on the card right away.
                UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

                // Replaces any pending battery-full notification with one timed to fire when the
                // battery is full again, counted from now.
                if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
                {
                    CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full);
                    DateTime dt = DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
                    string notificationMsg = string.Format(GetTextByTextID("robot_battery_full"), GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));
                    CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full, notificationMsg, dt, "ironkill_notification_sound", 1, "noimage", true);
                }
            }            
        }

        // The banner is destroyed on every press, including presses that only open the energy
        // popup.
        CustomHeyzap.DestroyBannerAd();

    }

    private void DefaultFightDelegate(IUIObject obj)
    {
        // The four fight-type delegates differ only in the help text they show.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
        }

        // Show help on default fight
        if (Globals.CheatEnabled)
        {
            WinFight();
            return;
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4f);
    }

    private void RoundFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
        }

        // Show help on round fight
        if (Globals.CheatEnabled)
        {
            WinFight();
            return;
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4f);
    }

    private void SurviveFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
        }

        // Show help on survival fight
        if (Globals.CheatEnabled)
        {
            WinFight();
            return;
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4f);
    }

    private void TimeFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
        }

        // Show help on time fight
        if (Globals.CheatEnabled)
        {
            WinFight();
            return;
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4f);
    }

    private void DifficultyInfoButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_BUTTON_TAP_QUICK.ToString()], Globals.SFXVol, false);
        }

        // The bubble text follows the band set by the last SetDifficultyLevel call.
        switch (m_eDifficulty)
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

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // A layer set on a parent does not pass to its children in Unity, so the layer is applied
        // to the whole hierarchy depth-first.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    private void DeleteMyRobot()
    {
        // Only the first child is removed. Destroy takes effect at the end of the frame, so the
        // old model still counts as a child until then.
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
        DeleteMyRobot();

        // The resource path is "robots/<name>/<name>", with "_lo" appended on low-detail devices.
        string robotName = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
        if (Globals.IsLDDevice)
        {
            robotName += "_lo";
        }

        // Loads the robot prefab from the main bundle and creates a copy of it.
        Transform tempRobot = Instantiate(CustomResources.Load(robotName, typeof(Transform), TorriMexAB.mainBundle) as Transform);

        ChangeLayersRecursively(tempRobot, "MyRobotInfo");

        tempRobot.name = UserData.Instance.SelectedRobotName;

        tempRobot.parent = m_robotParent;
        tempRobot.localPosition = Vector3.zero;
        // The player model turns 135 degrees and the opponent 40 degrees, so the two face each
        // other.
        tempRobot.localRotation = Quaternion.Euler(0f, 135f, 0f);
        tempRobot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;

        // The robot's camera is placed at the model's "camera_node", then moved 2.5 units along
        // -z; the opponent camera uses +z instead.
        Transform camTrans = Utility.FindTransform(tempRobot, "camera_node");
        m_myRobotCamera.position = camTrans.position;
        m_myRobotCamera.position += new Vector3(0.1f, 0, -2.5f);

        // play style animation
        string idleAnim = "stylepose";

        Animation anim = tempRobot.GetComponent<Animation>();

        if (anim == null)
        {
            anim = tempRobot.gameObject.AddComponent<Animation>();
        }

        // The clip path uses StateManagerDataName rather than the robot name, for example
        // "robots/S/animation/S@stylepose" for a state name S.
        string resPath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + idleAnim;

        anim.AddClip(CustomResources.Load(resPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, idleAnim);
        anim.Play(idleAnim);

        MeshRenderer[] meshRender = tempRobot.GetComponentsInChildren<MeshRenderer>();
        
        for (int i = 0; i < meshRender.Length; i++)
        {
            // Enables light probes on every mesh of the model.
            meshRender[i].useLightProbes = true;
        }

        // Passes the "boss" object name to Utility.DisableObjectWithName for the player's model
        // only.
        Utility.DisableObjectWithName(tempRobot, "boss");
    }

    private void LoadOpponentRobot()
    {
        DeleteOpponentRobot();

        // Needs m_opponentRobot from ShowFightInfo, so it must run after that call.
        string robotName = m_opponentRobot.Name;

        string robotNamePath = "robots/" + robotName + "/" + robotName;
        if (Globals.IsLDDevice)
        {
            robotNamePath += "_lo";
        }

        Transform tempRobot = Instantiate(CustomResources.Load(robotNamePath, typeof(Transform), TorriMexAB.mainBundle) as Transform);

        ChangeLayersRecursively(tempRobot, "OpponentInfo");

        tempRobot.name = robotName;

        tempRobot.parent = m_oppRobotParent;
        tempRobot.localPosition = Vector3.zero;
        tempRobot.localRotation = Quaternion.Euler(0f, 40f, 0f);
        tempRobot.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;

        Transform camTrans = Utility.FindTransform(tempRobot, "camera_node");
        m_opponentRobotCamera.position = camTrans.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0, 2.5f);

        // play style animation
        string idleAnim = "stylepose";

        Animation anim = tempRobot.GetComponent<Animation>();

        if (anim == null)
        {
            anim = tempRobot.gameObject.AddComponent<Animation>();
        }

        string resPath = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + idleAnim;
        
        anim.AddClip(CustomResources.Load(resPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, idleAnim);
        anim.Play(idleAnim);

        MeshRenderer[] meshRender = tempRobot.GetComponentsInChildren<MeshRenderer>();
        
        for (int i = 0; i < meshRender.Length; i++)
        {
            meshRender[i].useLightProbes = true;
        }
    }

    private void WinFight()
    {
    }

    public void GiveFullEnergyToPlayer()
    {
        // Refreshes the card from the robot's current energy.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }

    public void GiveEnergyToPlayer()
    {
        // The card shows one more than the robot's CurrentEnergy.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy + 1);
    }
}
