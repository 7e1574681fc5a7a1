/*
 * Runs the campaign map screen. It builds one fight node per map level from prefabs, shows
 * progress on each node (stars, the current node, the next boss with its bonus timer), walks the
 * player marker to the next node after a win, scripts the first-time tutorial stages, and sends
 * button presses on to other screens. Awake calls GetAllHandler, which collects the node
 * transforms and runs FillMapData and SetNodeStates; these set m_currentLevelNodeButton,
 * m_currentBossBonusObject and the boss ID counter that later calls depend on. After a fight,
 * ChangePlayerNodeState raises a flag, and Update then calls MovePlayer each frame until the
 * marker arrives and the stored callback fires. m_mapNodes is indexed by progression level, with
 * index 0 as the tutorial node.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapScreen : MenuBaseScreen, IMenuScreen
{
	/// <summary>
	/// Particle effect that ActivateCurrentNode moves onto the newly unlocked fight button and
	/// plays.
	/// </summary>
	[SerializeField]
	public ParticleSystem					nodeActivationVFX;
	
	/// <summary>
	/// Fight prefabs loaded in GetAllHandler before FillMapData instantiates them; the loads must
	/// stay ahead of that call.
	/// </summary>
	private GameObject				tutorialFightPrefab;
	private GameObject				defaultFightPrefab;
	private GameObject				roundFightPrefab;
	private GameObject				surviveFightPrefab;
	private GameObject				timeFightPrefab;
	private GameObject				bossFightPrefab;

    /// <summary>
    /// Map node anchors in hierarchy order, indexed by progression level; FillMapData parents one
    /// fight prefab under each, and later code reaches it as GetChild(0).
    /// </summary>
    private List<Transform>                 m_mapNodes;
    private Transform                       mapParent;
    private MapScroller                     mapScroller;
    private UIButton						m_gallaryButton;
    private UIButton						m_backButton;
    private UIButton						m_pvpButton;
    private UIButton						m_playerImage;
    /// <summary>
    /// Fight button of the node the player is on now. SetNodeStates or ActivateCurrentNode set it,
    /// and ChangeFinalNode clears it. Null means no node is animating as current.
    /// </summary>
    public UIButton						m_currentLevelNodeButton;
    private UIButton                        m_hitListButton;
    /// <summary>
    /// Root of the node whose boss bonus timer is running. Set in SetNodeStates and
    /// ActivateTillNextBoss, read by the boss-bonus check in ProgressionNodeButtonDelegate.
    /// </summary>
    public GameObject                      m_currentBossBonusObject;
    /// <summary>
    /// Running counter handed out as BossID, in the order SetNodeStates attaches a
    /// BonusRewardSystem to a boss node's bonus object.
    /// </summary>
    private int                             m_iBossID;
    private GameObject                      m_mapNodeArrow;

    /// <summary>
    /// Marker offset to the left of a node, used by SetPlayerImagePosition and MovePlayer.
    /// </summary>
    private float                           m_fImageOffsetX     = 1.1f;
    private float                           m_fImageOffsetY     = 0.35f;
    
    /// <summary>
    /// While true and no popup is visible, Update steps the marker toward the current node;
    /// MovePlayer clears it on arrival.
    /// </summary>
    private bool                            m_movePlayerToNextLevel;
    
    /// <summary>
    /// Static, so every MapScreen instance shares it and it outlives screen reloads.
    /// ProgressionNodeButtonDelegate sets it true only when a timed boss bonus is still claimable.
    /// </summary>
    private static bool                     m_canGiveBonusRewardToPlayer = false;
    /// <summary>
    /// Callback stored by ChangePlayerNodeState and invoked by MovePlayer on arrival, with whether
    /// a friend was beaten.
    /// </summary>
    private Action<bool>                    m_callback;
    
    private FacebookOnMap                   m_facebookOnMap;
    private EventHandlerOnMap               m_eventHandler;
    
    public bool                             IsPlayerComingFromGarage;
    public bool                             DontCheckBossFightCondition;

    private HitList                         m_hitList;
    
    private SpriteText						m_screenTierName;
    /// <summary>
    /// Next Time.time at which Update refreshes the screen; it moves forward one second after each
    /// refresh.
    /// </summary>
    private float                           tempTime;
    private UIButton						m_leaderBoardButton;
    
    void Awake()
    {
        // Node building in GetAllHandler relies on the base setup having run first.
        base.Awake();
        GetAllHandler();
    }

    void Start()
    {
        base.Start();
        
        // Restriction nodes are checked for every category except league fights; after a league
        // fight the result screen checks them once the progression has moved.
        if(Globals.FightCategory != eFightCategory.LEAGUE_FIGHT)
        {
            CheckRestrictionNode();
        }
    }

    void Update()
    {
        base.Update();

        // Movement pauses while any popup is open and resumes once it closes, because the flag
        // stays set.
        if (m_movePlayerToNextLevel 
             && !MenuControllerObject.IsAnyPopUpVisible)
        {
            MovePlayer();
        }

        // Throttles UpdateScreen to at most once per second instead of once per frame.
        if (Time.time > tempTime)
        {
			if(UserData.Instance.SelectedRobot != null)
			{			
            	UpdateScreen();
			}
            tempTime = Time.time + 1.0f;
        }
        
    }
    
    public void GetAllHandler()
    {
        // Prefabs are loaded, nodes collected and the map filled before any buttons are looked up.
        // FillMapData needs both the prefabs and m_mapNodes, and it sets the state that
        // SetPlayerImagePosition and CallFTUE read later.
        m_mapNodes                  = new List<Transform>();
        m_facebookOnMap             = GetComponent<FacebookOnMap>();
        m_eventHandler              = GetComponent<EventHandlerOnMap>();
        m_eventHandler.GetAllHandler();
        // The ID counter restarts at zero here, so boss IDs depend on FillMapData running once per
        // GetAllHandler call.
        m_iBossID                   = 0;
        IsPlayerComingFromGarage    = false;

		tutorialFightPrefab 			= Resources.Load("menu_prefabs/map/tutorial_fight") as GameObject;
		defaultFightPrefab 			= Resources.Load("menu_prefabs/map/default_fight") as GameObject;
		roundFightPrefab 				= Resources.Load("menu_prefabs/map/round_fight") as GameObject;
		surviveFightPrefab 			= Resources.Load("menu_prefabs/map/survival_fight") as GameObject;
		timeFightPrefab 				= Resources.Load("menu_prefabs/map/timebased_fight") as GameObject;

		bossFightPrefab			= Resources.Load("menu_prefabs/map/boss_fight") as GameObject;


        Transform nodesTransform                     = transform.Find("BC/map/map_areas/nodes");
        // Children are added in hierarchy order, so node order in the scene decides which level
        // each index represents.
        foreach(Transform child in nodesTransform)
        {
            m_mapNodes.Add(child);
        }
        FillMapData();

        m_mapNodeArrow              = transform.Find("BC/map/arrow").gameObject;

        m_gallaryButton             = transform.Find("BC/bottom_bar/comingsoon_button").GetComponent<UIButton>();
        m_backButton                = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
        m_pvpButton                 = transform.Find("BC/bottom_bar/pvp_button").GetComponent<UIButton>();
        m_playerImage               = transform.Find("BC/map/player_image").GetComponent<UIButton>();
        mapParent                   = transform.Find("BC/map");
        mapScroller 				= mapParent.GetComponent<MapScroller>();
        // Each scroll to a new page refreshes the event data and the tier label through
        // PageChangeDelegate.
        mapScroller.PageIndexChanged += PageChangeDelegate;
        
        m_hitListButton             = transform.Find("BC/bottom_bar/league_list/hitlist_button").GetComponent<UIButton>();
        
        m_screenTierName			= transform.Find("BL/screen_tier_name").GetComponent<SpriteText>();
		m_leaderBoardButton 		= transform.Find("TL/leaderboard_button").GetComponent<UIButton>();
		
        m_gallaryButton.SetValueChangedDelegate(GallaryButtonDelegate);
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
        m_pvpButton.SetValueChangedDelegate(PvPButtonDelegate);
        m_hitListButton.SetValueChangedDelegate(HitListDelegate);
        m_leaderBoardButton.SetValueChangedDelegate(LeaderboardButtonDelegate);
        
        SetPlayerImagePosition();
        
        // The gallery button only shows in cheat builds; it opens the fight mode popup.
        if(Globals.CheatEnabled)
        {
            m_gallaryButton.gameObject.SetActive(true);
        }
        else
        {
            m_gallaryButton.gameObject.SetActive(false);
        }
    }
    
    public void CheckRestrictionNode()
    {
        // Unlocks robot fights for restriction mode, then lets the event handler check restriction
        // events.
        GetComponent<RestrictionModeManager>().UnlockRobotFights();
        m_eventHandler.CheckRestrictionEvents();
    }

    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);
        
        // Converts the current level to a 1-based page of five levels. Level 7 gives 6/5 + 1 = 2
        // and level 5 gives 4/5 + 1 = 1. Level 0 gives -1/5 = 0 (C# truncates toward zero), so
        // page 1.
        int pageIndex = (PlayerProgression.Instance.CurrentProgressionLevel - 1) / 5 + 1;

        // When returning from a restriction fight's reward, the page is capped by the restriction
        // fight's level. A level-15 fight caps it at page 6, so a player on level 40 (page 8) sees
        // page 6. Any other level number leaves the page unchanged.
        if(Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT && EventRewardScreen.isComingFromResultScreen)
        {
            int fightNumber = EventHandler.RestrictionFightManager.ConditionList[Globals.SelectedRestrictionFight].LevelNumber;
            switch(fightNumber)
            {
                case 5:
                    pageIndex = pageIndex > 3 ? 3 : pageIndex;
                    break;
                    
                case 15:
                    pageIndex = pageIndex > 6 ? 6 : pageIndex;
                    break;
                    
                case 30:
                    pageIndex = pageIndex > 9 ? 9 : pageIndex;
                    break;
                    
                case 45:
                    pageIndex = pageIndex > 12 ? 12 : pageIndex;
                    break;
            }
        }

        mapScroller.ScrollMapToPage( pageIndex );
        
        m_facebookOnMap.CheckFacebookConditions();
        m_eventHandler.ShowScreen();

        // The arrow starts hidden; the CallFTUE branches below show it again only for stages that
        // point at a node.
        m_mapNodeArrow.SetActive(false);
        
        UpdateScreen();

        CallFTUE();
    }
    
    public void EnableHitListButton(bool enable)
    {
        m_hitListButton.gameObject.SetActive(enable);
    }

    public void CallFTUE()
    {
        // During the tutorial, every map and user-data button is disabled. Each stage below then
        // re-enables only the fight button it wants pressed, or chains NPC dialogs.
        if(!FTUE.Instance.IsFTUEComplete)
        {
            ButtonControl(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);

            // After the dialog, the stage advances and is saved, then CallFTUE runs again, so the
            // PLAY_FIRST_FIGHT_STAGE branch shows the arrow and enables node 1.
            if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE )
            {
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_6"), InfoBubble.eCallOfAction.None, () =>
                {
                    m_mapNodeArrow.SetActive(true);
                    SetArrowPosition();
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE;
                    FTUE.Instance.SaveCurrentFTUEStage();
                    CallFTUE();
                });
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE )
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                // Only node 1's button is enabled; ButtonControl(false) above left the other
                // reachable nodes disabled.
                m_mapNodes[1].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE )
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[2].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT )
            {
                m_mapNodeArrow.SetActive(false);
                // Three dialogs are chained through callbacks. Only after the last one closes is
                // the tutorial finished and every button re-enabled.
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_21"), InfoBubble.eCallOfAction.None, () =>
                {
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_22"), InfoBubble.eCallOfAction.None, () =>
                    {
                        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_24"), InfoBubble.eCallOfAction.None, () =>
                        {
                            FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
                            FinishFTUE();
                            
                            // The rate prompt is skipped when the player came here from the garage
                            // or the online setting turns it off.
                            if(!IsPlayerComingFromGarage && !OnlineFeatures.IsRateUsNode5Disabled)
                            {
                                MenuControllerObject.ShowRateUs();
                            }
                        });
                    });
                });
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE )
            {
                m_mapNodeArrow.SetActive(false);
                // Both upgrade stages use the same delayed dialog. Invoke finds the method by
                // name, so renaming UpgradeHealthFTUE breaks this call without a compile error.
                Invoke("UpgradeHealthFTUE", 1.5f);
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE )
            {
                m_mapNodeArrow.SetActive(false);
                Invoke("UpgradeHealthFTUE", 1.5f);
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE )
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[3].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST )
            {
                // Invoke by name again; ShowHitList must keep its name for this delayed call to
                // work.
                Invoke("ShowHitList", 1.0f);
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS )
            {
                m_mapNodeArrow.SetActive(false);
                StartCurrentBossBonusTimer();
                // The next stage is saved before the dialog opens, so the saved progress already
                // points at the fourth fight even if the dialog is never closed. The in-memory
                // stage only changes in the callback.
                FTUE.Instance.SaveCurrentFTUEStage(eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE);
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_16"), InfoBubble.eCallOfAction.None, () =>
                {
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE;
                    CallFTUE();
                });
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE )
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[4].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE )
            {
                // The boss node is pointed at only when the player has actually reached level 5;
                // on any other level the arrow stays hidden.
                if(PlayerProgression.Instance.CurrentProgressionLevel == 5)
                {
                    m_mapNodeArrow.SetActive(true);
                    SetArrowPosition();
                    m_mapNodes[5].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
                }
                else
                {
                    m_mapNodeArrow.SetActive(false);
                }
            }
        }
        else if(m_currentLevelNodeButton != null)
        {
            Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
            anim.playAutomatically = true;
            anim.Play();
        }
    }
    
    private void UpgradeHealthFTUE()
    {
        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_12"), InfoBubble.eCallOfAction.None, () =>
        {
            // The second line takes the selected robot's display name, looked up as "robot_name_"
            // plus its name, into the text's format slot.
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), string.Format(GetTextById("ftue_npc_13"), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName)), InfoBubble.eCallOfAction.None, () =>
            {
                MenuControllerObject.ShowMenuScreen("UpgradeScreen");
            });
        });
    }
    
    /// <summary>
    /// Ends the tutorial: the completed stage is saved, the exhibition event is enabled, buttons on
    /// every screen locked earlier are turned back on, and the current node starts animating.
    /// </summary>
    private void FinishFTUE()
    {
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();
        
        m_mapNodeArrow.SetActive(false);
        m_eventHandler.EnableExhibionEvent(true);

        ButtonControl(true);
        MenuControllerObject.BuffPopUp.ButtonControl(true);
        MenuControllerObject.GarageScreenObject.ButtonControl(true);
        MenuControllerObject.LeagueFightInfoPopUp.ButtonControl(true);
        MenuControllerObject.PayoutScreen.ButtonControl(true);
        MenuControllerObject.RobotsCardsScreen.ButtonControl(true);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
        MenuControllerObject.UpgradePopUp.ButtonControl(true);
        
        if(m_currentLevelNodeButton != null)
        {
            Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
            anim.playAutomatically = true;
            anim.Play();
        }
        
    }

    /// <summary>
    /// Toggles the bottom bar buttons and the fight buttons of nodes 0 through the current level
    /// inclusive. Nodes beyond the current level are left as they are. m_mapNodes needs at least
    /// CurrentProgressionLevel + 1 entries.
    /// </summary>
    private void ButtonControl(bool enable)
    {
        m_gallaryButton.controlIsEnabled = enable;
        m_backButton.controlIsEnabled = enable;
        m_pvpButton.controlIsEnabled = enable;
        m_hitListButton.controlIsEnabled = enable;
        m_leaderBoardButton.controlIsEnabled = enable;

        for(int i=0; i<=PlayerProgression.Instance.CurrentProgressionLevel; i++)
        {
            m_mapNodes[i].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = enable;
        }
    }
    
    /// <summary>
    /// Like ButtonControl, but leaves the hit list and node buttons alone. Used while the
    /// boss-victory effects play.
    /// </summary>
    private void ButtonControlAfterBossFight(bool enable)
    {
        m_backButton.controlIsEnabled = enable;
        m_pvpButton.controlIsEnabled = enable;
        m_gallaryButton.controlIsEnabled = enable;
        m_leaderBoardButton.controlIsEnabled = enable;
    }
    
    private void SetArrowPosition()
    {
        int playerLevel = PlayerProgression.Instance.CurrentProgressionLevel;
        Vector3 nodeButtonPosition = m_mapNodes[playerLevel].position;
        // Puts the arrow one unit above the current node and 2.5 units nearer the camera on z so
        // it draws in front.
        m_mapNodeArrow.transform.position = new Vector3(nodeButtonPosition.x, nodeButtonPosition.y + 1, nodeButtonPosition.z - 2.5f);
    }

    /// <summary>
    /// Always reports success; hiding only deactivates the GameObject.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        return true;
    }
	
	public void UpdateScreen()
	{

	}

    public string BackScreenName()
    {
        return "GarageScreen";
    }
    
    private void PageChangeDelegate(int pageIndex)
    {
        // Event and special-event data are set for the new page before the handler redraws.
        m_eventHandler.SetEventData(pageIndex);
        m_eventHandler.SetSpecialEventData(pageIndex);
        m_eventHandler.ShowScreen();

        string tierName = string.Empty;
        // Every three pages form one tier: page 8 falls in 7–9 and shows tier3_text in upper case.
        // Pages outside 1–15 give an empty label.
        if(pageIndex >= 1 && pageIndex <= 3)            
        {
            tierName = GetTextById("tier1_text").ToUpper();
        }
        else if(pageIndex >= 4 && pageIndex <= 6)            
        {
            tierName = GetTextById("tier2_text").ToUpper();
        }
        else if(pageIndex >= 7 && pageIndex <= 9)            
        {
            tierName = GetTextById("tier3_text").ToUpper();
        }
        else if(pageIndex >= 10 && pageIndex <= 12)            
        {
            tierName = GetTextById("tier4_text").ToUpper();
        }
        else if(pageIndex >= 13 && pageIndex <= 15)            
        {
            tierName = GetTextById("tier5_text").ToUpper();
        }

        m_screenTierName.Text = tierName;
    }
    
    public float GetPlayerImagePositionY
    {
        get
        {
            return m_playerImage.transform.localPosition.y;
        }
    }
    
    private void SetPlayerImagePosition()
    {
        int playerLevel = PlayerProgression.Instance.CurrentProgressionLevel;
        float BossOffset = 0;
        // Every fifth level is drawn lower, with a 2.1 downward offset. Level 10 places the marker
        // at node + (-1.1, -2.1, 0). Level 0 also matches because 0 % 5 == 0.
        if(playerLevel % 5 == 0)
        {
            BossOffset = 2.1f;
        }

        Vector3 nodeButtonPosition = m_mapNodes[playerLevel].position + new Vector3(-m_fImageOffsetX,-BossOffset,0);
        m_playerImage.transform.position = new Vector3(nodeButtonPosition.x, nodeButtonPosition.y, nodeButtonPosition.z);
    }

    private void MovePlayer()
    {
        // The target is computed the same way as in SetPlayerImagePosition, so the marker ends
        // exactly where a fresh screen would place it.
        int playerLevel = PlayerProgression.Instance.CurrentProgressionLevel;
        float BossOffset = 0;
        if(playerLevel % 5 == 0)
        {
            BossOffset = 2.1f;
        }

        Vector3 nodeButtonPosition = m_mapNodes[playerLevel].position + new Vector3(-m_fImageOffsetX,-BossOffset,0);
        nodeButtonPosition = new Vector3(nodeButtonPosition.x, nodeButtonPosition.y, nodeButtonPosition.z);
        
        // Move player to next node
        m_playerImage.transform.position = Vector3.MoveTowards(m_playerImage.transform.position, nodeButtonPosition, 5 * DeltaTime);

        // Exact comparison works because MoveTowards returns the target itself once the remaining
        // distance is within one step.
        if(m_playerImage.transform.position == nodeButtonPosition)
        {            
            m_movePlayerToNextLevel = false;
            /// Open next fight after winning in arena
            if(Globals.DoOpenNextFight)
            {
                MenuControllerObject.ShowPopupScreen("LeagueFightPopupScreen");
                Globals.DoOpenNextFight = false;
            }
            
            // The friend check runs on every arrival, and its result is passed to the stored
            // callback.
            bool hasBeatenAFriend = m_facebookOnMap.BeatFriend();
            
            if(m_callback != null)
            {
                m_callback(hasBeatenAFriend);
            }
            
            // Tutorial stages that lead away from the map keep the arrow hidden. Any other
            // unfinished stage shows it at the arrival node.
            if(!FTUE.Instance.IsFTUEComplete)
            {
                if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
                {
                    m_mapNodeArrow.SetActive(false);
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_7"), InfoBubble.eCallOfAction.None, () =>
                    {
                        MenuControllerObject.GarageScreenObject.IsPlayerComingFromMap = true;
                        MenuControllerObject.ShowMenuScreen("GarageScreen");
                    });
                }
                else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS)
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE )
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE )
                {
                    m_mapNodeArrow.SetActive(false);
                }                 
                else if( FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT )
                {
                    m_mapNodeArrow.SetActive(false);
                }               
                else
                {
                    m_mapNodeArrow.SetActive(true);
                }
            }
            
            m_eventHandler.ShowScreen();
        }
    }
    
    private void MovePlayerToNextLevel()
    {
        m_movePlayerToNextLevel = true;
        // If no node was marked current, the node the player just left (level - 1) is used, so its
        // animation can be stopped before the new node takes over.
        if(m_currentLevelNodeButton == null)
        {
            m_currentLevelNodeButton = m_mapNodes[PlayerProgression.Instance.CurrentProgressionLevel - 1].GetChild(0).Find("fight_button").GetComponent<UIButton>();
        }

        Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
        anim.playAutomatically = false;
        anim.Stop();
        
        // ActivateCurrentNode reads CurrentProgressionLevel, so the level must already be advanced
        // when this runs.
        ActivateCurrentNode();
    }

    public void ChangePlayerNodeState(Action<bool> callback)
    {
        m_callback = callback;
        // The fight type is read for the level just played (SelectedProgressionLevel), not the new
        // current level.
        if(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS)
        {
            ButtonControlAfterBossFight(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
            
            // For a boss win, the transition effect runs first. Inside its callback the
            // championship feedback is started and the marker begins moving. Buttons come back
            // only when the feedback's own callback runs.
            MenuControllerObject.IntermediateScreen.ActivateScreenWithEffect(()=>{
                MenuControllerObject.LeagueChampionShipFeedback.ActivateChampionShipFeedback(()=>
                {
                    MenuControllerObject.IntermediateScreen.ActivateBoss();
                    ButtonControlAfterBossFight(true);
                    MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
                });
                MovePlayerToNextLevel();
            });
        }
        else
        {
            MovePlayerToNextLevel();
        }
    }
    
    private void ActivateCurrentNode()
    {
        int playerlevel = PlayerProgression.Instance.CurrentProgressionLevel;
        // Child 0 is taken as the fight prefab that FillMapData parented to this node.
        GameObject currentNode = m_mapNodes[playerlevel].GetChild(0).gameObject;
        
        UIButton fightButton = currentNode.transform.Find("fight_button").GetComponent<UIButton>();
        fightButton.gameObject.SetActive(true);
        m_currentLevelNodeButton = fightButton;
        
        Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
        
        if(FTUE.Instance.IsFTUEComplete)
        {
            anim.playAutomatically = true;
            anim.Play();
        }
        
        // Keeps the node animation running even while the node is outside the camera view.
        anim.cullingType = AnimationCullingType.AlwaysAnimate;
        
        nodeActivationVFX.transform.position = m_currentLevelNodeButton.transform.position;
        nodeActivationVFX.Play();
        
		// The sound plays only once the UI sound table has been filled.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_NODE_EXPLODE"], Globals.SFXVol, false, "amtag_SFX");
		}
    }

    public void ChangeFinalNode()
    {
        // Does nothing when no node is current, so a second call after the first has cleared it is
        // harmless.
        if(m_currentLevelNodeButton == null)
        {
            return;
        }
               
        Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
        anim.playAutomatically = false;
        anim.Stop();
        
        // Clearing the current button stops the node animation started by CallFTUE and FinishFTUE.
        m_currentLevelNodeButton = null;

        ButtonControlAfterBossFight(false);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
        
        // Same boss-victory sequence as in ChangePlayerNodeState, but without moving the marker.
        MenuControllerObject.IntermediateScreen.ActivateScreenWithEffect(()=>{
            MenuControllerObject.LeagueChampionShipFeedback.ActivateChampionShipFeedback(()=>
            {
                MenuControllerObject.IntermediateScreen.ActivateBoss();
                ButtonControlAfterBossFight(true);
                MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
            });
        });
    }

    public void SetStarOnPlayedNode()
    {
        int playedLevelIndex = PlayerProgression.Instance.SelectedProgressionLevel;
        GameObject playedStar = m_mapNodes[playedLevelIndex].GetChild(0).gameObject;
		UIProgressBar playedLevelScore = playedStar.transform.Find("fight_button/star").GetComponent<UIProgressBar>();
        // Maps the won stars onto the bar's 0–1 range: 2 stars gives 2/3 ≈ 0.667.
        playedLevelScore.Value = (float)Globals.WinStarCount / 3.0f;
        playedLevelScore.gameObject.SetActive(true);
    }

    private void FillMapData()
    {
 		// Node 0 always gets the tutorial prefab, whatever MapDataList[0] says, and it gets its
 		// own delegate instead of SetNodeStates.
 		GameObject fightObj = Instantiate(tutorialFightPrefab) as GameObject;
 		fightObj.transform.parent = m_mapNodes[0];
 		fightObj.transform.localPosition = new Vector3(0.0f,0.75f,0.0f);
        fightObj.transform.localRotation = Quaternion.identity;
        
        UIButton playerMarkerButton = fightObj.transform.Find("fight_button").GetComponent<UIButton>();
        playerMarkerButton.SetValueChangedDelegate(TutorialNodeButtonDelegate);
        
        // Levels from 1 up get a prefab chosen by fight type. m_mapNodes needs at least
        // MapDataList.Count entries.
        for(int i=1; i<MapScreenManager.Instance.MapDataList.Count; i++)
        {
            eFightType fightType = MapScreenManager.Instance.MapDataList[i].FightType;
            fightObj = null;
            switch(fightType)
            {
            case eFightType.KO:
				fightObj = Instantiate(defaultFightPrefab) as GameObject;
				fightObj.transform.parent = m_mapNodes[i];
               	fightObj.transform.localPosition = new Vector3(0.0f,0.75f,0.0f);
                break;
                
            case eFightType.ROUND:
				fightObj = Instantiate(roundFightPrefab) as GameObject;
				fightObj.transform.parent = m_mapNodes[i];
                fightObj.transform.localPosition = new Vector3(0.0f,0.75f,0.0f);
                break;
                
            case eFightType.SURVIVE:
				fightObj = Instantiate(surviveFightPrefab) as GameObject;
				fightObj.transform.parent = m_mapNodes[i];
                fightObj.transform.localPosition = new Vector3(0.0f,0.75f,0.0f);
                break;
                
            case eFightType.TIME:
				fightObj = Instantiate(timeFightPrefab) as GameObject;
				fightObj.transform.parent = m_mapNodes[i];
                fightObj.transform.localPosition = new Vector3(0.0f,0.75f,0.0f);
                break;
                
            case eFightType.BOSS:
               	fightObj = Instantiate(bossFightPrefab) as GameObject;
				fightObj.transform.parent = m_mapNodes[i];
                // Boss prefabs sit higher above the node (1.2 instead of 0.75).
                fightObj.transform.localPosition = new Vector3(0.0f,1.2f,0.0f);
                break;
            }
            fightObj.transform.localRotation = Quaternion.identity;
            
            SetNodeStates(fightObj, i);
        }
    }
    
    private void SetNodeStates(GameObject obj, int index)
    {		
        UIButton fightButton = obj.transform.Find("fight_button").GetComponent<UIButton>();
        // Every progression node shares one delegate, which tells nodes apart by the level number
        // label set below.
        fightButton.SetValueChangedDelegate(ProgressionNodeButtonDelegate);
        
        GameObject bonus = null;
        eFightType fightType = MapScreenManager.Instance.MapDataList[index].FightType;
        if(fightType == eFightType.BOSS)
        {
            string bossName = MapScreenManager.Instance.MapDataList[index].BossName;
            
			// A boss button shows that boss's art, loaded by name from Resources with an "_Alpha"
			// companion texture.
			fightButton.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/map/" + bossName);
			fightButton.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("boss/map/" + bossName + "_Alpha"));
            
            bonus = obj.transform.Find("fight_button/bonus").gameObject;
        }
        
		UIProgressBar playerProgressStar = obj.transform.Find("fight_button/star").GetComponent<UIProgressBar>();
        SpriteText levelIndex = obj.transform.Find("levelnum_bg/levelnum").GetComponent<SpriteText>();
        // This label is the only source of the selected level: ProgressionNodeButtonDelegate
        // parses it back to an int.
        levelIndex.text = MapScreenManager.Instance.MapDataList[index].LevelNumber.ToString();

        int currentLevel            = PlayerProgression.Instance.CurrentProgressionLevel;
        // Clamps the cleared boss count to the last boss entry and writes it back, so the index
        // below stays in range once all bosses are cleared.
        if(PlayerProgression.Instance.ClearedBossCount >= MapScreenManager.Instance.BossBonusDataList.Count)
        {
            PlayerProgression.Instance.ClearedBossCount = MapScreenManager.Instance.BossBonusDataList.Count - 1;
        }
        int nextBossFightLevelNumber    = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].LevelNumber;

        // Nodes before the next boss show as cleared with stars, as current, or as hidden.
        // Example: current 7, next boss 10 → nodes 1–6 show stars, node 7 animates, nodes 8–9 are
        // hidden.
        if(index < nextBossFightLevelNumber)
        {
            if(index < currentLevel)
            {
                int starCount = PlayerProgression.Instance.GetStarCount(index);
                playerProgressStar.Value = (float)starCount / 3.0f;
                
                if(bonus != null)
                {
                    BonusRewardSystem reward = bonus.AddComponent<BonusRewardSystem>();
                    reward.BossID = m_iBossID;
                    m_iBossID++;
                    bonus.SetActive(false);
                }
            }
            else if(index == currentLevel)
            {
                playerProgressStar.gameObject.SetActive(false);
                m_currentLevelNodeButton = fightButton;
                
                Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
                
                if(FTUE.Instance.IsFTUEComplete)
                {
                    anim.playAutomatically = true;
                    anim.Play();
                }
            }
            else
            {
                fightButton.gameObject.SetActive(false);
                playerProgressStar.gameObject.SetActive(false);
            }
        }
        else if(index == nextBossFightLevelNumber)
        {
            if(index == currentLevel) // if player have not surpass this level, Show the node
            {
                int starCount = PlayerProgression.Instance.GetStarCount(index);
                // Zero stars on the current boss means it has not been beaten yet, so it becomes
                // the animated current node.
                if(starCount == 0)
                {
                    m_currentLevelNodeButton = fightButton;
                    Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
                    
                    if(FTUE.Instance.IsFTUEComplete)
                    {
                        anim.playAutomatically = true;
                        anim.Play();
                    }
                    
                    playerProgressStar.gameObject.SetActive(false);
                }
                else
                {
                    playerProgressStar.Value = (float)starCount / 3.0f;

                    // Active Boss Bonus For Replay
                    BonusRewardSystem reward    = bonus.AddComponent<BonusRewardSystem>();
                    reward.BossID               = m_iBossID;
                    m_iBossID++;
                    bonus.SetActive(false);
                    
                    // A boss already won is only replayable: it keeps its stars and skips the
                    // bonus timer setup below.
                    return;
                }
                playerProgressStar.Value = (float)starCount / 3.0f;
            }
            
            // Reached for an unbeaten current boss, or for a future boss node that stays visible
            // ahead of the player. Its bonus gets an ID and possibly a timer.
            m_currentBossBonusObject = m_mapNodes[nextBossFightLevelNumber].GetChild(0).gameObject;
            BonusRewardSystem rewardTime = bonus.AddComponent<BonusRewardSystem>();
            rewardTime.BossID = m_iBossID;
            m_iBossID++;
            // The timer runs once the tutorial is complete or has reached the upgrade stages. An
            // expired timer is removed, its reward saved by boss ID, and the bonus hidden.
            if(FTUE.Instance.IsFTUEComplete)
            {
                LeagueChampionShip timer = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
                if(timer.IsTimeOver())
                {
                    Destroy(timer);
                    BonusRewardManager.Instance.SaveBonusReward(rewardTime.BossID);
                    bonus.SetActive(false);
                }
                else
                {
                    timer.UpdateTimer();
                }
            }
            else if(FTUE.Instance.CurrentStageFTUE >= eFTUE_STAGE.UPGRADE_LA_STAGE)
            {
                LeagueChampionShip timer = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
                if(timer.IsTimeOver())
                {
                    Destroy(timer);
                    BonusRewardManager.Instance.SaveBonusReward(rewardTime.BossID);
                    bonus.SetActive(false);
                }
                else
                {
                    timer.UpdateTimer();
                }
            }
            else
            {
                // Earlier tutorial stages keep the bonus hidden; the INTRO_BOSS_BONUS stage later
                // starts it through StartCurrentBossBonusTimer.
                bonus.SetActive(false);
            }
            playerProgressStar.gameObject.SetActive(false);
        }
        else
        {
            // Nodes after the next boss are hidden. Boss nodes among them still take the next boss
            // ID so the numbering stays in map order.
            playerProgressStar.gameObject.SetActive(false);
            fightButton.gameObject.SetActive(false);
            if(bonus != null)
            {
                BonusRewardSystem reward = bonus.AddComponent<BonusRewardSystem>();
                reward.BossID = m_iBossID;
                m_iBossID++;
                bonus.SetActive(false);
            }
        }
    }
	
	public void UnlockAllNodeCheat()
	{
		// Advances five levels, clamped to 1..node count. Example with 61 nodes and current level
		// 3: target 8 and page (8-1)/5 = 1. Levels 3–7 each get 3 stars and +3 trophies (+15 in
		// all), the current level ends at 8 and ClearedBossCount at 1.
		int currentLevel = PlayerProgression.Instance.CurrentProgressionLevel;
        currentLevel += 5;
		
        currentLevel                = Mathf.Clamp(currentLevel , 1, m_mapNodes.Count);
        int pageNumber              = (currentLevel - 1) / 5;
        pageNumber                  = Mathf.Clamp(pageNumber, 0, 11);
		
		int i = PlayerProgression.Instance.CurrentProgressionLevel;
		for(; i < currentLevel; i++)
		{
            // The selected and current levels are set per step, so SaveStarCount records 3 stars
            // for level i.
            PlayerProgression.Instance.SelectedProgressionLevel = i;
			PlayerProgression.Instance.SaveStarCount(3);
			PlayerProgression.Instance.CurrentProgressionLevel = i;
            ServerCodeWrapper.Instance.MyPvPProfile.PvPTrophies += 3;
		}
        // Ends on the level one past the last starred level; the clamp only limits it to the node
        // count.
        PlayerProgression.Instance.CurrentProgressionLevel = Mathf.Clamp(i, i, m_mapNodes.Count);
        PlayerProgression.Instance.ClearedBossCount = pageNumber;
	}
	
	public void StartCurrentBossBonusTimer()
	{
		// Needs m_currentBossBonusObject set, normally by SetNodeStates. A fresh timer component
		// is added, reset and shown.
		GameObject bonus = m_currentBossBonusObject.transform.Find("fight_button/bonus").gameObject;
		bonus.SetActive(true);
		LeagueChampionShip timer = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
        timer.ResetBossTimer();
		timer.UpdateTimer();
	}
	
	public void ActivateTillNextBoss()
	{
		// The old bonus timer is removed first, and its boss ID is recorded in BossBonusID.
		DeactivatePreviousBonus();
		
		// On the last map level there is no later boss to open, so only the deactivation above
		// happens.
		if(PlayerProgression.Instance.CurrentProgressionLevel >= MapScreenManager.Instance.MapDataList.Count - 1)
			return;
			
        int playerLevel         = PlayerProgression.Instance.CurrentProgressionLevel;
		// The five-level page before the current level becomes the cleared boss count. Level 11
		// gives (11-1)/5 = 2, so BossBonusDataList[2] names the next boss.
		int pageNumber 	        = (playerLevel - 1) / 5;
		PlayerProgression.Instance.ClearedBossCount = pageNumber;
		
		if(PlayerProgression.Instance.ClearedBossCount >= MapScreenManager.Instance.BossBonusDataList.Count)
		{
			PlayerProgression.Instance.ClearedBossCount = MapScreenManager.Instance.BossBonusDataList.Count - 1;
		}
		int nextBossFightLevelNumber	= MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].LevelNumber;
		// From the current level up to the boss, every fight button is hidden except the boss's,
		// which is shown and enabled. Stars are hidden on all of them.
		for(int i = playerLevel; i <= nextBossFightLevelNumber; i++)
		{
			GameObject node = m_mapNodes[i].GetChild(0).gameObject;
			UIButton fightButton = node.transform.Find("fight_button").GetComponent<UIButton>();
			UIProgressBar playerProgressStar = node.transform.Find("fight_button/star").GetComponent<UIProgressBar>();
			if(i == nextBossFightLevelNumber)
			{
                fightButton.gameObject.SetActive(true);
                fightButton.controlIsEnabled = true;
			}
			else
			{
				fightButton.gameObject.SetActive(false);
			}
			playerProgressStar.gameObject.SetActive(false);
		}
		m_mapNodes[nextBossFightLevelNumber].GetChild(0).Find("fight_button/bonus").gameObject.SetActive(true);
		m_currentBossBonusObject = m_mapNodes[nextBossFightLevelNumber].GetChild(0).gameObject;
		LeagueChampionShip timer = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
        timer.ResetBossTimer();
		timer.UpdateTimer();
	}
	
	private void DeactivatePreviousBonus()
	{
		// Without a current bonus node there is nothing to deactivate, and BossBonusID keeps its
		// old value.
		if(m_currentBossBonusObject == null)
			return;
		LeagueChampionShip timer = m_currentBossBonusObject.GetComponent<LeagueChampionShip>();
		if(timer != null)
		{
			Destroy(timer);
		}
        GameObject bonus = m_currentBossBonusObject.transform.Find("fight_button/bonus").gameObject;
        // Expects the bonus object to carry the BonusRewardSystem added in SetNodeStates.
        BossBonusID = bonus.GetComponent<BonusRewardSystem>().BossID;
		bonus.SetActive(false);
	}
	
	public void SetPlayerImage(Texture2D texture)
	{
		m_playerImage.GetComponent<Renderer>().material.mainTexture      = texture;
	}

    // Node Delegate
    private void ProgressionNodeButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        m_canGiveBonusRewardToPlayer = false;
        // The level comes from the label sibling of the pressed button (see SetNodeStates). The
        // label must hold a plain integer, or int.Parse throws.
        int progressionNumber = int.Parse(obj.transform.parent.Find("levelnum_bg/levelnum").GetComponent<SpriteText>().Text.Trim());
        PlayerProgression.Instance.SelectedProgressionLevel = progressionNumber;
        // Levels beyond the current one get a boss taunt instead of a fight, unless
        // DontCheckBossFightCondition is set.
        if(!DontCheckBossFightCondition && PlayerProgression.Instance.SelectedProgressionLevel > PlayerProgression.Instance.CurrentProgressionLevel)
        {
            string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
            NPCManager.ShowNPCSupportCharacter(GetTextById("npc_" + bossName + "_name"), GetTextById("npc_play_previos_fight_taunt"), bossName, InfoBubble.eCallOfAction.None, ()=>{});
            return;
        }
        
        // Check For Boss Fight--------------------------------
        if(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS
            && m_currentBossBonusObject != null
            && m_currentBossBonusObject == m_mapNodes[PlayerProgression.Instance.SelectedProgressionLevel].GetChild(0).gameObject
            && m_currentBossBonusObject.GetComponent<LeagueChampionShip>() != null)
        {
            m_canGiveBonusRewardToPlayer = true;
        }
        
        // The bonus flag was reset at the top, so ordinary fights leave it false before the league
        // fight popup opens.
        Globals.FightCategory = eFightCategory.LEAGUE_FIGHT;
        MenuControllerObject.ShowPopupScreen("LeagueFightPopupScreen");
        m_facebookOnMap.GetFriendInfo();
    }

 	private void TutorialNodeButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        // The tutorial fight is fixed: level 0, KO rules, the tutorial AI file with ±400
        // adaptation points, and one robot per side with identical stats.
        PlayerProgression.Instance.SelectedProgressionLevel = 0;
        Globals.FightCategory = eFightCategory.TUTORIAL_FIGHT;
        Globals.FightType = eFightType.KO;
        Globals.AIParameters.AIFile             		= "tutorial";
		Globals.AIParameters.SmartLevelUpPoints     	= 400;
		Globals.AIParameters.SmartLevelDownPoints   	= -400;
		Globals.PlayerSquad.Clear();
		Globals.OpponentSquad.Clear();
		Globals.PlayerSquad.Add(new RobotInfo("coyote_se", 7000, 470, 890, 5.0f, 100, 1330));
		Globals.OpponentSquad.Add(new RobotInfo("cleaver_se", 7000, 470, 890, 5.0f, 100, 1330));
	
		LoadLevel.NextLevel = "special_event_arena";
		// The screen fades first, then the door closes; the Loading scene is loaded once the
		// door's reported closing time has passed.
		MenuControllerObject.FadeIn(false, () =>
		{
			CloseDoor();
		});
	}	
	
	void CloseDoor()
	{
		float time = DoorSlider.Instance.CloseTheDoor();
		// Invoke by name; LoadGamePlay must keep its name.
		Invoke("LoadGamePlay", time);
	}
	
	void LoadGamePlay()
	{
        Application.LoadLevel("Loading");
	}

    private void RobotButtonDelegate(IUIObject obj)
    {
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene",
                                                 "robots_drawer_screen", 0);
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
    }

    private void UpgradeButtonDelegate(IUIObject obj)
    {
    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene",
                                                 "upgrade_screen", 0);
        MenuControllerObject.ShowMenuScreen("UpgradeScreen");
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
    }

    private void GallaryButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene",
                                                 "comingsoon_screen", 0);
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			// Plays the error sound even though the popup opens anyway.
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ERROR"], Globals.SFXVol, false, "amtag_SFX");
		}
        MenuControllerObject.ShowPopupScreen("FightModePopup");
    }

    private void SupportCardButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene",
                                                 "research_card_screen", 0);
        MenuControllerObject.ShowMenuScreen("SupportCardsScreen");
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
    }

    private void BackButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }

    private void PvPButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "pvp_screen", 0);
        MenuControllerObject.ShowMenuScreen("PvPScreen");
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
    }

    private void QuickFightButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        Globals.FightCategory = eFightCategory.QUICK_FIGHT;
        MenuControllerObject.ShowPopupScreen("QuickFightPopup");
    }

    private void ExhibitionFightButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "map_screen",
                                                 "exhibition_fight_screen", 0);
        Globals.FightCategory = eFightCategory.EXHIBITION_FIGHT;
        MenuControllerObject.ShowPopupScreen("ExhibitionFightPopup");
    }

    private void FacebookLoginDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "map_screen",
                                                        "facebook", "map_fb_login", 0);

        // Login is tried only over a LAN or carrier connection; otherwise a popup tells the player
        // there is no internet.
        if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            FacebookScript.Instance.FacebookLogin();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, "OK",
                                    GenericPopup.PopupType.Confirm, (status) =>
            {
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
                
            }, false);
        }
    }

    /// <summary>
    /// Wraps the shared static flag, so a read from any MapScreen sees the value from the last node
    /// press.
    /// </summary>
    public bool CanGiveBonusRewardToPlayer
    {
        get
        {
            return m_canGiveBonusRewardToPlayer;
        }
        set
        {
            m_canGiveBonusRewardToPlayer = value;
        }
    }
    
    /// <summary>
    /// Boss ID of the bonus most recently deactivated by DeactivatePreviousBonus.
    /// </summary>
    public int BossBonusID
    {
        get;
        set;
    }
    
    public void SetMapPage(int pageIndex)
    {
        mapScroller.ScrollMapToPage(pageIndex);
    }

    public List<Transform> MapNodeList
    {
        get
        {
            return m_mapNodes;
        }
    }
    
    public EventHandlerOnMap EventHandler
    {
        get
        {
            return m_eventHandler;
        }
    }
    
    private void HitListDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        // The hit list button and ShowHitList open the same drawer screen.
        MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
    }
    
    public void ShowHitList()
    {
        MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
    }
    
    private void LeaderboardButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
        MenuControllerObject.ShowPopupScreen("LeaderboardPopupScreen");
    }
    
    /// <summary>
    /// Like FinishFTUE, but it does not enable the exhibition event or restart the current node's
    /// animation.
    /// </summary>
    public void SkipFTUE()
    {
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();
        
        m_mapNodeArrow.SetActive(false);
        
        ButtonControl(true);
        MenuControllerObject.BuffPopUp.ButtonControl(true);
        MenuControllerObject.GarageScreenObject.ButtonControl(true);
        MenuControllerObject.LeagueFightInfoPopUp.ButtonControl(true);
        MenuControllerObject.PayoutScreen.ButtonControl(true);
        MenuControllerObject.RobotsCardsScreen.ButtonControl(true);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
        MenuControllerObject.UpgradePopUp.ButtonControl(true);
    }
}
