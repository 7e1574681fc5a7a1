/*
 * Entry scene script that chooses the first scene to load. If the tutorial stage is INTRO, it sets
 * up the tutorial fight and loads the arena; otherwise it loads the garage scene asynchronously.
 * Start schedules LoadLevel through Invoke instead of calling it directly.
 */
using UnityEngine;

public class LoadGame : MenuBaseScreen
{
	public GameObject	m_loaderObject;
	
	AsyncOperation ao;
	
	public GameObject m_firstTimeMenu;
	
	const string KEY_GAME_PLAYED_BEFORE = "IsGamePlayed";

	private void Awake()
	{
	}
	
	// Use this for initialization
	private void Start ()
	{
		Invoke("LoadLevel" , 0f);
	}
	
	void LoadLevel()
	{
		m_loaderObject.SetActive(true);
		
		// Runs before the stage check, because the stage decides which branch is taken.
		FTUE.Instance.CheckVersionFTUE();
		
		string _levelName = string.Empty;
		
		if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO)
		{
			LoadTutorialFight();
		}
		else
		{
			_levelName = "grade1_garage";
			
			// LD devices load the "_ld" variant of the scene, for example "grade1_garage_ld".
			if(Globals.IsLDDevice)
				_levelName += "_ld";
			
			ao = Application.LoadLevelAsync(_levelName);
		}
	}
	
	void LoadTutorialFight()
	{
		Globals.FightType = eFightType.KO;
		Globals.FightCategory = eFightCategory.TUTORIAL_FIGHT;
		Globals.AIParameters.AIFile = "tutorial";
		Globals.AIParameters.SmartLevelUpPoints = 400;
		Globals.AIParameters.SmartLevelDownPoints = -400;
		
		// Both squads are cleared, so the fight has exactly one robot per side.
		Globals.PlayerSquad.Clear();
		Globals.OpponentSquad.Clear();
		
		
		string robot1Name = "coyote_se";//HERO ROBOT
		Globals.PlayerSquad.Add(new RobotInfo(robot1Name ,7000,470,890,5,100,1330));
		
		string robot2Name = "cleaver_se";//OPPONENT ROBOT
		Globals.OpponentSquad.Add(new RobotInfo(robot2Name ,7000,470,890,5,100,1330));
		
		Application.LoadLevel("special_event_arena_ld");
	}
}
