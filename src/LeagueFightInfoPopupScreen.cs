/*
 * Shows a league fight's details before the player starts it: the fight type badge, stars already
 * earned, gold, gem and boss rewards, a player card and an opponent card, both 3D models and a
 * difficulty rating. Awake caches every child handle and wires the button delegates through
 * GetAllHandler. ShowScreen then runs ShowFightInfo, which assigns m_opponentRobot and the card
 * ratings, before LoadOpponentRobot, UpdateScreen and the difficulty code read them.
 * SetDifficultyLevel writes Globals.FightDifficuty, which the difficulty tooltip and the fight
 * launch both read. Pressing fight fills the Globals fight setup, spends one energy, closes the
 * door and loads the Loading scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Several base members are hidden with new rather than overridden, so which version runs depends
/// on the static type of the reference used to call them.
/// </summary>
public class LeagueFightInfoPopupScreen : PopupBase, IMenuScreen 
{
    /// <summary>
    /// These six badges are scene children found by path in GetAllHandler, not loaded assets.
    /// SetFightType turns one of them on and the other five off for each fight type it handles.
    /// </summary>
    private GameObject tutorialFightPrefab;
    private GameObject defaultFightPrefab;
    private GameObject roundFightPrefab;
    private GameObject surviveFightPrefab;
    private GameObject timeFightPrefab;
    private GameObject bossFightPrefab;
    /// <summary>
    /// The only asset loaded from Resources here; CreateCard instantiates one copy per robot shown
    /// in the list.
    /// </summary>
    private GameObject robotCardPrefab;

    /// <summary>
    /// Both this backdrop button and m_closeButton route to CloseButtonDelegate, while
    /// m_robotListTrans only closes the robot list overlay.
    /// </summary>
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_fightButton;  
    private UIButton m_robotListTrans;
    private UIButton m_openRobotListButton;

    private SpriteText m_fightTitle;  
    private SpriteText m_fightWinReward;
    private SpriteText m_researchBonus;
    private SpriteText m_starReward;
    private SpriteText m_bonusReward;
    private SpriteText m_difficultyText;
    private UIButton m_difficltyInfoButton;
    private SpriteText m_fightDesc;
    
    private UIProgressBar m_difficultyBar;

    private Transform stars;
    private UIScrollList m_robotScrollList;

    /// <summary>
    /// Card helpers built over player_card and opponent_card. The second constructor argument is
    /// true for player-side cards, including the list cards made in CreateCard, and false only for
    /// the opponent card.
    /// </summary>
    private RobotDataFightInfo m_playerData;
    private RobotDataFightInfo m_opponentData; 

    private float m_OpponentRating;
    
    private GameObject m_robotListScreen;

    /// <summary>
    /// Assigned only by ShowFightInfo. LoadOpponentRobot, UpdateScreen, FightButtonDelegate and
    /// GetRobotDelegate all dereference it, so ShowFightInfo has to run first.
    /// </summary>
    private RobotInfo m_opponentRobot;

    private GameObject m_fightButtonArrow;
    private GameObject m_healthBuffArrow;
      
    /// <summary>
    /// Stops a second tap from starting the launch sequence twice; ShowScreen clears it every time
    /// the popup opens.
    /// </summary>
    private bool m_bIsFightButtonPressed;

    /// <summary>
    /// Holders and cameras that live outside the popup in the scene; each holder keeps the current
    /// model as its child 0.
    /// </summary>
    private Transform m_robotParent;
    private Transform m_oppRobotParent;
    private Transform m_myRobotCamera;
    private Transform m_opponentRobotCamera;

    /// <summary>
    /// Cached by SetFightType. FightButtonDelegate passes BOSS on as ROUND.
    /// </summary>
    private eFightType m_fightType;

    /// <summary>
    /// Shown in place of the fight button when the opponent's generation differs from the selected
    /// robot's, see UpdateScreen.
    /// </summary>
    private SpriteText m_tierRobotRequired;
    private UIButton m_getRobot;
        
    protected override void Awake()
    {
        // Handles are cached in Awake so ShowScreen and every delegate can use them without
        // further lookups.
        base.Awake();
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();        
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        
        // While the selected robot is not full, the energy shown on the player card is redrawn
        // each time UpdateEnergyBar reports no time left, so a charge gained with the popup open
        // shows up without reopening it.
        if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
        {
            // Energy Refill Check
            if (UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)     // check for current energy accumulation
            {
                m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            }            
        }        
    }  
    
    public new void GetAllHandler()
    {
        // Every lookup below uses a fixed path. Transform.Find returns null for a missing child,
        // and the following .gameObject or GetComponent call then throws, so renaming a child in
        // the hierarchy breaks this method.
        base.GetAllHandler();
        tutorialFightPrefab = transform.Find("fightinfo/fightType/tutorial_fight").gameObject;
        defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
        roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
        surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
        timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
        bossFightPrefab = transform.Find("fightinfo/fightType/boss_fight").gameObject;
        robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;

        m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();        
        m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();        
        m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
        m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
        m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();         
        m_tierRobotRequired = transform.Find("fightinfo/tier_robot_required").GetComponent<SpriteText>();
       
        stars = transform.Find("fightinfo/stars");
        m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
        m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();
        m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
        
        m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
        m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
        m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
        m_starReward = transform.Find("fightinfo/panel_3/3star_reward/reward_gems").GetComponent<SpriteText>();
        m_bonusReward = transform.Find("fightinfo/panel_3/bonus_reward/bonus_gold").GetComponent<SpriteText>();
        m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();

        m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
        m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();

        // The opponent card's helper is built the same way with false; both stay for the popup's
        // lifetime and are refilled on each ShowScreen.
        Transform playerCardTrans = transform.Find("fightinfo/panel_1/player_card");
        m_playerData = new RobotDataFightInfo(playerCardTrans, true);

        Transform opponentCardTrans = transform.Find("fightinfo/panel_1/opponent_card");     
        m_opponentData = new RobotDataFightInfo(opponentCardTrans, false);
        
        m_fightButtonArrow = transform.Find("fightinfo/arrow").gameObject;
        m_healthBuffArrow = transform.Find("fightinfo/panel_2/buff_health/arrow").gameObject;
        

        // GameObject.Find only finds active objects by name, so 3DRobotInfo and 3DRobotCam must
        // exist and be active in the scene when Awake runs.
        Transform robotHolderTrans = GameObject.Find("3DRobotInfo").transform; 
        m_robotParent = robotHolderTrans.Find("robot").transform;
        m_oppRobotParent = robotHolderTrans.Find("opponent_robot").transform;

        Transform robotCameraHolderTrans = GameObject.Find("3DRobotCam").transform;         
        m_myRobotCamera = robotCameraHolderTrans.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = robotCameraHolderTrans.Find("OpponentCamera").transform;

        m_getRobot = transform.Find("fightinfo/get_robot").GetComponent<UIButton>();        

        // Delegates are attached once here. The fight type badges are wired later in SetFightType,
        // and the list cards in CreateCard.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_fightButton.SetValueChangedDelegate(FightButtonDelegate);        
        m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
        m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
        m_getRobot.SetValueChangedDelegate(GetRobotDelegate);
    }

   public new void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

       // The Count check skips the sound while the UI sound dictionary is still empty. A filled
       // dictionary must hold the key, or the indexer throws KeyNotFoundException; the versus
       // sound starts 0.6 seconds late.
       if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");

        m_bIsFightButtonPressed = false;
        m_robotListScreen.SetActive(false);
        // Must stay before LoadOpponentRobot and UpdateScreen, because it sets m_opponentRobot and
        // the card ratings that they read.
        ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();

        // The robot switch button only makes sense with a choice: with exactly one owned robot
        // (Count 1) it is hidden, with two or more it is shown.
        if (UserData.Instance.OwnedRobots.Count <= 1)
        {
            m_openRobotListButton.gameObject.SetActive(false);
        }
        else
        {
            m_openRobotListButton.gameObject.SetActive(true);
        }

        // Both tutorial arrows start hidden here; CallFTUE and its delayed bubbles turn them back
        // on when a tutorial stage needs them.
        m_fightButtonArrow.SetActive(false);
        m_healthBuffArrow.SetActive(false);
        
        UpdateScreen();

        // Runs after UpdateScreen so that the tutorial's button locks are applied on top of the
        // normal screen state.
        CallFTUE();

        // show banner ads
        if (!Globals.IsNonIncentiveAdsDisabled)
        {		    
            CustomHeyzap.ShowBannerAd(string.Empty);
        }
    }
   
   public void CallFTUE()
   {
       // Does nothing once the tutorial is complete. Otherwise it disables the close paths and
       // buff buttons first, then unlocks what the current stage allows.
       if (!FTUE.Instance.IsFTUEComplete)
       {
           ButtonControl(false);
           m_healthBuffArrow.SetActive(false);

           if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE)
           {
               // Invoke takes the method name as a string, so renaming ShowEnergyIntroBubble or
               // ShowRatingBubble stops these delayed calls. The 0.2 second delay runs the bubble
               // after ShowScreen finishes.
               Invoke("ShowEnergyIntroBubble", 0.2f);
           }
           else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE)
           {
               Invoke("ShowRatingBubble", 0.2f);
           }
           else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
           {
               // On the boss stage, before buffs have been introduced, the fight button stays
               // locked through two NPC lines. Only the second line's callback shows the health
               // buff arrow and enables the health buff button.
               if (!BuffManager.Instance.IsBuffIntroduced)
               {
                   m_fightButtonArrow.SetActive(false);
                   m_fightButton.controlIsEnabled = false;
							 NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t1_1_name"), GetTextById("ftue_npc_17"), "t1_1", () =>
							 {
								 NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_18"), InfoBubble.eCallOfAction.None, () =>
								 {
									 m_healthBuffArrow.SetActive(true);
									 GetComponent<BuffHandler>().HealthButtonControl(true);
								 });
							 });
               }
               else
               {
                   m_fightButtonArrow.SetActive(true);
                   m_fightButton.controlIsEnabled = true;
               }
           }
           else
           {
               // Any other tutorial stage just points at the fight button and unlocks it.
               m_fightButtonArrow.SetActive(true);
               m_fightButton.controlIsEnabled = true;
           }
       }
   }
    
    private void DeleteMyRobot()
    {
        // Removes only child 0. Unity defers Destroy to the end of the frame, so the old model
        // still counts as a child while LoadMyRobot parents the new one in the same frame.
        var count = m_robotParent.childCount;
        if ( count > 0 )
        {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }

    private void DeleteOpponentRobot()
    {
        var count = m_oppRobotParent.childCount;
        if ( count > 0 )
        {
            Destroy(m_oppRobotParent.GetChild(0).gameObject);
        }
    }
    
    private void LoadMyRobot()
    {
        // The old model is cleared first so repeated calls, for example from SelectRobotDelegate,
        // swap the model instead of stacking them.
        DeleteMyRobot();

        // The model path repeats the robot name as folder and asset; for a robot named R it is
        // robots/R/R, or robots/R/R_lo on low-detail devices.
        string file_name = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
        if (Globals.IsLDDevice)
        {
            file_name += "_lo";
        }
        Transform robotTransform = (Transform)Instantiate(CustomResources.Load(file_name, typeof(Transform), PlayMotionAB.mainBundle));
        // Setting layer on a GameObject does not change its children, so the recursive helper puts
        // the whole model hierarchy on the MyRobotInfo layer.
        ChangeLayersRecursively(robotTransform, "MyRobotInfo");
        robotTransform.name = UserData.Instance.SelectedRobotName;

        robotTransform.parent = m_robotParent;
        robotTransform.localPosition = Vector3.zero;
        // The player model is turned 135 degrees about Y, while the opponent uses 40 degrees so
        // the two face different ways.
        robotTransform.localRotation = Quaternion.Euler(0, 135.0f, 0);
        // The robot's ScaleMultipler is applied equally on all three axes.
        robotTransform.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;

        // Attach the camera to the pivot
        Transform cameraTrans = Utility.FindTransform(robotTransform, "camera_node");
        m_myRobotCamera.position = cameraTrans.position;
        // The camera is moved to the model's camera_node and then offset in world space by 0.1 on
        // x and -2.5 on z; the opponent camera uses +2.5 on z.
        m_myRobotCamera.position += new Vector3(0.1f, 0.0f, -2.5f);
        
        // Play style pose
        string animName = "stylepose";
        Animation robotAnimation = robotTransform.GetComponent<Animation>();
        // An Animation component is added when the model has none, because AddClip and Play below
        // need one.
        if (robotAnimation == null)
        {
            robotAnimation = robotTransform.gameObject.AddComponent<Animation>();
        }
        // The pose clip comes from the StateManagerDataName folder, not the model folder; for a
        // name S the path is robots/S/animation/S@stylepose.
        string fileName = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + animName;
        robotAnimation.AddClip((AnimationClip)CustomResources.Load(fileName, typeof(AnimationClip),       PlayMotionAB.mainBundle), animName);
        robotAnimation.Play(animName);

        //////////// apply Light probes to all the meshes that are non-lightmapped
        MeshRenderer[] childMeshRenderers = robotTransform.GetComponentsInChildren<MeshRenderer>();
        for (int ii =0; ii < childMeshRenderers.Length ; ii ++)
        {
            childMeshRenderers[ii].useLightProbes = true;
        }

        // Applied only to the player's model; the opponent model keeps any object named boss.
        Utility.DisableObjectWithName(robotTransform, "boss");
    }

    private void LoadOpponentRobot()
    {
        // Mirrors LoadMyRobot but reads m_opponentRobot, so it must run after ShowFightInfo has
        // set it.
        DeleteOpponentRobot();

        string file_name = "robots/" + m_opponentRobot.Name + "/" + m_opponentRobot.Name;
        if (Globals.IsLDDevice)
        {
            file_name += "_lo";
        }
        Transform robotTransform = (Transform)Instantiate(CustomResources.Load(file_name, typeof(Transform), PlayMotionAB.mainBundle));
        // The opponent hierarchy goes on its own OpponentInfo layer, kept apart from the player's
        // MyRobotInfo layer.
        ChangeLayersRecursively(robotTransform, "OpponentInfo");
        robotTransform.name = m_opponentRobot.Name;

        robotTransform.parent = m_oppRobotParent;
        robotTransform.localPosition = Vector3.zero;
        robotTransform.localRotation = Quaternion.Euler(0, 40.0f, 0);
        robotTransform.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;

        // Attach the camera to the pivot
        Transform cameraTrans = Utility.FindTransform(robotTransform, "camera_node");
        m_opponentRobotCamera.position = cameraTrans.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0.0f, 2.5f);

        // Play style pose
        string animName = "stylepose";
        Animation robotAnimation = robotTransform.GetComponent<Animation>();
        if (robotAnimation == null)
        {
            robotAnimation = robotTransform.gameObject.AddComponent<Animation>();
        }
        string fileName = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + animName;
        robotAnimation.AddClip((AnimationClip)CustomResources.Load(fileName, typeof(AnimationClip),        PlayMotionAB.mainBundle), animName);
        robotAnimation.Play(animName);
        
        //////////// apply Light probes to all the meshes that are non-lightmapped
        MeshRenderer[] childMeshRenderers = robotTransform.GetComponentsInChildren<MeshRenderer>();
        for (int ii =0; ii < childMeshRenderers.Length ; ii ++)
        {
            childMeshRenderers[ii].useLightProbes = true;
        }
    }

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Depth-first: the node gets the layer, then each child is handled the same way, down to
        // every leaf.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
        
    private void ShowEnergyIntroBubble()
    {
        // Invoked by name from CallFTUE. It points at the player card's energy for 5 seconds and
        // only then unlocks the fight button, so the first fight cannot start before the hint
        // appears.
        Transform target = m_playerData.GetEnergyPosition();
		 if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        HelpBubble.ShowBubbleFTUE(target.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("intro_energy_short_desc"), 5.0f);
        m_fightButtonArrow.SetActive(true);
        m_fightButton.controlIsEnabled = true;
    }
    
    private void ShowRatingBubble()
    {
        // Same pattern for the second fight, anchored 0.8 right and 0.1 down from the rating
        // position and shown for 4 seconds.
        Transform target = m_playerData.GetRatingPosition();
		 if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        HelpBubble.ShowBubbleFTUE(target.position + new Vector3(0.8f, -0.1f, 0), InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("intro_card_rating_short_desc"), 4.0f);
        m_fightButtonArrow.SetActive(true);
        m_fightButton.controlIsEnabled = true;
    }
        
    /// <summary>
    /// Toggles only the backdrop, the close button and the BuffHandler buttons; the fight button
    /// and the robot list button are handled elsewhere.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_trans.controlIsEnabled = enable;
        m_closeButton.controlIsEnabled = enable;     
        GetComponent<BuffHandler>().ButtonControl(enable);
    }
    
    public new bool HideScreen(bool immidiate = false)
    {   
        // Both models are removed on hide so the next ShowScreen starts with empty holders. The
        // user data screen is shown again and the banner hidden; the result is always true.
        base.HideScreen(immidiate);
        DeleteMyRobot();
        DeleteOpponentRobot();
        MenuControllerObject.UserDataScreenObject.ShowScreen(false);
        // Hide Banner Ads
        CustomHeyzap.HideBannerAd();
                
        return true;
    }

    public new void UpdateScreen()
    {        
        // Refreshes buff status and the difficulty rating every time. It is also called after a
        // robot switch, so the generation check below runs again for the new robot.
        base.UpdateScreen();
        GetComponent<BuffHandler>().SetBuffStatus();
        UpdatePlayerDifficulty();
        // A fight is only allowed when the selected robot's GenerationType equals the opponent's.
        // Otherwise the fight button is replaced by the tier text and a get robot button.
        if (m_opponentRobot.GenerationType == UserData.Instance.SelectedRobot.GenerationType)
        {
            m_tierRobotRequired.gameObject.SetActive(false);
            m_fightButton.gameObject.SetActive(true);
            m_getRobot.gameObject.SetActive(false);
        }
        else
        {
            m_fightButton.gameObject.SetActive(false);
            m_tierRobotRequired.gameObject.SetActive(true);
            // The format gets the underlying integer value of the opponent's generation enum, not
            // its name.
            m_tierRobotRequired.Text = string.Format(GetTextById("tier_robot_required"), (int)m_opponentRobot.GenerationType);
            m_getRobot.gameObject.SetActive(true);
        }
    }

    public new string BackScreenName()
    {
        // The base result is discarded; this popup always reports an empty back screen name.
        base.BackScreenName();
        return string.Empty;
    }   
    
    private void CloseDoor()
    {
        // CloseTheDoor returns how long the door takes to close, and LoadGamePlay is delayed by
        // that time so the scene switch waits for the animation.
        float waitTime = DoorSlider.Instance.CloseTheDoor();
        Invoke ("LoadGamePlay", waitTime);
    }
    
    private void LoadGamePlay()
    {
        // NextLevel is set from the selected level's arena before the Loading scene is requested,
        // so it is in place when that scene starts.
        LoadLevel.NextLevel = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].Arena;
        Application.LoadLevel("Loading");
    } 

    void InitRobotScrollList()
    {        
        // The list is cleared and rebuilt on every open, so it always reflects the current owned
        // robots and selection.
        m_robotScrollList.ClearList(true);
        
        // The selected robot's card is added first, ahead of the sorted owned robots.
        CreateCard(UserData.Instance.SelectedRobotName);
        List<RobotRatingStruct> sortedRobots;
        UserData.Instance.OwnedRobotWithSorting(out sortedRobots);
        for (int i = 0; i < sortedRobots.Count; i++)
        {
            CreateCard(sortedRobots[i].RobotName);
        }
    }
    
    void CreateCard(string robotName)
    {
        // Each card is added and positioned one at a time; OpenRobotListButtonDelegate positions
        // the items once more after the overlay is activated.
        GameObject card = Instantiate(robotCardPrefab) as GameObject;
        m_robotScrollList.AddItem(card); 
        m_robotScrollList.PositionItems();

        UIButton cardButton = card.transform.Find("robot_card/card_holder").GetComponent<UIButton>();
        // SelectRobotDelegate later reads the card's robotname text to find the robot, so that
        // text must be the robot name UserData expects.
        cardButton.SetValueChangedDelegate(SelectRobotDelegate);

        RobotDataFightInfo robotCardData = new RobotDataFightInfo(card.transform.GetChild(0), true);        
        robotCardData.SetPlayerRobotData(new PlayerRobot(robotName, false));
    }
    
    void ShowFightInfo()
    {        
        // SetDifficultyLevel is last because it reads ratings that SetPlayerRobotData and
        // SetOpponentRobotData write just above it.
        SetFightType();
        SetFightCategory();
        SetStarCount();
        SetGoldReward();
        SetGemsReward();
        SetBonusReward();        
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        m_opponentRobot = m_opponentData.SetOpponentRobotData(PlayerProgression.Instance.SelectedProgressionLevel);
        SetDifficultyLevel();        
    }

    void SetStarCount()
    {
        // Each star slot's child 0 is its filled icon, and a count of n lights the first n slots;
        // for 2, slots 0 and 1 are on and slot 2 is off. A value outside 0 to 3 leaves the icons
        // as they were.
        int starIndex = PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel);
        switch (starIndex)
        {                
            case 0:
                stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
                stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 1:
                stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 2:
                stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 3:
                stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(true);
                break;
            default:                    
                break;
        }    
    }
    
    private void SetGoldReward()
    {
        // The first win pays FightWinReward; once the level has any star, ReplayReward is shown
        // instead.
        int reward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightWinReward;
        if (PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel) != 0)
        {
            reward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].ReplayReward;
        }
        // The card bonus is a multiplier on the reward, rounded down; for a reward of 1000 and a
        // factor of 0.15 the bonus is 150.
        int bonus = Mathf.FloorToInt(reward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
        m_fightWinReward.Text = "∞ " + reward.ToString("###,###,###");
        // The # only format turns 0 into an empty string, so zero gets its own " +0" format to
        // still show a number.
        if ( bonus == 0 )
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + bonus.ToString(" +0") + "~";
        }
        else
        {
            m_researchBonus.Text = Globals.ResearchBonusColor + bonus.ToString(" +###,###,###") + "~";
        }
    }
    
    private void SetBonusReward()
    {
        // Defaults to a dash and only shows gold when the selected level is at or past the current
        // progression level, is a boss fight and the map screen allows the bonus.
        m_bonusReward.Text = "-";        
        if (PlayerProgression.Instance.SelectedProgressionLevel >= PlayerProgression.Instance.CurrentProgressionLevel)
        {
            if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS && MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer)
            {
                // The boss bonus table is indexed by the number of bosses already cleared; for
                // example, with 2 cleared, entry 2 is shown.
                int bossReward = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].GoldReward;            
                m_bonusReward.Text = "∞ " + bossReward.ToString();
            }
        }
    }

    private void SetGemsReward()
    {        
        // NO shows the level's full star gem reward, and YES shows zero. Any other enum value
        // leaves the previous text.
        eGotFullStarReward starReward = PlayerProgression.Instance.GetStarReward(PlayerProgression.Instance.SelectedProgressionLevel);
        switch(starReward)
        {
            case(eGotFullStarReward.NO):
                int fullStarReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FullStarReward;
                m_starReward.Text = "‰ " + fullStarReward.ToString();
                break;
            case (eGotFullStarReward.YES):
                m_starReward.Text = "‰ 0";
                break;
        }
    }
    
    private void SetFightType()
    {
        // The fight type comes from the selected level's map data. The TUTORIAL case does not set
        // m_fightDesc, so it keeps whatever text it held before.
        m_fightType = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType;
        
        switch (m_fightType)
        {                
            case eFightType.TUTORIAL:                
                tutorialFightPrefab.SetActive(true);
                tutorialFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TutorialFightDelegate);
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);                
                break;
            case eFightType.KO:                
                defaultFightPrefab.SetActive(true);
                defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
                m_fightDesc.Text = GetTextById("komode_short_desc");
                tutorialFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);                
                break;
            case eFightType.ROUND:                
                roundFightPrefab.SetActive(true);
                roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                m_fightDesc.Text = GetTextById("roundmode_short_desc");
                tutorialFightPrefab.SetActive(false);
                defaultFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            case eFightType.SURVIVE:
                surviveFightPrefab.SetActive(true);
                surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate); 
                m_fightDesc.Text = GetTextById("survivalmode_short_desc");
                tutorialFightPrefab.SetActive(false);
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);
                break;
            case eFightType.TIME:
                timeFightPrefab.SetActive(true);
                timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
                m_fightDesc.Text = GetTextById("timemode_short_desc");
                tutorialFightPrefab.SetActive(false);
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(false);                
                break;        
            case eFightType.BOSS:
                tutorialFightPrefab.SetActive(false);
                defaultFightPrefab.SetActive(false);
                roundFightPrefab.SetActive(false);
                surviveFightPrefab.SetActive(false);
                timeFightPrefab.SetActive(false);
                bossFightPrefab.SetActive(true);
                // A boss fight reuses the round description and RoundFightDelegate, since
                // FightButtonDelegate launches it as a ROUND fight.
                m_fightDesc.Text = GetTextById("roundmode_short_desc");

                string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
                // The boss badge textures are loaded by boss name from boss/other, plus an _Alpha
                // twin. Renderer.material gives this renderer its own material instance, so the
                // shared material is left alone.
                bossFightPrefab.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossName) as Texture;                
                bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossName + "_Alpha") as Texture);

                bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
                break;
        }        
    }    
    
    void SetFightCategory()
    {
         // The league title format is filled with an empty string.
         m_fightTitle.Text = string.Format(GetTextById("league_fight_text"), (string.Empty));        
    }
        
    void SetDifficultyLevel()
    {
        // Both ratings come from the cards, so the cards must already hold current data, which
        // ShowFightInfo or UpdatePlayerDifficulty provide.
        float playerRating = m_playerData.GetRobotRating();
        float opponentRating = m_opponentData.GetRobotRating();

        float starModifier = 0;

        if (starModifier != 0)
        {
            playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * starModifier;
            playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * starModifier;
        }

        starModifier = 0;
        if (starModifier != 0)
        {
            opponentRating += m_opponentRobot.Stats.LightDamage.CurrentValue * starModifier;
            opponentRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue * starModifier;
        }
        // A positive difference means the opponent is rated higher; the bands below are fractions
        // of the opponent's rating, so they scale with it.
        float difference = opponentRating - playerRating;
        
        // With an opponent at 1000, the bands are: player 1100 gives -100, under -50, EASY; player
        // 1000 gives 0, MEDIUM; player 800 gives 200, HARD; player 500 gives 500, EXTREME. The
        // result also goes into Globals.FightDifficuty for the tooltip and the AI file choice.
        if (difference < (opponentRating * -0.05f))
        {
            m_difficultyBar.Value = 0.25f;
            m_difficultyBar.SetColor(new Color(0, 1.0f, 0, 1.0f));    
			 m_difficultyText.Text = GetTextById("difficulty_easy");
            Globals.FightDifficuty = eDifficulty.EASY;
        }
        else if ((difference >= (opponentRating * -0.05f)) && (difference < (opponentRating * 0.20f)))
        {
            m_difficultyBar.Value = 0.50f;
            m_difficultyBar.SetColor(new Color(1.0f, 1.0f, 0, 1.0f));    
			 m_difficultyText.Text = GetTextById("difficulty_medium");
            Globals.FightDifficuty = eDifficulty.MEDIUM;
        }
        else if ((difference >= (opponentRating * 0.20f)) && (difference < (opponentRating * 0.45f)))
        {
            m_difficultyBar.Value = 0.75f;
            m_difficultyBar.SetColor(new Color(1.0f, 0.49f, 0, 1.0f));    
			 m_difficultyText.Text = GetTextById("difficulty_hard");
            Globals.FightDifficuty = eDifficulty.HARD;
        }
        else
        {
            m_difficultyBar.Value = 1.0f;
            m_difficultyBar.SetColor(new Color(1.0f, 0, 0, 1.0f));    
			 m_difficultyText.Text = GetTextById("difficulty_extreme");
            Globals.FightDifficuty = eDifficulty.EXTREME;
        }
    }

    void UpdatePlayerDifficulty()
    {
        // The player card is refreshed from the selected robot before recomputing, so buffs or
        // stat changes show up in the band.
        m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);
        SetDifficultyLevel();
    }
    
    void CloseButtonDelegate(IUIObject obj)
    {
        // Shared by the backdrop and the close button; hiding goes through the menu controller,
        // and the banner is hidden here as well.
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        MenuControllerObject.HidePopupScreen();
        CustomHeyzap.HideBannerAd();
    }

    void CloseRobotListDelegate(IUIObject obj)
    {
        // Only the list overlay closes; the selection and the popup stay as they were.
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        m_robotListScreen.SetActive(false); 
    }
    
    void SelectRobotDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_MOVEMENT"], Globals.SFXVol, false, "amtag_SFX");
        // The robot is found through the text on the tapped card, so this relies on the card
        // showing the robot's plain name.
        string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
        UserData.Instance.SelectedRobotName = robotName;
        m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        m_robotListScreen.SetActive(false);        
        // After the name changes, the card, difficulty, model and tier check are all refreshed, in
        // that order, so the screen matches the new robot.
        SetDifficultyLevel();
        LoadMyRobot();
        UpdateScreen();
    }    
    
    void LoadGarage()
    {
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }
    
    void FightButtonDelegate(IUIObject obj)
    {
        // The click is logged on every tap, including taps that only open the refill popup or
        // repeat a launch.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);

        // An out-of-energy robot opens the refill popup instead. Otherwise the launch runs only on
        // the first tap after ShowScreen.
        if (UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
        {	
            if (UISFXHelper.uiSfxDict.Count > 0)		
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");                
        }
        else if (!m_bIsFightButtonPressed)
        {
            m_bIsFightButtonPressed = true;
			 if (UISFXHelper.uiSfxDict.Count > 0)
				 AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");

            // Stop the Background music in Garage Screen   
            if (AudioManager.acBGMusic != null)
                StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));

            // Boss fights are played with round rules, so ROUND is stored.
            if (m_fightType == eFightType.BOSS)
                Globals.FightType = eFightType.ROUND;
            else
                Globals.FightType = m_fightType;
            Globals.PlayerSquad.Clear();
            Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
            Globals.FightTime = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightTime;
            Globals.OpponentSquad.Clear();
            Globals.OpponentSquad.Add(m_opponentRobot);
            // The AI file is chosen after Globals.FightType is set, so a boss fight gets the round
            // AI for the current difficulty band.
            Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, Globals.FightDifficuty);   
            Globals.AIParameters.SmartLevelUpPoints = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].SmartLevelUpPoints;
            Globals.AIParameters.SmartLevelDownPoints = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].SmartLevelDownPoints;
            // One unit of energy is spent before the fade starts, and the card is redrawn right
            // away. Because this happens before the full energy check below, a robot that was full
            // becomes not full and gets a notification.
            UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
            m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

            // The door closes only after the fade finishes, and the scene load follows after the
            // door's own wait time.
            MenuControllerObject.FadeIn(false, () =>
            {
                CloseDoor();
            });
            
            if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
            {
                // Give local notification to getting current energy value full!!!    
                CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full); // clean current

                // The fire time is local now plus the seconds the battery still needs; the old
                // notification with the same id is removed first, so only one is pending.
                DateTime fireDate = DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
                string notificationText = string.Format(MenuBaseScreen.GetTextByTextID("robot_battery_full"),
                    MenuBaseScreen.GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));
                CustomLocalNotificationManager.ScheduleLocalNotification(
                    CustomLocalNotificationManager.eNotificationIds.robot_battery_full,
                    notificationText,
                    fireDate,
                    "ironkill_notification_sound",
                    1,
                    "noimage",
                    true
                    );
            }
        }
        
        
        // The banner is destroyed on every tap, whatever branch ran above.
        CustomHeyzap.DestroyBannerAd();
    }
        
    void OpenRobotListButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)		
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        // The list is rebuilt before the overlay is shown, and items are positioned again once it
        // is active; any open help bubble is hidden so it does not cover the list.
        InitRobotScrollList();        
        m_robotListScreen.SetActive(true);
        HelpBubble.HideBubble();            
        m_robotScrollList.PositionItems();
    }
    
    void TutorialFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        // Tapping the tutorial badge only explains the mode; it has no cheat branch.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("tutorialmode_short_desc"), 4.0f);
    }

    void DefaultFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        // When Globals.CheatEnabled is set, the tap calls WinFight instead of showing the KO
        // description.
        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4.0f);
    }

    void RoundFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        // Same pattern as the KO badge; boss badges reach this handler too, so they show the round
        // description.
        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4.0f);
    }

    void SurviveFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4.0f);
    }

    void TimeFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        if (Globals.CheatEnabled)
        {
            WinFight();
        }
        else
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4.0f);
    }
    
    void DifficultyInfoButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        // The bubble reflects the band SetDifficultyLevel last stored globally, which is updated
        // after every robot switch.
        switch (Globals.FightDifficuty)
        {    
            case eDifficulty.EASY:
                HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4.0f); 
                break;
            case eDifficulty.MEDIUM:
                HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4.0f); 
                break;
            case eDifficulty.HARD:
                HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4.0f); 
                break;
            case eDifficulty.EXTREME:
                HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4.0f); 
                break; 

        }
    }

    void WinFight()
    {
        
    }

    void GetRobotDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)        
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        // Maps the opponent's generation to the matching tier filter for the robot cards screen. A
        // generation not listed leaves the previous SpecificTier in place.
        switch (m_opponentRobot.GenerationType)
        {
            case eGenerationType.G_I:
                MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_I;
                break;
            case eGenerationType.G_II:
                MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_II;
                break;            
            case eGenerationType.G_III:
                MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_III;
                break;            
            case eGenerationType.G_IV:
                MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_IV;
                break;            
        }
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
    }

    public void GiveFullEnergyToPlayer()
    {
        // Only redraws the player card from the robot's current energy; the robot's energy itself
        // is not changed here.
        m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }
    
    public void GiveEnergyToPlayer()
    {
        // Sets the displayed energy to 1 without reading the robot's actual energy value.
        m_playerData.SetPlayerEnergy(1);
    }
}
