/*
 * A popup of buttons that change player data or game state directly. They add fixed amounts of
 * gems and gold, set the tutorial stage, deliver whole robot lists, unlock all map nodes, list
 * saved-game snapshots, send mail, open the ad mediation test suite, or start a knock-out quick
 * fight in a chosen arena. Awake looks up each child control by path and binds a handler to it.
 * The arena handlers write the fight setup into shared static state (Globals, LoadLevel.NextLevel
 * and the AI parameters), then fade, close the arena door, and load the Loading scene once the
 * door animation has run.
 */
using Heyzap;
using UnityEngine;

public class FightModePopupScreen : PopupBase, IMenuScreen
{
	#region PRIVATE_MEMBERS

	private	UIButton				m_trans		=   null;
	private	UIButton				m_closeButton  		=   null;
	private	UIButton				m_getGemsButton  	=   null;
	private	UIButton				m_getGoldButton  	=   null;
	private	UIButton				m_startFTUE 		=   null;
	private	UIButton				m_finishFTUE  		=   null;
	private	UIButton				m_deleteSnapshot 	= 	null;
	private	UIButton				m_unlockAsiaRobotButton  		=   null;
	private	UIButton				m_unlockAfricaRobotButton  		=   null;
	private	UIButton				m_unlockAmericaRobotButton  	=   null;
	private UIButton				m_unlockAllMapNodes		= 	null;
    private UIButton                m_sendMailButton        =   null;
	private	UIButton				m_ShowHeyZapUIButton	= 	null;
	private	UIButton				m_levelJunkyard			=	null;
	private	UIButton				m_levelShipyard			=	null;
	private	UIButton				m_levelChinastreat		=	null;
	private	UIButton				m_levelFallenStatue		=	null;
	private	UIButton				m_levelOilrig			=	null;
	private	UIButton				m_templeruins			=	null;
	private	UIButton				m_christmas				=	null;
	private	UIButton				m_specialeventArena		=	null;
	/// <summary>
	/// Label resolved in GetAllHandler and filled in Start; it is the only control here that gets
	/// no handler.
	/// </summary>
	private	SpriteText				m_versionNumber			= null;
	

	#endregion //PRIVATE_MEMBERS

	#region MONOBEHAVIOUR_METHODS

