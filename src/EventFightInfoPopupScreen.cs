/*
 * Shows the pre-fight popup for the current event fight. It reads the event entry for
 * EventManager's current fight level and fills in the fight type panel, title, gold reward and the
 * player and opponent cards. It rates the match from easy to extreme and places 3D models of both
 * robots under scene holders with their own cameras. GetAllHandler runs from Awake and caches
 * every child widget and button delegate, so it must run before ShowScreen. The fight button
 * copies the fight settings, both robots and the AI choice into Globals, spends one energy point
 * and closes the door before the Loading scene is loaded; HideScreen destroys both models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventFightInfoPopupScreen : PopupBase, IMenuScreen {
    /// <summary>
    /// Panels for the five fight types; each case of SetFightType activates one of them and hides
    /// the other four.
    /// </summary>
    GameObject defaultFightPrefab;
    GameObject roundFightPrefab;
    GameObject surviveFightPrefab;
    GameObject timeFightPrefab;
    GameObject bossFightPrefab;
    /// <summary>
    /// Card prefab loaded from Resources and cloned once per entry by CreateCard and
    /// CreateOpponentCard.
    /// </summary>
    GameObject robotCardPrefab;

    /// <summary>
    /// Background button; it shares CloseButtonDelegate with the close button, so tapping it closes
    /// the popup the same way.
    /// </summary>
    UIButton m_trans;
    UIButton m_closeButton;
    UIButton m_fightButton;
    /// <summary>
    /// Background buttons of the two robot list overlays; each hides only its own overlay and
    /// leaves the popup open.
    /// </summary>
    UIButton m_robotListTrans;
    UIButton m_openRobotListButton;
    UIButton m_opponentRobotListTrans;
    /// <summary>
    /// Opens the full robot list for choosing the opponent; GetAllHandler hides it unless
    /// Globals.CheatEnabled is set.
    /// </summary>
    UIButton m_openOpponentRobotListButton;
    SpriteText m_fightTitle;
    SpriteText m_fightWinReward;
    SpriteText m_researchBonus;
    SpriteText m_difficultyText;
    UIButton m_difficltyInfoButton;
    SpriteText m_fightDesc;

    UIProgressBar m_difficultyBar;
    UIScrollList m_robotScrollList;
    UIScrollList m_oppRobotsScrollList;

    /// <summary>
    /// Card views for the two fighters; SetDifficultyLevel reads its ratings from these cards, not
    /// from the robots.
    /// </summary>
    RobotDataFightInfo m_playerData;
    RobotDataFightInfo m_opponentData;
    float m_OpponentRating = 0f;
    GameObject m_robotListScreen;
    GameObject m_oppRobotListScreen;
    /// <summary>
    /// Opponent for this fight, set from the event data in ShowFightInfo or replaced from the
    /// opponent list, and placed in Globals.OpponentSquad when the fight starts.
    /// </summary>
    RobotInfo m_opponentRobot;
    /// <summary>
    /// Set by the first accepted fight tap so that repeated taps during the fade and door
    /// transition don't start the fight twice; ShowScreen clears it.
    /// </summary>
    bool m_bIsFightButtonPressed;
    /// <summary>
    /// Last band computed by SetDifficultyLevel; it picks the AI file when the fight starts and the
    /// text of the difficulty help bubble.
    /// </summary>
    eDifficulty m_eDifficulty;
    /// <summary>
    /// Scene holders for the two 3D models; the Delete methods remove only their first child.
    /// </summary>
    Transform m_robotParent;
    Transform m_oppRobotParent;
    /// <summary>
    /// Cameras moved next to each model's camera_node whenever a model is loaded.
    /// </summary>
    Transform m_myRobotCamera;
    Transform m_opponentRobotCamera;
    
    protected override void Awake()
    {
        // GetAllHandler runs here in Awake, so every cached reference and delegate exists before
        // ShowScreen or Update first uses them.
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    protected override void Start () 
    {
        base.Start();
    }
    
    // Update is called once per frame
    protected override void Update ()
    {
        base.Update();

        // While the selected robot's energy is recharging, UpdateEnergyBar is polled every frame;
        // once it reports no time left, the player card is refreshed with the new energy value.
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == false)
        {
            TimeSpan timeleft = UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar();
            if (timeleft.TotalSeconds <= 0)
            {
                // Update Energy bar
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            }
        }
    }

    public void GetAllHandler()
    {
        base.GetAllHandler();

        // Each lookup assumes the path exists: Transform.Find returns null for a missing child,
        // and the following .gameObject or GetComponent call then throws, so renaming a child in
        // the prefab needs the matching path changed here.
        defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
        roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
        surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
        timeFightPrefab = transform.Find ("fightinfo/fightType/timebased_fight").gameObject;
        bossFightPrefab = transform.Find ("fightinfo/fightType/boss_fight").gameObject;
        robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;
        
        m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
        m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
        m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
        m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();
        m_opponentRobotListTrans = transform.Find("fightinfo/opponent_list_screen/trans").GetComponent<UIButton>();
        m_openOpponentRobotListButton = transform.Find("fightinfo/panel_1/opponentRobotlist_button").GetComponent<UIButton>();
        m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();

        m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();
        m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
        m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
        m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
        m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
        m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();
        m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
        m_oppRobotListScreen = transform.Find("fightinfo/opponent_list_screen").gameObject;
        m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
        m_oppRobotsScrollList = m_oppRobotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
        
        Transform playerStatsHolder = transform.Find("fightinfo/panel_1/player_card");
        // The second argument differs between the two cards: true for the player card, false for
        // the opponent card.
        m_playerData = new RobotDataFightInfo(playerStatsHolder, true);
        
        Transform opponentStatsHolder = transform.Find("fightinfo/panel_1/opponent_card");
        m_opponentData = new RobotDataFightInfo(opponentStatsHolder, false);

        // These holders are found with GameObject.Find across the whole scene, not under this
        // popup, so the scene must contain 3DRobotInfo and 3DRobotCam when Awake runs.
        Transform robotInfoParent = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = robotInfoParent.Find("robot").transform;
        m_oppRobotParent = robotInfoParent.Find("opponent_robot").transform;

        Transform robotCamParent = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = robotCamParent.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = robotCamParent.Find("OpponentCamera").transform;
        
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
        m_opponentRobotListTrans.SetValueChangedDelegate(CloseOpponentRobotListDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
        m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
        m_openOpponentRobotListButton.SetValueChangedDelegate(OpenOpponenetRobotListButtonDelegate);
        if(!Globals.CheatEnabled)
        {
            m_openOpponentRobotListButton.gameObject.SetActive(false);
        }
        m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
    }
    
    public void ShowScreen (bool immidiate = false)
    {
        base.ShowScreen (immidiate);

        // The sound plays only once the UI sound table has entries; the same check comes before
        // each sound in this class.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClipDelayed (UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
        }
        
        // Clears state left from an earlier showing: the fight tap guard and both list overlays.
        m_bIsFightButtonPressed = false;
        m_robotListScreen.SetActive (false);
        m_oppRobotListScreen.SetActive (false);
        
        // Order matters: ShowFightInfo sets m_opponentRobot, and LoadOpponentRobot reads its name,
        // scale and data name.
        ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();
        // The robot list button shows only when there is another owned robot to switch to; with
        // one robot or none it is hidden.
        if (UserData.Instance.OwnedRobots.Count <= 1)
        {
            m_openRobotListButton.gameObject.SetActive(false);
        }
        else
        {
            m_openRobotListButton.gameObject.SetActive(true);
        }
        // Recomputes the player rating and the difficulty after the cards have been filled.
        UpdateScreen();
        // The banner is requested only while non-incentive ads are enabled.
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd (string.Empty);
        }
    }
    
    public bool HideScreen (bool immidiate = false)
    {
        // Destroys both 3D models, shows the user data screen again and hides the banner; the
        // return value is always true.
        base.HideScreen (immidiate);
        DeleteMyRobot();
        DeleteOpponentRobot();
        MenuControllerObject.UserDataScreenObject.ShowScreen (false);
        CustomHeyzap.HideBannerAd();
        return true;
    }

    public void UpdateScreen ()
    {
        base.UpdateScreen ();
        // Reads the BuffHandler on this same object, so the popup must carry one.
        this.GetComponent<BuffHandler> ().SetBuffStatus ();
        UpdatePlayerDifficulty ();
    }
    
    public string BackScreenName ()
    {
        base.BackScreenName ();
        // The popup names no back screen.
        return string.Empty;
    }
    
    void CloseDoor()
    {
        // CloseTheDoor returns how long the door takes to close; LoadGamePlay is scheduled by name
        // after that delay, so renaming LoadGamePlay breaks this Invoke without a compile error.
        float timeleft = DoorSlider.Instance.CloseTheDoor ();
        Invoke ("LoadGamePlay", timeleft);
    }
    
    void LoadGamePlay()
    {
        // CurrentEventFightLevel is one-based, so level 1 reads element 0 of the event list; the
        // arena is stored for the Loading scene, which is loaded next.
        LoadLevel.NextLevel = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].Arena;
        Application.LoadLevel ("Loading");
    }

    void InitRobotScrollList()
    {
        // The player list is rebuilt each time it opens. The selected robot's card comes first,
        // followed by the owned robots in the order OwnedRobotWithSorting returns.
        m_robotScrollList.ClearList (true);

        CreateCard (UserData.Instance.SelectedRobotName);
        
        List<RobotRatingStruct> sortedRobotRatingList;
        UserData.Instance.OwnedRobotWithSorting (out sortedRobotRatingList);
        
        for (int i = 0; i < sortedRobotRatingList.Count; ++i)
        {
            CreateCard (sortedRobotRatingList[i].RobotName);
        }
    }

    void CreateCard (string robotName)
    {
        // Each card is added and positioned right away; its card_holder button calls
        // SelectRobotDelegate, which reads the name back from the card's robotname text.
        GameObject robotcard = (GameObject)Instantiate(robotCardPrefab);
        m_robotScrollList.AddItem (robotcard);
        m_robotScrollList.PositionItems();
        
        UIButton cardTrans = robotcard.transform.Find("robot_card/card_holder").GetComponent <UIButton>() as UIButton;
        cardTrans.SetValueChangedDelegate (SelectRobotDelegate);
        // This RobotDataFightInfo only fills the card's first child with the robot's data and is
        // not kept.
        RobotDataFightInfo playerData = new RobotDataFightInfo(robotcard.transform.GetChild(0), true);
        playerData.SetPlayerRobotData (new PlayerRobot(robotName, false));
    }

    void InitOpponentRobotScrollList()
    {
        if (m_oppRobotsScrollList.Count <= 0)
        {
            CreateOpponentCard (m_opponentRobot.Name);
            
            List<string> robotList = new List<string> ();
            robotList.AddRange (RobotDataReader.Instance.GetRobotsList (eTierType.TIER_I));
            robotList.AddRange (RobotDataReader.Instance.GetRobotsList (eTierType.TIER_II));
            robotList.AddRange (RobotDataReader.Instance.GetRobotsList (eTierType.TIER_III));
            robotList.AddRange (RobotDataReader.Instance.GetRobotsList (eTierType.TIER_IV));
            
            for (int i = 0; i < robotList.Count; ++i)
            {
                CreateOpponentCard (robotList[i]);
            }
        }
    }
    
    void CreateOpponentCard (string robotName)
    {
        GameObject robotcard = (GameObject)Instantiate(robotCardPrefab);
        m_oppRobotsScrollList.AddItem (robotcard);
        m_oppRobotsScrollList.PositionItems();
        
        UIButton cardTrans = robotcard.transform.Find("robot_card/card_holder").GetComponent <UIButton>() as UIButton;
        // Same card layout as CreateCard, but a tap selects the opponent, and the card shows
        // RobotInfo data built from the name alone.
        cardTrans.SetValueChangedDelegate (SelectOpponentRobotDelegate);
        RobotDataFightInfo playerData = new RobotDataFightInfo(robotcard.transform.GetChild(0), true);
        playerData.SetOpponentRobotData (new RobotInfo (robotName));
    }

    void ShowFightInfo()
    {
        SetFightType();
        SetFightCategory();
        SetGoldReward ();
        
        m_playerData.SetPlayerRobotData (UserData.Instance.SelectedRobot);
        // The opponent comes from the current level's event entry (index level minus one);
        // SetDifficultyLevel needs both cards filled, so it runs last.
        m_opponentRobot = m_opponentData.SetEventOpponentRobotData (EventManager.Instance.CurrentEventFightLevel - 1);
        SetDifficultyLevel ();
    }

    void SetGoldReward ()
    {
        int winReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightWinReward;
        // The bonus is the win reward times the coin bonus from SupportCardManager, rounded down:
        // a reward of 1000 with a bonus of 0.15 gives 150.
        int bonusReward = Mathf.FloorToInt (winReward * SupportCardManager.Instance.GetAllCardsBonus (string.Empty, eCardCategory.COINS));
        
        // For 1234567 the format gives 1,234,567, using the current culture's group separator.
        m_fightWinReward.Text = "∞ " + winReward.ToString ("###,###,###");
        // Zero needs its own format because .NET prints nothing for 0 when a format has only #
        // placeholders; " +0" makes the zero visible.
        if (bonusReward == 0)
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + bonusReward.ToString (" +0") + "~";
        }
        else
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + bonusReward.ToString (" +###,###,###") + "~";
        }
    }

    void SetFightType()
    {
        // Each case shows one type panel, hides the rest, sets the short description and hooks the
        // panel's tap handler.
        eFightType fightType = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightType;

        switch (fightType)
        {
            case eFightType.KO:
                defaultFightPrefab.SetActive(true);
                defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
                m_fightDesc.Text = GetTextById("komode_short_desc");
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            case eFightType.ROUND:
                roundFightPrefab.SetActive(true);
                roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                m_fightDesc.Text = GetTextById("roundmode_short_desc");
                defaultFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            case eFightType.SURVIVE:
                surviveFightPrefab.SetActive(true);
                surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate);
                m_fightDesc.Text = GetTextById("survivalmode_short_desc");
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            case eFightType.TIME:
                timeFightPrefab.SetActive(true);
                timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
                m_fightDesc.Text = GetTextById("timemode_short_desc");
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            // The boss case reuses the round-mode description and RoundFightDelegate, and loads
            // the panel's main texture and its _AlphaTex companion from boss/other/ plus the boss
            // name, the second with _Alpha appended.
            case eFightType.BOSS:
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(true);
                m_fightDesc.Text = GetTextById("roundmode_short_desc");
            
                string bossName = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].BossName;
                bossFightPrefab.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossName) as Texture;
                bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossName + "_Alpha") as Texture);
                bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                break;
        }
    }

    void SetFightCategory()
    {
        // The title is the localized event fight label followed by the one-based level, so level 3
        // shows the label then " 3".
        m_fightTitle.Text = GetTextById("event_fight_text") + " " + EventManager.Instance.CurrentEventFightLevel;
    }

    void SetDifficultyLevel()
    {
        float playerRating = m_playerData.GetRobotRating();
        float opponetRating = m_opponentData.GetRobotRating();
        
        float conditionalBonus = 0f;
        if (conditionalBonus != 0)
        {
            playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * conditionalBonus;
            playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * conditionalBonus;
        }
        
        conditionalBonus = 0f;
        if (conditionalBonus != 0)
        {
            opponetRating += m_opponentRobot.Stats.LightDamage.CurrentValue * conditionalBonus;
            opponetRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue * conditionalBonus;
        }
        
        // The bands are fractions of the opponent rating. With an opponent rating of 100, a player
        // at 110 gives -10, below -5, so EASY; a player at 100 gives 0, MEDIUM; 70 gives 30, HARD;
        // 50 gives 50, EXTREME.
        float difference = opponetRating - playerRating;
        
        // Each band sets the bar fill (0.25, 0.5, 0.75 or 1), its colour, the label and
        // m_eDifficulty together, so the bar shown and the AI choice made at fight time come from
        // the same band.
        if (difference < opponetRating * -0.05f)
        {
            m_difficultyBar.Value = 0.25f;
            m_difficultyBar.SetColor (new Color (0f, 1f, 0f, 1f)); // green
            m_difficultyText.Text = GetTextById ("difficulty_easy");
            m_eDifficulty = eDifficulty.EASY;
        }
        else if (difference >= opponetRating * -0.05f && difference < opponetRating * 0.2f)
        {
            m_difficultyBar.Value = 0.5f;
            m_difficultyBar.SetColor (new Color (1f, 1f, 0f, 1f)); // yellow
            m_difficultyText.Text = GetTextById ("difficulty_medium");
            m_eDifficulty = eDifficulty.MEDIUM;
        }
        else if (difference >= opponetRating * 0.2f && difference < opponetRating * 0.45f)
        {
            m_difficultyBar.Value = 0.75f;
            m_difficultyBar.SetColor (new Color (1f, 0.49f, 0f, 1f)); // orange
            m_difficultyText.Text = GetTextById ("difficulty_hard");
            m_eDifficulty = eDifficulty.HARD;
        }
        else
        {
            m_difficultyBar.Value = 1;
            m_difficultyBar.SetColor (new Color (1f, 0f, 0f, 1f)); // red
            m_difficultyText.Text = GetTextById ("difficulty_extreme");
            m_eDifficulty = eDifficulty.EXTREME;
        }
    }
    
    void UpdatePlayerDifficulty()
    {
        // The player card's rating is refreshed first because SetDifficultyLevel reads the rating
        // from the card.
        m_playerData.UpdatePlayerRating (UserData.Instance.SelectedRobot);
        SetDifficultyLevel ();
    }
    
    void CloseButtonDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        // Closes the popup through the menu controller and hides the banner.
        MenuControllerObject.HidePopupScreen ();
        CustomHeyzap.HideBannerAd();
    }
    
    void CloseRobotListDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        m_robotListScreen.SetActive (false);
    }
    
    void CloseOpponentRobotListDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        m_oppRobotListScreen.SetActive (false);
    }
    
    void SelectRobotDelegate (IUIObject obj)
    {
        // The tapped object is the card's card_holder button, and the robot name is read from its
        // robotname child text, so that label must hold the exact robot name.
        string robotName = obj.transform.Find ("robotname").GetComponent<SpriteText>().Text;
        // The selection is stored on UserData; after that the card, the difficulty and the 3D
        // model are refreshed from the selected robot.
        UserData.Instance.SelectedRobotName = robotName;
        m_playerData.SetPlayerRobotData (UserData.Instance.SelectedRobot);
        
        m_robotListScreen.SetActive (false);
        
        SetDifficultyLevel ();
        LoadMyRobot();
    }
    
    void SelectOpponentRobotDelegate (IUIObject obj)
    {
        string robotName = obj.transform.Find ("robotname").GetComponent<SpriteText>().Text;
        // The opponent is built from the name alone and replaces the event opponent for this
        // fight; the difficulty and model then follow.
        m_opponentRobot = new RobotInfo (robotName);
        m_opponentData.SetOpponentRobotData (m_opponentRobot);

        m_oppRobotListScreen.SetActive (false);
        
        SetDifficultyLevel ();
        LoadOpponentRobot();
    }
    
    void FightButtonDelegate (IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);
        // An out-of-energy robot opens the energy refill popup instead of starting the fight; the
        // guard flag stays unset, so the fight can still start after a refill.
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }
            
            MenuControllerObject.ShowMiniPopupScreen ("EnergyRefillPopUp");
        }
        else if (!m_bIsFightButtonPressed)
        {
            m_bIsFightButtonPressed = true;
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
            }
            
            if (AudioManager.acBGMusic != null)
            {
                StartCoroutine (AudioManager.StopByFaddingOut (AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
            }

            // Fight type, fight time and the AI level-point settings come from the current level's
            // event entry.
            Globals.FightType = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightType;
            Globals.FightTime = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightTime;
            
            // Each squad is cleared and then holds one robot.
            Globals.PlayerSquad.Clear();
            Globals.PlayerSquad.Add((RobotInfo)UserData.Instance.SelectedRobot);

            Globals.OpponentSquad.Clear();
            Globals.OpponentSquad.Add (m_opponentRobot);

            // The AI file is chosen from the fight type and the difficulty shown on this screen.
            Globals.AIParameters.AIFile = Utility.AIFile (Globals.FightType, m_eDifficulty);
            Globals.AIParameters.SmartLevelUpPoints = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].SmartLevelUpPoints;
            Globals.AIParameters.SmartLevelDownPoints = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].SmartLevelDownPoints;

            // The fade-in callback closes the door, which then schedules LoadGamePlay.
            MenuControllerObject.FadeIn (false, () => { CloseDoor(); });

            // One energy point is spent as soon as the fight is accepted, and the card shows the
            // new value right away.
            UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar (1);
            m_playerData.SetPlayerEnergy (UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            // If the battery isn't full now, any earlier full-battery notification is removed and
            // a new one is scheduled for now plus SecondsLeftToBatteryFull. The robot is named in
            // it by its localized robot_name_ text.
            if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == false)
            {
                CustomLocalNotificationManager.RemoveNotification (CustomLocalNotificationManager.eNotificationIds.robot_battery_full);
                DateTime fireTime = DateTime.Now.AddSeconds (UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
                string notificationMsg = string.Format (MenuBaseScreen.GetTextByTextID ("robot_battery_full"), MenuBaseScreen.GetTextByTextID ("robot_name_" + UserData.Instance.SelectedRobotName));
                CustomLocalNotificationManager.ScheduleLocalNotification (CustomLocalNotificationManager.eNotificationIds.robot_battery_full, notificationMsg, fireTime, "ironkill_notification_sound", 1, "noimage", true);
            }
        }
        // Runs on every fight tap, including the out-of-energy path.
        CustomHeyzap.DestroyBannerAd();
    } 
    
    void OpenRobotListButtonDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        // The list is rebuilt before its overlay is shown, and the items are positioned again once
        // the overlay is active.
        InitRobotScrollList ();
        m_robotListScreen.SetActive (true);
        m_robotScrollList.PositionItems();
    }
    
    void OpenOpponenetRobotListButtonDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        InitOpponentRobotScrollList ();
        m_oppRobotListScreen.SetActive (true);
        m_robotScrollList.PositionItems();
    }

    /// <summary>
    /// Tapping a fight type panel shows that mode's short description in a bubble, or calls
    /// WinFight instead when Globals.CheatEnabled is set; the round, survival and time handlers
    /// follow the same pattern.
    /// </summary>
    void DefaultFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        if(Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4);
        }
    }
    
    /// <summary>
    /// Also hooked to the boss panel.
    /// </summary>
    void RoundFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        if(Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4);
        }
    }
    
    void SurviveFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        if(Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4);
        }
    }
    
    void TimeFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        
        if(Globals.CheatEnabled)
        {
            WinFight();
        }
        else
        {
            HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4);
        }
    }
    
    void DifficultyInfoButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The text follows the last band set by SetDifficultyLevel.
        switch(m_eDifficulty)
        {
            case eDifficulty.EASY:
                HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4);
                break;
                
            case eDifficulty.MEDIUM:
                HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4);
                break;
                
            case eDifficulty.HARD:
                HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4);
                break;
                
            case eDifficulty.EXTREME:
                HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4);
                break;
        }
    }

    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Unity layers belong to each object and aren't inherited, so every child in the hierarchy
        // is set as well.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach(Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
    
    void DeleteMyRobot()
    {
        // Only the first child is destroyed, and Unity's Destroy takes effect at the end of the
        // frame, not immediately.
        if (m_robotParent.childCount > 0)
        {
            Destroy (m_robotParent.GetChild (0).gameObject);
        }
    }
    
    void DeleteOpponentRobot()
    {
        if (m_oppRobotParent.childCount > 0)
        {
            Destroy (m_oppRobotParent.GetChild (0).gameObject);
        }
    }
    
    void LoadMyRobot()
    {
        DeleteMyRobot();
        
        // Load Player Robot
        string robotName = UserData.Instance.SelectedRobotName;
        // The model path is robots/<name>/<name>, with _lo appended on devices flagged IsLDDevice;
        // a robot named X loads robots/X/X or robots/X/X_lo.
        string resourcePath = "robots/" + robotName + "/" + robotName;
        if(Globals.IsLDDevice)
        {
            resourcePath += "_lo"; 
        }
        Transform robot = (Transform) Instantiate(CustomResources.Load(resourcePath, typeof(Transform), TorriMexAB.mainBundle));
        // The whole model moves onto the MyRobotInfo layer before it is parented.
        ChangeLayersRecursively(robot, "MyRobotInfo");
        robot.name = robotName;
        robot.parent = m_robotParent;
        robot.localPosition = Vector3.zero;
        // The model is turned 135 degrees around Y and scaled evenly by ScaleMultipler, so a
        // multiplier of 1.2 scales every axis by 1.2.
        robot.localRotation = Quaternion.Euler(0, 135, 0);
        robot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
        
        Transform camNode = Utility.FindTransform(robot, "camera_node");
        // The camera starts at the model's camera_node and is shifted 0.1 on X and -2.5 on Z; the
        // opponent camera uses +2.5 on Z instead.
        m_myRobotCamera.position = camNode.position;
        m_myRobotCamera.position += new Vector3(0.1f, 0f, -2.5f);
        
        string animationName = "stylepose";
        Animation anim = robot.GetComponent<Animation>();
        // Models without an Animation component get one so that the stylepose clip can be added.
        if (anim == null)
        {
            anim = robot.gameObject.AddComponent<Animation>();
        }
        // The clip path uses StateManagerDataName, not the model name: a data name S gives
        // robots/S/animation/S@stylepose.
        string animResPath = "robots/" +  UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + animationName;
        anim.AddClip(CustomResources.Load(animResPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, animationName);
        anim.Play(animationName);
        
        MeshRenderer[] allrenderers = robot.GetComponentsInChildren<MeshRenderer>();
        for(int i = 0; i < allrenderers.Length; i++) 
        {
            allrenderers[i].useLightProbes = true;
        }

        // Utility.DisableObjectWithName is applied for "boss" on the player's model only;
        // LoadOpponentRobot has no such step.
        Utility.DisableObjectWithName(robot, "boss");
    }
    
    void LoadOpponentRobot()
    {
        // Mirrors LoadMyRobot with the opponent's name, scale and data name, the OpponentInfo
        // layer, a 40 degree turn and a camera offset of +2.5 on Z.
        DeleteOpponentRobot();
        
        // Load Opponent Robot
        string robotName = m_opponentRobot.Name;
        string resourcePath = "robots/" + robotName + "/" + robotName;
        if(Globals.IsLDDevice)
        {
            resourcePath += "_lo"; 
        }
        Transform opponentRobotInfo = (Transform) Instantiate(CustomResources.Load(resourcePath, typeof(Transform), TorriMexAB.mainBundle));
        ChangeLayersRecursively(opponentRobotInfo, "OpponentInfo");
        opponentRobotInfo.name = robotName;
        opponentRobotInfo.parent = m_oppRobotParent;
        opponentRobotInfo.localPosition = Vector3.zero;
        opponentRobotInfo.localRotation = Quaternion.Euler(0, 40, 0);
        opponentRobotInfo.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;
        
        Transform camNode = Utility.FindTransform(opponentRobotInfo, "camera_node");
        m_opponentRobotCamera.position = camNode.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0f, 2.5f);
        
        string animationName = "stylepose";
        Animation anim = opponentRobotInfo.GetComponent<Animation>();
        if (anim == null)
        {
            anim = opponentRobotInfo.gameObject.AddComponent<Animation>();
        }
        string animResPath = "robots/" +  m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot. StateManagerDataName + "@" + animationName;
        anim.AddClip(CustomResources.Load(animResPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, animationName);
        anim.Play(animationName);
        
        MeshRenderer[] allrenderers = opponentRobotInfo.GetComponentsInChildren<MeshRenderer>();
        for(int i = 0; i < allrenderers.Length; i++) 
        {
            allrenderers[i].useLightProbes = true;
        }
    }

    void WinFight()
    {
    }
    
    public void GiveFullEnergyToPlayer()
    {
        // Shows the robot's stored current energy on the player card.
        m_playerData.SetPlayerEnergy (UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }
    
    public void GiveEnergyToPlayer()
    {
        // Shows one more than the robot's CurrentEnergy on the card; only the display is set here,
        // not the stored energy.
        m_playerData.SetPlayerEnergy (UserData.Instance.SelectedRobot.CurrentEnergy + 1);
    }
}
