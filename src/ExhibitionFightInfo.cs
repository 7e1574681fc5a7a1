/*
 * Drives the exhibition-fight entry on the menu: it shows the player's and opponent's robot card
 * images, shows either a ready label or a countdown to the next exhibition slot, and opens the
 * ExhibitionFightPopup when tapped. Awake wires the child nodes and the click handler through
 * GetAllHandler. Start loads the card textures and finds the arrow. ShowScreen then picks the
 * ready text or the countdown from ExhibitionFightManager's availability. Starting the countdown
 * also reschedules the local notification for the next slot.
 */
using UnityEngine;
using System;

public class ExhibitionFightInfo : MenuBaseScreen, IMenuScreen
{       
        private UIButton 	 								m_exhibitionFightButton;
        private TimeCountDown 								m_exhibitionCountDown;
        private GameObject 									m_playerRobot;
		private GameObject 									m_opponentPlayer;
		private GameObject 									m_exhibitionArrow;
		
        private void Awake()
        {
                base.Awake();
                // Child nodes and the tap handler are resolved here, before Start or ShowScreen
                // run, because both read these fields.
                GetAllHandler();

        
        }
        
        private void Start()
        {
                base.Start();
				// Each card takes its main texture from menu_prefabs/robot_card/<robot name> and
				// its _AlphaTex from the same path plus _Alpha. The player card is set here and
				// the opponent card below.
				m_playerRobot.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/"+ExhibitionFightManager.Instance.ExhibitionPlayerRobotName) as Texture;
				m_playerRobot.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_card/"+ExhibitionFightManager.Instance.ExhibitionPlayerRobotName+"_Alpha"));
				m_opponentPlayer.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/"+ExhibitionFightManager.Instance.ExhibitionOpponentRobotName) as Texture;
				m_opponentPlayer.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_card/"+ExhibitionFightManager.Instance.ExhibitionOpponentRobotName+"_Alpha"));
				m_exhibitionArrow = transform.Find("arrow").gameObject;
        }
        
        private void Update()
        {
                base.Update();
        }
		
		public void GetAllHandler()
		{
				m_exhibitionFightButton = this.GetComponent<UIButton>();
				m_exhibitionCountDown = transform.Find("exhibition_count_down_time").GetComponent<TimeCountDown>();
				m_playerRobot = transform.Find("player_robot").gameObject;
				m_opponentPlayer = transform.Find("opponent_robot").gameObject;
				m_exhibitionFightButton.SetValueChangedDelegate(ExhibitionFightButtonDelegate);
		}
         
        /// <summary>
        /// Declared with new, so it hides the base ShowScreen. Only calls made through this class
        /// reach it, and the base version is not called from here.
        /// </summary>
        public new void ShowScreen(bool immidiate = false)
        {
				m_exhibitionArrow.SetActive(false);
			
			// Below progression level 6 the entry is deactivated, but the timer branch below still
			// runs.
			if(PlayerProgression.Instance.CurrentProgressionLevel < 6)
                this.gameObject.SetActive(false);
			
            if(ExhibitionFightManager.Instance.IsExhibitionFightAvailable)
                StopExhibitionTimer();
            else
                StartExhibitionTimer();
        }
		
		public void EnableExhibitionFight(bool enable)
		{
			this.gameObject.SetActive(enable);
		}
        
        public new bool HideScreen(bool immidiate = false)
        {
				CustomHeyzap.HideBannerAd();
               
                
                return true;
        }
        
        public  void UpdateScreen()
        {
                StopExhibitionTimer();
        }
        
        public  new string BackScreenName()
        {
                return string.Empty;
        }
        
        private void StartExhibitionTimer()
        {
                // The countdown targets the next slot after the current local time and gets a
                // reference back to this screen through its UpdateScreen field.
                m_exhibitionCountDown.TargetTime = ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(System.DateTime.Now);
                m_exhibitionCountDown.UpdateScreen = this;
				// The earlier exhibition notification is removed before a new one is scheduled
				// under the same id, so repeated calls leave one pending alert at the next slot
				// time.
				CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.exhibition_event);
				System.DateTime nextFightTime = ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(System.DateTime.Now);				
				string notfMsg = "Exhibition Event Avaiable";
				CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.exhibition_event,notfMsg,nextFightTime,"ironkill_notification_sound", 1, "noimage", true);
        }
        
        private void StopExhibitionTimer()
        {
                // Replaces the countdown label's text with the localized ready string.
                // UpdateScreen routes here as well.
                m_exhibitionCountDown.GetComponent<SpriteText>().Text = GetTextById("exhibition_ready_text");
        }
        
        private void ExhibitionFightButtonDelegate(IUIObject obj)
        {
				// The menu sound plays only once the SFX dictionary has been filled.
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
				}
			
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "map_screen", "exhibition_fight_screen", 0);
				
			    // The category is written to Globals before the popup opens, so any code reading
			    // Globals.FightCategory afterwards sees EXHIBITION_FIGHT.
			    Globals.FightCategory = eFightCategory.EXHIBITION_FIGHT;
                MenuControllerObject.ShowPopupScreen("ExhibitionFightPopup");
        }
}