	/// <summary>
	/// Awakes this instance.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
		// Unity runs Awake before Start, so every field is resolved here before Start writes to
		// m_versionNumber; moving this call later would make Start dereference null.
		GetAllHandler ();
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		// Overwrites the label with fixed text each time the popup starts; nothing read here feeds
		// that text.
		m_versionNumber.Text = "Build Version : 0.2.9";	
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();
	}		

	#endregion //MONOBEHAVIOUR_METHODS

	#region PUBLIC_METHODS
	
	/// <summary>
	/// Inits the handlers.
	/// </summary>
	public void GetAllHandler ()
	{
		// The base lookup runs first, then each child is found by a path relative to this object.
		// If a path is renamed in the prefab, Find returns null and GetComponent throws, which
		// stops Awake before any handler below is bound.
		base.GetAllHandler();
		m_trans = transform.Find ("fightmode/bg_light/trans").GetComponent <UIButton> ();
		m_closeButton = transform.Find ("fightmode/close_button").GetComponent <UIButton> ();
		m_getGemsButton = transform.Find ("fightmode/getGems").GetComponent <UIButton> ();
		m_getGoldButton = transform.Find ("fightmode/getGold").GetComponent <UIButton> ();
		m_startFTUE = transform.Find ("fightmode/FTUE").GetComponent <UIButton> ();
		m_finishFTUE = transform.Find ("fightmode/FinishFTUE").GetComponent <UIButton> ();
        m_unlockAsiaRobotButton = transform.Find("fightmode/unlock_asia_robot").GetComponent <UIButton> ();
		m_unlockAmericaRobotButton = transform.Find ("fightmode/unlock_america_robot").GetComponent <UIButton> ();
		m_unlockAfricaRobotButton = transform.Find ("fightmode/unlock_africa_robot").GetComponent <UIButton> ();
		m_sendMailButton = transform.Find("fightmode/send_mail").GetComponent <UIButton>();
		m_deleteSnapshot = transform.Find ("fightmode/delete_snapshot").GetComponent <UIButton> ();
		m_levelJunkyard = transform.Find ("fightmode/junkyard").GetComponent <UIButton>();
		m_levelShipyard = transform.Find ("fightmode/shipyard").GetComponent <UIButton>();
		m_levelChinastreat = transform.Find ("fightmode/chinastreet").GetComponent <UIButton>();
		m_levelFallenStatue = transform.Find ("fightmode/fallenstatue").GetComponent <UIButton>();
		m_levelOilrig = transform.Find ("fightmode/oilrig").GetComponent <UIButton>();
		m_templeruins = transform.Find("fightmode/templeruins").GetComponent<UIButton>();
		m_christmas = transform.Find ("fightmode/christmas").GetComponent <UIButton> ();
		m_specialeventArena = transform.Find("fightmode/special_event_arena").GetComponent<UIButton>();
		m_unlockAllMapNodes = transform.Find ("fightmode/unlock_map_nodes").GetComponent <UIButton>();	
		m_versionNumber = transform.Find("fightmode/version").GetComponent<SpriteText>();	
		m_ShowHeyZapUIButton = transform.Find("fightmode/ShowHeyZapUIButton").GetComponent <UIButton>();	

		// Tapping the backdrop and tapping the close button both go through CloseButtonDelegate,
		// so both play the exit sound and hide the popup.
		m_trans.SetValueChangedDelegate (CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate (CloseButtonDelegate);
		m_getGemsButton.SetValueChangedDelegate (AddGemsDelegate);
		m_getGoldButton.SetValueChangedDelegate (AddGoldDelegate);
		m_startFTUE.SetValueChangedDelegate (StartFTUEDelegate);
		m_finishFTUE.SetValueChangedDelegate (FinishFTUEDelegate);
		m_unlockAsiaRobotButton.SetValueChangedDelegate (UnlockAsiaRobotsDelegate);
		m_unlockAmericaRobotButton.SetValueChangedDelegate (UnlockAmericaRobotsDelegate);
		m_unlockAfricaRobotButton.SetValueChangedDelegate (UnlockAfricaRobotsDelegate);	
		m_sendMailButton.SetValueChangedDelegate (SendMailDelegate);
		m_deleteSnapshot.SetValueChangedDelegate (DeleteSnapShot);

		// Each arena button gets its own loader; the loaders differ only in the scene name they
		// store in LoadLevel.NextLevel.
		m_levelJunkyard.SetValueChangedDelegate (LoadJunkyard);
		m_levelShipyard.SetValueChangedDelegate (LoadShipyard);
		m_levelChinastreat.SetValueChangedDelegate (LoadChinastreat);
		m_levelFallenStatue.SetValueChangedDelegate (LoadFllenStatue);
		m_levelOilrig.SetValueChangedDelegate (LoadOilrig);
		m_templeruins.SetValueChangedDelegate (LoadTempleruins);
		m_christmas.SetValueChangedDelegate (LoadChristmas);
		m_specialeventArena.SetValueChangedDelegate (LoadSpecialEventArena);	
		m_unlockAllMapNodes.SetValueChangedDelegate (UnlockAllMapNodesDelegate);	
		m_ShowHeyZapUIButton.SetValueChangedDelegate(ShowHeyZapUIButton);
	}

	/// <summary>
	/// Shows the screen.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		// Pass-through to PopupBase; the flag is handed on unchanged.
		base.ShowScreen(immidiate);
	}

	/// <summary>
	/// Hides the screen.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		// Whatever the base hide does, this always reports true to the caller.
		base.HideScreen(immidiate);
		return true;
	}

	/// <summary>
	/// Updates the screen.
	/// </summary>
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	/// <summary>
	/// Backs the name of the screen.
	/// </summary>
	/// <returns>The screen name.</returns>
	public string BackScreenName()
	{
		// The base result is discarded, so this popup names no screen to go back to.
		base.BackScreenName();
		return string.Empty;
	}
	#endregion //PUBLIC_METHODS

	#region PRIVATE_METHODS

	/// <summary>
	/// Closes the button delegate.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void CloseButtonDelegate(IUIObject obj)
	{
		// The exit sound plays only once the shared sound dictionary has entries; with an empty
		// dictionary the popup still closes, just silently.
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_HOME_EXIT], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.HidePopupScreen();	
	}

	private void AddGemsDelegate(IUIObject obj)
	{
		// Adds a fixed 10000 gems per tap and refreshes the user data screen so the new balance
		// shows at once; AddGoldDelegate does the same with 100000 gold.
		UserData.Instance.BalanceCurrency.AddGems(10000);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}

	private void AddGoldDelegate(IUIObject obj)
	{
		UserData.Instance.BalanceCurrency.AddGold(100000);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}

	private void StartFTUEDelegate(IUIObject obj)
   	{
		// Only the warning shows at once. The stage change, its save and the CustomPlayerPref wipe
		// all sit in the callback handed to ShowPlayerSupportCharacter, and they run in that order
		// only when that callback fires.
		NPCManager.ShowPlayerSupportCharacter("Warning", "Changes are not affected until you kill the Game. Remove the Game From the Memory and start again", InfoBubble.eCallOfAction.None, () =>
		{
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.FIGHT_STAGE;
	   		FTUE.Instance.SaveCurrentFTUEStage();
	   		CustomPlayerPref.DeleteAll();
		});  
   	}

	private void SendMailDelegate(IUIObject obj)
	{
		MailToTalberen.SendMail();
	}

	private void DeleteSnapShot(IUIObject obj)
	{
		// Without an authenticated session the tap does nothing; with one it opens the Play Games
		// snapshot list with the arguments shown.
		if(CustomAuthentication.Instance.IsAuthenticated)
		{
			Prime31.PlayGameServices.showSnapshotList(5, "Saved Game" , false, true);
		}
	}

	private void UnlockAllMapNodesDelegate(IUIObject obj)
	{
		// The map screen unlocks its nodes first. Then FightCategory is reset to NONE and the
		// currently loaded scene is reloaded by its own name, so this popup and the map come back
		// from a fresh scene load.
		MenuControllerObject.MapScreenObject.UnlockAllNodeCheat();
		Globals.FightCategory = eFightCategory.NONE;
		Application.LoadLevel(Application.loadedLevelName);	
	}

	private void FinishFTUEDelegate(IUIObject obj)		
	{
		FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
		FTUE.Instance.SaveCurrentFTUEStage();
		// The code after this call still runs within the same tap, so the starter robot check
		// below happens after the Splash load has been requested.
		UnityEngine.Application.LoadLevel ("Splash");		
		
		// Only when the player owns no robot: 'sumoistnoodle' is bought, owned, delivered and
		// selected in that order, so a player with no robots ends up with this one selected.
		if(UserData.Instance.OwnedRobots.Count <= 0)
		{
			UserData.Instance.BuyRobot("sumoistnoodle");	
			UserData.Instance.OwnRobot ();	
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle" ;
		}			
	}
	
	private void UnlockAsiaRobotsDelegate(IUIObject obj)				
    {
		// Delivers every name in the Asia faction list one by one; an empty list delivers nothing.
		// The America and Africa handlers below repeat this over their own lists.
		for (int i = 0; i < RobotDataReader.Instance.FactionAsiaRobotList.Count; i++)
		{
			string robotName = RobotDataReader.Instance.FactionAsiaRobotList[i] ;			
			UserData.Instance.DeliverRobot(robotName);
		}		
    }

	private void UnlockAmericaRobotsDelegate(IUIObject obj)				
	{
		for (int i = 0; i < RobotDataReader.Instance.FactionAmericaRobotList.Count; i++)
		{
			string robotName = RobotDataReader.Instance.FactionAmericaRobotList[i] ;			
			UserData.Instance.DeliverRobot(robotName);
		}		
	}

	private void UnlockAfricaRobotsDelegate(IUIObject obj)				
	{
		for (int i = 0; i < RobotDataReader.Instance.FactionAfricaRobotList.Count; i++)
		{
			string robotName = RobotDataReader.Instance.FactionAfricaRobotList[i] ;			
			UserData.Instance.DeliverRobot(robotName);
		} 		
	}


	private void LoadJunkyard(IUIObject obj)
	{
		// Every arena loader writes this same setup: a KO quick fight with FightTime -1, the
		// selected robot alone in the player squad, one new 'communistsmasher' in the opponent
		// squad, the 'balanced_easy' AI file, and level points of 20 and -20. Both squads are
		// cleared first, so repeated taps do not add extra robots.
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		// The arena scene name is stored in this static field rather than loaded directly; this
		// line is the only one that differs between the loaders.
		LoadLevel.NextLevel = "grade1_isa_junkyard";
		// CloseDoor runs only when FadeIn invokes this callback, not at the moment of the tap.
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadSpecialEventArena(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "special_event_arena";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadShipyard(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "grade1_pac_shipyard";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadChinastreat(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "grade1_apr_chinastreet";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadFllenStatue(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "grade2_isa_fallenstatue";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadOilrig(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "grade1_pac_oilrig";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadTempleruins(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "grade1_apr_templeruins";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void LoadChristmas(IUIObject obj)
	{
		Globals.FightCategory = eFightCategory.QUICK_FIGHT;
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		Globals.PlayerSquad.Clear ();
		Globals.PlayerSquad.Add (UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear ();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile = "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints = 20;
		Globals.AIParameters.SmartLevelDownPoints = -20;
		LoadLevel.NextLevel = "christmas_arena";
		MenuControllerObject.FadeIn(false, () => 
		{
			CloseDoor();
		});
	}

	private void CloseDoor()
	{
		// CloseTheDoor starts the door animation and returns its length, which becomes the Invoke
		// delay in seconds, so the scene change waits for the door to close. Invoke finds
		// LoadGamePlay by its string name, so renaming that method without updating the string
		// silently stops the load.
		float arenaDoorClosingAnimationLength = DoorSlider.Instance.CloseTheDoor (); 
		Invoke("LoadGamePlay",arenaDoorClosingAnimationLength);			
	}
	private void LoadGamePlay()
	{
		// Loads the Loading scene; the arena chosen earlier was already left in
		// LoadLevel.NextLevel before this runs.
		UnityEngine.Application.LoadLevel("Loading");
	}

	private void ShowHeyZapUIButton(IUIObject obj)
	{
		// Logs the tap, then opens the Heyzap mediation test suite.
		Debug.Log("ShowHeyZapUIButton");
		HeyzapAds.ShowMediationTestSuite();
	}
	#endregion //PRIVATE_METHODS

}
