/*
 * Pause popup for a running fight. ShowScreen saves Time.timeScale, sets it to zero and blocks
 * multi-touch, and the resume button, the backdrop tap and Escape hide the popup and restore time.
 * Restart spends one energy bar, reschedules the battery-full notification and closes the door,
 * then reloads the current scene through the "Loading" scene after the door's delay. Exit clears
 * the fight sound cache, resets the fight result and buffs, and goes to the garage the same way.
 * Awake wires the buttons through GetAllHandler, and Start finds the two squads that the restart
 * and cheat delegates use.
 */
using System;
using UnityEngine;

public class PauseScreen : PopupBase, IMenuScreen
{
		/// <summary>
		/// Help overlay opened from the help button. Escape closes it first when it is active.
		/// </summary>
		public InGameHelp m_inGameHelpScreen;

		UIButton	m_trans;
		UIButton	m_resumeButton;
		UIButton	m_restartButton;
		UIButton	m_helpButton;
		UIButton	m_exitButton;

		NotificationManager m_notiMgr;

		/// <summary>
		/// Time scale saved by ShowScreen just before pausing and put back by HideScreen. A saved
		/// zero falls back to 1.
		/// </summary>
		float		tempTimeScale;

		UIManager UIMgr;
		EnergyMeter m_energyMeter;
		SquadManager m_playerSM;
		SquadManager m_opponentSM;


		public PauseScreen()
		{
		}

		void Awake()
		{
				base.Awake();
				GetAllHandler();
		}

		// Use this for initialization
		void Start()
		{
				base.Start();
				m_playerSM = GameObject.Find("PlayerSquad").GetComponent<SquadManager>();
				m_opponentSM = GameObject.Find("OpponentSqaud").GetComponent<SquadManager>();
		}

		// Update is called once per frame
		void Update()
		{
				base.Update();

				if(Input.GetKeyDown(KeyCode.Escape))
				{
						ProcessBackButton();
				}
		}

		/// <summary>
		/// Escape closes the help overlay when it is showing and only resumes the fight when it is
		/// not, so one press never does both.
		/// </summary>
		void ProcessBackButton()
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
				
