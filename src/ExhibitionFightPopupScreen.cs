/*
 * Shows the exhibition fight popup. It copies the opponent's stats and reward into a
 * QuickFightData, fills the player and opponent cards, rates the difficulty from the two robot
 * ratings, and places posed 3D models of both robots under scene nodes for their cameras.
 * ShowScreen runs these steps in a fixed order: the reward text needs the generated data, and the
 * model loading, difficulty and later fight setup need the robots returned by the card fill.
 * Pressing fight writes the squads, fight type and AI settings into Globals, consumes the current
 * exhibition slot, then fades, closes the door and loads a random arena through the Loading scene.
 * HideScreen destroys both models.
 */
using UnityEngine;
using System;

public class ExhibitionFightPopupScreen : PopupBase, IMenuScreen
{
        private GameObject 					            defaultFightPrefab;
        private GameObject                              robotCardPrefab;
        
        private UIButton                 	            m_trans;
        private UIButton                 	            m_closeButton;
        private UIButton                 	            m_fightButton;
        private UIButton 					            m_robotListTrans;
		private UIButton 					            m_openRobotListButton;
	
	    private SpriteText					            m_fightTitle;
        private SpriteText                              m_fightWinReward;
		private SpriteText                              m_researchBonus;
        private SpriteText                              m_difficultyText;
		private UIButton 					            m_difficltyInfoButton;
        private SpriteText                              m_fightDesc;
        private UIProgressBar                           m_difficultyBar;
        private RobotDataFightInfo                      m_playerData;
        private RobotDataFightInfo                      m_opponentData;
        private float                                   m_OpponentRating;

        private GameObject 					            m_robotListScreen;
        private QuickFightData 				            m_quickFightData;
        private int 						            m_randomNameValue;
        private RobotInfo                               m_playerRobot;
        private RobotInfo                               m_opponentRobot;
        private bool                                    m_bIsFightButtonPressed;
        private GameObject                              m_fightButtonArrow;
		/// <summary>
		/// Set by SetDifficultyLevel. It chooses the AI file when the fight starts and the text of
		/// the difficulty info bubble.
		/// </summary>
		private eDifficulty								m_eDifficulty;
	
        /// <summary>
        /// Scene nodes that receive the instantiated player and opponent models. The Delete methods
        /// remove only their first child.
        /// </summary>
        private Transform m_robotParent      = null;
        private Transform m_oppRobotParent = null;            
        /// <summary>
        /// Camera transforms that are moved next to each model's camera_node when that model is
        /// loaded.
        /// </summary>
        private Transform m_myRobotCamera = null;
        private Transform m_opponentRobotCamera = null;
        
        private SpriteText m_timeText; 
        private TimeCountDown m_countDownText;
        
        
        private void Awake()
        {
                base.Awake();
                GetAllHandler();
        }
        
        
        private void Start()
        {
                base.Start();
        }
        