				if(m_inGameHelpScreen.gameObject.activeSelf)
						m_inGameHelpScreen.HideScreen(false);
				else
						ResumeButtonDelegate(null);
		}


		//**************************************************************
		//	GetAllHandler
		//**************************************************************
		public new void GetAllHandler()
		{
				base.GetAllHandler();

				UIMgr = GameObject.Find("UIManager").GetComponent<UIManager>();

				// Backdrop tap target, wired below to the same resume handler as the resume
				// button.
				m_trans = transform.Find("MC/trans").GetComponent<UIButton>();
				m_resumeButton = transform.Find("BC/bottom_bar/resume_button").GetComponent<UIButton>();
				m_restartButton = transform.Find("BC/bottom_bar/restart_button").GetComponent<UIButton>();
				m_helpButton = transform.Find("BC/bottom_bar/help_button").GetComponent<UIButton>();
				m_exitButton = transform.Find("BC/bottom_bar/exit_button").GetComponent<UIButton>();

				m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();
						
				m_energyMeter = transform.Find("BC/bottom_bar/restart_button/energy_bg").GetComponent<EnergyMeter>();

				m_trans.SetValueChangedDelegate(ResumeButtonDelegate);
				m_resumeButton.SetValueChangedDelegate(ResumeButtonDelegate);
				m_restartButton.SetValueChangedDelegate(RestartButtonDelegate);
				m_helpButton.SetValueChangedDelegate(HelpButtonDelegate);
				m_exitButton.SetValueChangedDelegate(ExitButtonDelegate);
				
				// With cheats on, the two empty bottom-bar slots become instant win and instant
				// lose buttons.
				if(Globals.CheatEnabled)
				{
						transform.Find("BC/bottom_bar/empty1").GetComponent<UIButton>().SetValueChangedDelegate(YouWinDelegate);
						transform.Find("BC/bottom_bar/empty2").GetComponent<UIButton>().SetValueChangedDelegate(YouLoseDelegate);			
				}
		}


		//**************************************************************
		//	ShowScreen
		//**************************************************************
		public void ShowScreen(bool immidiate = false)
		{
				base.ShowScreen(immidiate);

				// The old value must be read before zeroing, or HideScreen could only restore
				// zero.
				tempTimeScale = Time.timeScale;
				Time.timeScale = 0.0f;

				UIMgr.disableMultiTouch = true;

				// placed here because scale up anim was finished in base class
				if(Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT ||
				   Globals.FightCategory == eFightCategory.EXHIBITION_FIGHT ||
				   Globals.FightCategory == eFightCategory.PvP_FIGHT)
				{
						// Tutorial, exhibition and PvP fights show an empty meter, so the check
						// below also disables restart for them.
						m_energyMeter.RobotCurrentEnergy = 0;
						m_energyMeter.UpdateRobotEnergy();
				}
				else
				{
						m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
						m_energyMeter.UpdateRobotEnergy();
				}

				// With no energy left, restart is disabled because it would need a bar to spend.
				if(m_energyMeter.RobotCurrentEnergy == 0)
				{
						m_restartButton.controlIsEnabled = false;
				}

				if(Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT ||
				   Globals.FightCategory == eFightCategory.PvP_FIGHT)
				{
						// disable exit button
						m_exitButton.controlIsEnabled = false;
				}
		}


		//**************************************************************
		//	HideScreen
		//**************************************************************
		public bool HideScreen(bool immidiate = false)
		{
				base.HideScreen(immidiate);
				
				// If the popup opened at a time scale of 0.5, hiding restores 0.5. If it opened at
				// zero, or HideScreen runs before any ShowScreen left the field at its default
				// zero, time resumes at 1 so the game is not left frozen.
				if(tempTimeScale != 0.0f)
				{
						Time.timeScale = tempTimeScale;
				}
				else
				{
						Time.timeScale = 1.0f;
				}

				return true;
		}


		//**************************************************************
		//	UpdateScreen
		//**************************************************************
		public void UpdateScreen()
		{
				base.UpdateScreen();
		}


		//**************************************************************
		//	BackScreenName
		//**************************************************************
		public new string BackScreenName()
		{
				// Calls the base method but discards its result and returns an empty string.
				base.BackScreenName();

				return string.Empty;
		}


		//**************************************************************
		//	ResumeButtonDelegate
		//**************************************************************
		void ResumeButtonDelegate(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

				if(Globals.SFXVol != 0)  // 'SFXVol' check is bec that 'AudioFilterController' tag is not assigned to the previous 'AudioManager.PlayClip' if 'SFXVol = 0'
				{
						AudioManager.UpdateVolumeForTag("amtag_ability_sfx", Globals.SFXVol);
				}

				// HideScreen restores the time scale first, and then multi-touch, which ShowScreen
				// blocked, is allowed again.
				HideScreen(false);
				UIMgr.disableMultiTouch = false;
		}


		//**************************************************************
		//	RestartButtonDelegate
		//**************************************************************
		void RestartButtonDelegate(IUIObject obj)
		{
				// In these fight types restart only shows an empty meter and returns. It spends no
				// energy, and the popup stays open.
				if(Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT ||
				   Globals.FightCategory == eFightCategory.EXHIBITION_FIGHT ||			
				   Globals.FightCategory == eFightCategory.PvP_FIGHT)
				{
						m_energyMeter.RobotCurrentEnergy = 0;
						m_energyMeter.UpdateRobotEnergy();
						return;	
				}

				if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

				// One bar is spent per restart, and the meter is then refreshed from the stored
				// value so it shows the new count.
				UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);

				m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
				m_energyMeter.UpdateRobotEnergy();

				// After spending, the pending battery-full notification is replaced with one timed
				// from now. For example, 600 seconds left to full fires it ten minutes later.
				if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
				{
						CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full);

						DateTime fireTime = DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
						string message = string.Format(MenuBaseScreen.GetTextByTextID("robot_battery_full"), MenuBaseScreen.GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.robot_battery_full, 
						                                                         message, fireTime, "ironkill_notification_sound", 1, "noimage", true);	
				}

				// Both active fighters are marked not ready before the scene is left.
				m_playerSM.ActiveSquadMember.IsReadyToFight = false;
				m_opponentSM.ActiveSquadMember.IsReadyToFight = false;

				// Hiding restores the time scale before the Invoke below. Invoke runs on scaled
				// time, so at a scale of zero the reload would never fire.
				HideScreen(false);

				// close the door
				float delayInSecs = 0.0f;
				// The door's close duration becomes the reload delay. Without a DoorSlider the
				// delay stays 0.
				if(DoorSlider.Instance != null)
				{
						// It is required when restart and exit is clicked when door is closing
						InGameMenuController.DoorOpened = false;
						delayInSecs = DoorSlider.Instance.CloseTheDoor();
				}

				m_notiMgr.FadeIn(false, null);	
				// Invoke finds the method by its name string, so renaming RestartLevel would stop
				// the restart without a compile error.
				Invoke("RestartLevel", delayInSecs);
		}


		//**************************************************************
		//	HelpButtonDelegate
		//**************************************************************
		void HelpButtonDelegate(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

				m_inGameHelpScreen.ShowScreen(false);
		}


		//**************************************************************
		//	ExitButtonDelegate
		//**************************************************************
		void ExitButtonDelegate(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

				// Emptying the fight sound cache drops its references to those clips, so the
				// unload below can release them.
				if(FightSFXHelper.roboFightSfxDict.Count > 0)
						FightSFXHelper.roboFightSfxDict.Clear();
	
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
		
				// The fight result and buffs are reset before leaving, so the garage starts
				// without this fight's state.
				ResetGameDataWhenExit();

				HideScreen(false);

				// close the door
				float delayInSecs = 0.0f;
				if(DoorSlider.Instance != null)
				{
						// It is required when restart and exit is clicked when door is closing
						InGameMenuController.DoorOpened = false;
						delayInSecs = DoorSlider.Instance.CloseTheDoor();
				}

				m_notiMgr.FadeIn(false, null);		
				Invoke("LoadNextLevel", delayInSecs);
		}


		/// <summary>
		/// Runs after the door delay and sends the game to the garage through the Loading scene.
		/// </summary>
		void LoadNextLevel()
		{
				// Stopping BG music from here rather than from 'Loading'.
				if(AudioManager.acBGMusic != null)
				{
						// Every instance of the current background clip is stopped by name.
						AudioManager.StopAllInstancesWithClip(AudioManager.acBGMusic.name);
				}

				// The destination is stored in LoadLevel.NextLevel before the Loading scene is
				// loaded.
				LoadLevel.NextLevel = "grade1_garage";
				Application.LoadLevel("Loading");
		}


		void ResetGameDataWhenExit()
		{
				Globals.FightResult = eFightResult.NONE;
				BuffManager.Instance.ResetAllBuffs();
		}


		void RestartLevel()
		{
				// The current scene's name becomes the destination, so the fight reloads through
				// the Loading scene.
				LoadLevel.NextLevel = Application.loadedLevelName;
				Application.LoadLevel("Loading");
		}


		//**************************************************************
		//	YouWinDelegate
		//**************************************************************
		void YouWinDelegate(IUIObject obj)
		{
				// Resumes first so time runs again, then removes all of the opponent's health and
				// sets its death state with a 0.1 argument.
				ResumeButtonDelegate(obj);
				
				m_opponentSM.ActiveSquadMember.HealthMgr.ReduceHealth(m_opponentSM.ActiveSquadMember.HealthMgr.Health);
				m_opponentSM.ActiveSquadMember.SetState("death", 0.1f);
		}


		//**************************************************************
		//	YouLoseDelegate
		//**************************************************************
		void YouLoseDelegate(IUIObject obj)
		{
				ResumeButtonDelegate(obj);
				
				// Same as the win cheat, but the player's own active fighter loses all its health
				// and is set to death.
				m_playerSM.ActiveSquadMember.HealthMgr.ReduceHealth(m_playerSM.ActiveSquadMember.HealthMgr.Health);
				m_playerSM.ActiveSquadMember.SetState("death", 0.1f);
		}
}