        private void Update()
        {
                base.Update();
        }
		
		
		/// <summary>
		/// Every child control is resolved by a fixed path under this popup. If a node is renamed,
		/// Find returns null and the chained GetComponent call throws.
		/// </summary>
		public new void GetAllHandler()
		{
			base.GetAllHandler();
			
            defaultFightPrefab                  = (GameObject)transform.Find("fightinfo/fightType/default_fight").gameObject;
            robotCardPrefab                         = (GameObject)(Resources.Load("menu_prefabs/RobotFightCard") as GameObject);
            
            m_trans                                 = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
            m_closeButton                           = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
            m_fightButton                           = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
            
            m_timeText = transform.Find("fightinfo/exhibition_time_text").GetComponent<SpriteText>();    
            m_countDownText= transform.Find("fightinfo/exhibition_count_down_time").GetComponent<TimeCountDown>();
            
			m_fightDesc                             = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();
			m_difficltyInfoButton					= transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
            m_difficultyBar                         = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();
            m_fightTitle                            = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
			
            m_difficultyText                        = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
            m_fightWinReward                        = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
			m_researchBonus							= transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
            m_fightButtonArrow                      = transform.Find("fightinfo/arrow").gameObject ;
	
			
            // Each card is wrapped in a RobotDataFightInfo, which later fills it with robot data
            // and supplies the rating used for difficulty.
            Transform playerTrans                   = transform.Find("fightinfo/panel_1/player_card") as Transform;
            m_playerData                            = new RobotDataFightInfo(playerTrans,false);

            
            Transform opponentTrans                 = transform.Find("fightinfo/panel_1/opponent_card") as Transform;
            m_opponentData                          = new RobotDataFightInfo(opponentTrans,false);
            
                      
           // These nodes are found by name across the whole scene. GameObject.Find only returns
           // active objects, so 3DRobotInfo and 3DRobotCam must be active when Awake runs.
           Transform robotInfoCamNode              = GameObject.Find("3DRobotInfo").transform;
           m_robotParent                           = robotInfoCamNode.Find("robot").transform;
           m_oppRobotParent                        = robotInfoCamNode.Find("opponent_robot").transform;
            
           Transform camNode                       = GameObject.Find("3DRobotCam").transform;
           m_myRobotCamera                         = camNode.Find("MyRobotCamera").transform;
           m_opponentRobotCamera                   = camNode.Find("OpponentCamera").transform;
    
			// Tapping the background node and tapping the close button both go to the same close
			// handler.
			m_trans.SetValueChangedDelegate(CloseButtonDelegate);
            m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
            m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
			m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);	
		}
		
		 public new void ShowScreen(bool immidiate = false)
        {
                base.ShowScreen(immidiate);
                
                // The versus sound is delayed by 0.6 and plays only when the SFX dictionary has
                // been filled.
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                        AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
                } 
				
				
				// This must come before ShowFightInfo, because SetGoldReward reads
				// m_quickFightData.Reward, which is created here.
				GenerateExhibitionFightData();
                m_bIsFightButtonPressed = false;
                
				// Sets m_playerRobot and m_opponentRobot, which the two model loaders and the
				// difficulty update in UpdateScreen all read.
				ShowFightInfo();

                LoadMyRobot();      
                LoadOpponentRobot();
                
                m_fightDesc.Text = GetTextById("komode_short_desc");
                m_fightButtonArrow.SetActive(false);
                
                // Refreshes buffs and difficulty and chooses between the fight button and the
                // countdown. CallFTUE runs after the arrow has been hidden just above, so it can
                // show the arrow again when needed.
                UpdateScreen();
                CallFTUE();

                if(!Globals.IsNonIncentiveAdsDisabled)
                {
                        CustomHeyzap.ShowBannerAd(string.Empty);
                }
		}       
        
        /// <summary>
        /// While the first-time tutorial is incomplete and a fight is available, the background and
        /// close buttons are disabled and the arrow is shown. This leaves the fight button as the
        /// only control still wired to act.
        /// </summary>
        private void CallFTUE()
        {       
                if(!FTUE.Instance.IsFTUEComplete && ExhibitionFightManager.Instance.IsExhibitionFightAvailable)
                { 
                        ButtonControl(false);
                        m_fightButtonArrow.SetActive(true);
                }
        }
    
        private void ButtonControl(bool enable)
        {
                m_trans.controlIsEnabled = enable;
                m_closeButton.controlIsEnabled = enable;
        }
        
        
        /// <summary>
        /// Destroys both 3D models so the next ShowScreen starts from empty parents, then shows the
        /// user data screen again.
        /// </summary>
        public new bool HideScreen(bool immidiate = false)
        {
                base.HideScreen(immidiate);
                
                DeleteMyRobot();
                DeleteOpponentRobot();
                
                MenuControllerObject.UserDataScreenObject.ShowScreen(false);
                return true;
        }
        
        
        public new void UpdateScreen()
        {
                base.UpdateScreen();
                this.GetComponent<BuffHandler>().SetBuffStatus();
                UpdatePlayerDifficulty();
                 
				
				// When a fight is available, the fight button shows and both timer labels hide.
				// Otherwise the button hides and the countdown targets the next slot, and the
				// timer labels keep whatever active state they already had.
				if(ExhibitionFightManager.Instance.IsExhibitionFightAvailable)
				{
					m_fightButton.gameObject.SetActive(true);
					m_timeText.gameObject.SetActive(false);
                    m_countDownText.gameObject.SetActive(false);
				}
                else
				{	
					m_fightButton.gameObject.SetActive(false);
					m_countDownText.TargetTime = ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(System.DateTime.Now);
					m_countDownText.UpdateScreen = this;
				}
        }
        
        public new string BackScreenName()
        {
                base.BackScreenName();
                return string.Empty;
        } 
        
        
        /// <summary>
        /// Copies the opponent's base stats into a QuickFightData, casting to int so fractional
        /// parts are dropped (a base Health of 1250.9 becomes 1250). The reward comes from
        /// ExhibitionFightManager.WinReward.
        /// </summary>
        private void GenerateExhibitionFightData()
        {
                RobotInfo robot =  ExhibitionFightManager.Instance.ExhibitionOpponentRobot;
                eGenerationType gen = robot.GenerationType;
                
                
                m_quickFightData        = new QuickFightData();
                m_quickFightData.RobotName = robot.Name;
                m_quickFightData.Health =(int) robot.Stats.Health.BaseValue;
                m_quickFightData.LightDamage = (int) robot.Stats.LightDamage.BaseValue;
                m_quickFightData.HeavyDamage = (int) robot.Stats.HeavyDamage.BaseValue;
                m_quickFightData.Reward =  ExhibitionFightManager.WinReward;
        }
        
        /// <summary>
        /// LoadGamePlay is invoked by name after the time that CloseTheDoor returns.
        /// </summary>
        private void CloseDoor()
        {
                float closeDoorTime = DoorSlider.Instance.CloseTheDoor();
                Invoke("LoadGamePlay",closeDoorTime);
                
        }
        
        
               
        private void LoadGamePlay()
        {
			// Random.Range with int arguments excludes the upper bound, so the index runs from 0
			// to 6 and each of the seven scene names is equally likely. The choice is handed over
			// through LoadLevel.NextLevel before the Loading scene is opened.
			string[] levels = { "grade1_pac_oilrig", "grade2_isa_fallenstatue", "grade1_apr_templeruins",  "grade1_pac_shipyard", 
				"grade1_isa_junkyard", "grade1_apr_chinastreet", "christmas_arena"}; 
			LoadLevel.NextLevel = levels[UnityEngine.Random.Range(0, levels.Length)];
				
			Application.LoadLevel("Loading");
		}
        
        
        private void ShowFightInfo()
        {
                SetFightCategory();
                SetGoldReward();
             
			    // The card setters return the RobotInfo they display. These are kept for model
			    // loading, difficulty updates and the fight squads.
			    m_playerRobot = m_playerData.SetPlayerRobotData(ExhibitionFightManager.Instance.ExhibitionPlayerRobot);
				m_opponentRobot = m_opponentData.SetOpponentRobotData(ExhibitionFightManager.Instance.ExhibitionOpponentRobot);
			
			    SetDifficultyLevel();
			    defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
        }
        
        
        /// <summary>
        /// The bonus is the reward times the all-cards coin bonus, floored. For example, a Reward
        /// of 1000 with a bonus of 0.15 gives 150.
        /// </summary>
        private void SetGoldReward()
        {
                //gold reward
				int researchBonus = Mathf.FloorToInt((float)m_quickFightData.Reward*SupportCardManager.Instance.GetAllCardsBonus(robotName: string.Empty, cardCategory:eCardCategory.COINS));
                m_fightWinReward.Text = "∞ "+m_quickFightData.Reward.ToString("###,###,###");
				//Gold Bonus text
				if( researchBonus == 0 )
                      m_researchBonus.Text =  Globals.ResearchBonusColor + researchBonus.ToString(" +0")+ "~";
 				else
						m_researchBonus.Text =  Globals.ResearchBonusColor + researchBonus.ToString(" +###,###,###")+ "~";
        }

        private void SetFightCategory()
        {
			m_fightTitle.Text = GetTextById("exhibition_fight_text").ToUpper();
        }
        
        private void SetDifficultyLevel()
        {			
			// Both ratings come from the card wrappers. With HPAmp set to 0, the two blocks below
			// leave them unchanged.
			float playerRating = m_playerData.GetRobotRating();
			float opponentRating = m_opponentData.GetRobotRating();
					
            float HPAmp = 0.0f;
            if(HPAmp != 0.0f)
            {
                playerRating += m_playerRobot.Stats.LightDamage.CurrentValue * HPAmp;
                playerRating += m_playerRobot.Stats.HeavyDamage.CurrentValue * HPAmp;
            }
            
            HPAmp = 0.0f;
            if(HPAmp != 0.0f)
            {
                opponentRating += m_opponentRobot.Stats.LightDamage.CurrentValue * HPAmp;
                opponentRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue * HPAmp;
            }
			
			// Difficulty is the rating gap measured against the opponent's rating. With an
			// opponent at 100: a player at 110 gives -10, below -5, so EASY; a player at 90 gives
			// 10, so MEDIUM; a player at 70 gives 30, in the 20 to under 45 band, so HARD; a
			// player at 50 gives 50, so EXTREME. The bar values are 0.25, 0.5, 0.75 and 1,
			// coloured green, yellow, orange and red.
			float difficultyRating = (opponentRating - playerRating);
			
            if(difficultyRating <  (opponentRating * -0.05f))
            {
                    m_difficultyBar.Value = 0.25f;
                    m_difficultyBar.SetColor(new Color(0, 1, 0, 1));
                    m_difficultyText.Text = GetTextById("difficulty_easy");
					m_eDifficulty = eDifficulty.EASY;
            }
            else if(difficultyRating >= (opponentRating * -0.05f) && difficultyRating < (opponentRating * 0.2f))
            {
                    m_difficultyBar.Value = 0.5f;
                    m_difficultyBar.SetColor(new Color(1, 1, 0, 1));
                    m_difficultyText.Text = GetTextById("difficulty_medium");
					m_eDifficulty = eDifficulty.MEDIUM;
            }
            else if(difficultyRating >= (opponentRating * 0.2f) && difficultyRating < (opponentRating * 0.45f))
            {
                    m_difficultyBar.Value = 0.75f;
                    m_difficultyBar.SetColor(new Color(1, 0.49f, 0, 1));
					m_eDifficulty = eDifficulty.HARD;
                    m_difficultyText.Text = GetTextById("difficulty_hard");
            }
            else
            {
                    m_difficultyBar.Value = 1.00f;
                    m_difficultyBar.SetColor(new Color(1, 0, 0, 1));
					m_eDifficulty = eDifficulty.EXTREME;
                    m_difficultyText.Text = GetTextById("difficulty_extreme");
            }
        }
        
        private void UpdatePlayerDifficulty()
        {
                // The player's rating is refreshed from the current robot before the difficulty is
                // rated again.
                m_playerData.UpdatePlayerRating(m_playerRobot);
                SetDifficultyLevel();
        }

        private void CloseButtonDelegate(IUIObject obj)
        {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                } 
				
                // The popup is closed through the menu controller, and the banner ad is hidden.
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

        /// <summary>
        /// This relies on ShowScreen having already set m_playerRobot, m_opponentRobot and
        /// m_eDifficulty.
        /// </summary>
        private void FightButtonDelegate(IUIObject obj)
        {
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);
			
                m_bIsFightButtonPressed = true;
			
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
                } 
				
				if(AudioManager.acBGMusic != null)
                {
                        StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
                }
                
			    Globals.FightType = eFightType.KO;
			    Globals.FightTime = -1;
			    // Each squad is cleared and left with exactly one robot. The AI file is picked
			    // from the KO fight type and the difficulty rated on this screen.
			    Globals.PlayerSquad.Clear();
			    Globals.PlayerSquad.Add(m_playerRobot);
			    Globals.OpponentSquad.Clear();
			    Globals.OpponentSquad.Add(m_opponentRobot);

			    Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, m_eDifficulty);
			    Globals.AIParameters.SmartLevelUpPoints = 80;
			    Globals.AIParameters.SmartLevelDownPoints = -80;
			
				// The current exhibition slot is disabled and the next fight time is set before
				// the fade begins.
				ExhibitionFightManager.Instance.DisableExhibitionFight();
				ExhibitionFightManager.Instance.SetNextExhibitionFightTime();
			
				// The door closing, and through it the delayed scene load, runs from the FadeIn
				// callback.
				MenuControllerObject.FadeIn(false,()=>{
                    CloseDoor();
                });
				CustomHeyzap.DestroyBannerAd();
                
        }

        private void OpenRobotListButtonDelegate(IUIObject obj)
        {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }
                        
                m_robotListScreen.SetActive(true);
        }

        private void DefaultFightDelegate(IUIObject obj)
        {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
				
				// With cheats enabled, tapping the fight-type button records a win directly.
				// Otherwise it shows the short description bubble with a duration of 4.0.
				if(Globals.CheatEnabled)
				{
				 	WinFight();	
				}
				else
				{					
                	HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft,string.Empty,GetTextById("komode_short_desc"), 4.0f);
				}
        }
		
		private void DifficultyInfoButtonDelegate(IUIObject obj)
		{
			 if(UISFXHelper.uiSfxDict.Count > 0)	
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], 
                                      Globals.SFXVol, false, "amtag_SFX");
			// Each difficulty maps to its own info text key. A value outside the four cases shows
			// no bubble.
			switch(m_eDifficulty)
			{
				case eDifficulty.EASY	:
					HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter,string.Empty,GetTextById("easy_difficulty_info"), 4.0f);
				break;
				case eDifficulty.MEDIUM	:
					HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter,string.Empty,GetTextById("medium_difficulty_info"), 4.0f);
				break;
				case eDifficulty.HARD	:
					HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter,string.Empty,GetTextById("hard_difficulty_info"), 4.0f);
				break;
				case eDifficulty.EXTREME	:
					HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter,string.Empty,GetTextById("extreme_difficulty_info"), 4.0f);
				break;
			}
			
		}
        
        
        
        
        /// <summary>
        /// Sets the layer on this node and, through recursion, on every descendant.
        /// </summary>
        private void ChangeLayersRecursively(Transform trans, string layerName)
        {
                trans.gameObject.layer = LayerMask.NameToLayer(layerName);

                foreach(Transform child in trans)
                {
                        ChangeLayersRecursively(child, layerName);
                }
        }
        
        private void DeleteMyRobot()
        {
                // Only the first child is destroyed. Destroy takes effect at the end of the frame,
                // so childCount still includes it until then.
                if(m_robotParent.childCount > 0)
                {
                	GameObject.Destroy(m_robotParent.GetChild(0).gameObject);
                }
        }
        
        private void DeleteOpponentRobot()
        {
                if(m_oppRobotParent.childCount > 0)
                {
                	GameObject.Destroy(m_oppRobotParent.GetChild(0).gameObject);
                }
        }
        
        private void LoadMyRobot()
        {
        	// Any previous model is cleared first. The model is then instantiated from
        	// robots/<Name>/<Name>, with _lo appended when Globals.IsLDDevice is set.
        	DeleteMyRobot();
    
        	string bundle = "robots/"+m_playerRobot.Name+"/"+m_playerRobot.Name;

            if(Globals.IsLDDevice)
                bundle += "_lo";
            
            Transform robot = GameObject.Instantiate((CustomResources.Load(bundle, typeof(Transform), PlayMotionAB.mainBundle)) as Transform) as Transform;
            
            // The whole hierarchy is moved to the MyRobotInfo layer. Then the model is parented,
            // zeroed in position, turned 135 degrees and scaled by the robot's multiplier.
            ChangeLayersRecursively(robot, "MyRobotInfo");
            
            robot.name      = m_playerRobot.Name;
            robot.parent    = m_robotParent;
            robot.localPosition      = Vector3.zero;
            robot.localRotation      = Quaternion.Euler(0, 135, 0);
            robot.localScale = m_playerRobot.ScaleMultipler * Vector3.one;
            
            Transform cameraNode = Utility.FindTransform(robot, "camera_node");
            // The camera is placed at the model's camera_node and then shifted by 0.1 on x and
            // -2.5 on z. The opponent's camera uses +2.5 on z instead.
            m_myRobotCamera.position = cameraNode.position;
			m_myRobotCamera.position += new Vector3(0.1f,0.0f,-2.5f);
			
            string animStateClip        = "stylepose";
            Animation anim              = robot.GetComponent<Animation>();
            // Models without an Animation component get one, so the stylepose clip can be added.
            // For a StateManagerDataName of abc, the clip path is
            // robots/abc/animation/abc@stylepose.
            if (anim == null) 
            {
                    anim = robot.gameObject.AddComponent<Animation>();   
            }
 
                        
            string clipName = "robots/"+m_playerRobot.StateManagerDataName + "/animation/" + m_playerRobot.StateManagerDataName + "@" + animStateClip;
             
            anim.AddClip(CustomResources.Load(clipName, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animStateClip);
            
            anim.Play(animStateClip);
            
            // Every mesh renderer under the model is switched to use light probes.
            MeshRenderer[] renderers = robot.GetComponentsInChildren<MeshRenderer>();
            for(int i = 0; i < renderers.Length; ++i)
                renderers[i].useLightProbes = true;
        	
            // The player model is passed to Utility.DisableObjectWithName with "boss"; the
            // opponent loader makes no such call.
            Utility.DisableObjectWithName(robot, "boss");
        }
        
        /// <summary>
        /// Follows the same steps as LoadMyRobot for the opponent, using its own parent and the
        /// OpponentInfo layer, a 40 degree turn, and the camera shifted +2.5 on z.
        /// </summary>
        private void LoadOpponentRobot()
        {
        	DeleteOpponentRobot();
    
        	string bundle = "robots/"+m_opponentRobot.Name+"/"+m_opponentRobot.Name;
            if(Globals.IsLDDevice)
                bundle += "_lo";
				  
            
            Transform robot = GameObject.Instantiate((CustomResources.Load(bundle, typeof(Transform), PlayMotionAB.mainBundle)) as Transform) as Transform;
            
            ChangeLayersRecursively(robot, "OpponentInfo");
            
            robot.name      = m_opponentRobot.Name;
            robot.parent    = m_oppRobotParent;
            robot.localPosition      = Vector3.zero;
            robot.localRotation      = Quaternion.Euler(0, 40, 0);
            robot.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;
        
        
            Transform cameraNode = Utility.FindTransform(robot, "camera_node");
            m_opponentRobotCamera.position = cameraNode.position;
			m_opponentRobotCamera.position += new Vector3(0.1f,0.0f,2.5f);
            string animStateClip        = "stylepose";
            Animation anim              = robot.GetComponent<Animation>();
            if (anim == null) 
            {
                    anim = robot.gameObject.AddComponent<Animation>();   
            }
			
            string clipName = "robots/"+m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + animStateClip;
            
            anim.AddClip(CustomResources.Load(clipName, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animStateClip);
            
            anim.Play(animStateClip);
            
            MeshRenderer[] renderers = robot.GetComponentsInChildren<MeshRenderer>();
            for(int i = 0; i < renderers.Length; ++i)
                renderers[i].useLightProbes = true;
        }
		
		/// <summary>
		/// Adds the selected robot and the opponent to the global squads, marks the fight as won,
		/// and opens the result screen without loading gameplay.
		/// </summary>
		private void WinFight()
		{
			Globals.PlayerSquad.Add((RobotInfo)UserData.Instance.SelectedRobot);
			Globals.OpponentSquad.Add(m_opponentRobot);
			
			Globals.FightResult = eFightResult.WIN;
			
			MenuControllerObject.ShowMenuScreen("ExhibitionFightResultScreen");
		}
		
		 
       
}
