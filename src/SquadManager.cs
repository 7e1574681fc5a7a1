/*
 * Builds a fighting squad of robots from a list of RobotInfo and keeps one member active at a
 * time. Each robot is spawned from its prefab and given a collider, animation clips, root-motion
 * and state components. Init must run first: it fills the member list and activates the member at
 * the current index. SwitchMember then passes the active robot's position, rotation and opponent
 * links to the next living member, with a settling delay between switches. MemberDie marks the
 * active member dead and either switches in a successor or ends the fight.
 * LoadSpecialMoveAnimation reads the opponent squad's members, so it should follow that squad's
 * Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// This class manages the squad of a player/opponent
/// </summary>
public class SquadManager : TorriMexBehaviour 
{
	/// <summary>
	/// Per-member record holding the robot's StateManager, a dead flag set by MemberDie, and the
	/// Animation component. The Animation is cached once in the constructor and stays null when no
	/// StateManager is given.
	/// </summary>
	public class Squad
	{
		public StateManager sm = null;
		public bool IsDead = false;
		public Animation m_Animation;
			
		public Squad(StateManager statemanager)
		{
			IsDead = false;
			sm =statemanager;
			if (sm != null)
				m_Animation =  sm.gameObject.GetComponent<Animation>();
			}			
	}

	public SquadManager opponentSquadMgr;
	public InputManager inputManager;
	/// <summary>
	/// Seconds that must pass after a switch before the parameterless SwitchMember will switch
	/// again.
	/// </summary>
	public 	float SettlingTime = 3.0f;
	private List<Squad> m_squadMembers = new List<Squad>();
	private InGameMenuController m_IGMCtrl;
	
	private StateManager m_activeSquadMember;
	private int m_activeSquadIndex = 0;
	/// <summary>
	/// Time.time of the last switch, or of Init; compared against SettlingTime.
	/// </summary>
	private float m_switchTime = 0.0f;	
	protected override void Awake() 
	{
		base.Awake();
	}

	protected override void Start() 
	{
		base.Start();
		// Finds the menu controller by object name; MemberDie uses it to declare the result or
		// restart the fight.
		m_IGMCtrl = GameObject.Find("IGMController").GetComponent<InGameMenuController>();
	}

	protected override void Update() 
	{
		base.Update();
	}
	
	public StateManager ActiveSquadMember
	{
		get{return m_activeSquadMember;}
	}
	/// <summary>
	/// Gets the percentage health of the maximum health member in squad.
	/// </summary>
	/// <value>The max health percentage of squad.</value>
	public float MaxHealthPercentageOfSquad
	{
		get
		{
			// Starts at 0, so an empty squad yields 0, and dead members are still compared. For
			// example, members at 40 and 75 percent give 75.
			float maxHealth = 0;
			for(int i = 0; i < m_squadMembers.Count; i++)
			{
				if(m_squadMembers[i].sm.HealthMgr.HealthPercentage > maxHealth)
				{
					maxHealth = m_squadMembers[i].sm.HealthMgr.HealthPercentage;
				}
			}
			return maxHealth;
		}
	}
	
	public List<Squad> SquadMemebers
	{
		get{return m_squadMembers;}
	}
	/// <summary>
	/// The list must not be empty, because after the loop the member at m_activeSquadIndex (0 on a
	/// first call) is read unconditionally.
	/// </summary>
	public void Init(List<RobotInfo> sqaudMember,eUnitType type)
	{
		for(int i=0; i < sqaudMember.Count; i++)
		{
			// The common ability always starts inactive. The unique ability does too, unless it is
			// marked Impossible, which is kept.
			sqaudMember[i].CommonAbility.Status = eAbilityStatus.Inactive;
			if( sqaudMember[i].UniqueAbility.Status != eAbilityStatus.Impossible)
			{
				sqaudMember[i].UniqueAbility.Status = eAbilityStatus.Inactive;
			}

			// For a robot named Alpha the path is robots/Alpha/Alpha, or robots/Alpha/Alpha_lo on
			// low-detail devices.
			string assetPath = "robots/" + sqaudMember[i].Name + "/" + sqaudMember[i].Name;
			if(Globals.IsLDDevice)
			{
				assetPath += "_lo"; 
			}

			GameObject Robot =(GameObject) UnityEngine.Object.Instantiate(CustomResources.Load(assetPath, TorriMexAB.mainBundle));
			Robot.name = sqaudMember[i].Name;
			Robot.transform.parent = transform;
			
			Robot.layer = LayerMask.NameToLayer("CharacterCapsule");
			CapsuleCollider playerCapsule = Robot.AddComponent<CapsuleCollider>();
            playerCapsule.center = new Vector3(0, 1.00f, 0);
            playerCapsule.height =2.4f;
            playerCapsule.radius =sqaudMember[i].CapsuleRadius;
			// Clips are added before Play(), which plays the default clip that LoadAnimation sets
			// to stance.
			LoadAnimation(Robot, sqaudMember[i].StateManagerDataName);
			RootMotionComputer rootMotion = Robot.AddComponent<RootMotionComputer>();	
			rootMotion.rootNode = Robot.transform;
			rootMotion.pelvis =	Robot.transform.Find("robot");

			rootMotion.computationMode = RootMotionComputationMode.XZTranslation;	
			rootMotion.applyMotion = false;	
			rootMotion.isDebugMode = false;

			Robot.GetComponent<Animation>().Play ();
			
			StateManager statemanager = Robot.AddComponent<StateManager>();
			statemanager.MyInfo = sqaudMember[i];
			statemanager.SquadMgr = this;
			statemanager.UnitType = type;
			
			// Only opponent robots get the AI component, configured from the global AI parameters.
			if (type == eUnitType.Opponent)
			{
				AIGenericSL2 aiHandler = Robot.AddComponent<AIGenericSL2>();
				aiHandler.AIFileName = Globals.AIParameters.AIFile;
				aiHandler.SMART_LEVEL_UP_POINT = Globals.AIParameters.SmartLevelUpPoints;
				aiHandler.SMART_LEVEL_DOWN_POINT = Globals.AIParameters.SmartLevelDownPoints;
			}
			Squad member = new Squad(statemanager);
			m_squadMembers.Add(member);
			
			// Every robot is spawned inactive; only the active member is switched on after the
			// loop.
			Robot.SetActive(false);
		
			MeshRenderer[] renderers = Robot.GetComponentsInChildren<MeshRenderer>(true);
			for(int j=0;j<renderers.Length;j++)
			{
				renderers[j].useLightProbes = true;
			}
			if(type==eUnitType.Player)
				Utility.DisableObjectWithName(Robot.transform,"boss");
		}
		m_activeSquadMember = m_squadMembers[m_activeSquadIndex].sm;
		m_activeSquadMember.gameObject.SetActive(true);
		m_switchTime = Time.time;

	}
	
	public void MemberDie()
	{
		m_squadMembers[m_activeSquadIndex].IsDead = true;
		// Backdating the switch time by SettlingTime lets the settling check in SwitchMember pass
		// at once.
		m_switchTime = Time.time - SettlingTime;
		// If no living member can take over, the active robot's remaining health is removed and
		// the result is declared. Otherwise the fight restarts after one second.
		if(!SwitchMember())
		{
			ActiveSquadMember.HealthMgr.ReduceHealth(ActiveSquadMember.HealthMgr.Health);
			m_IGMCtrl.DeclareResult();
		}
		else
			m_IGMCtrl.Invoke("RestartFight", 1.0f);
	}
	
	public bool SwitchMember()
	{
		// No switch is allowed within SettlingTime of the last one. For example, with 3 seconds, a
		// switch at 10 s blocks further switches until 13 s.
		if(Time.time < m_switchTime + SettlingTime)
		{
			return false;
		}

		return SwitchMember(m_activeSquadIndex + 1);
	}
	
	/// <summary>
	/// Only the one candidate index is tried, and an index past the end wraps to 0. A dead
	/// candidate restores the previous index and returns false without touching any robot.
	/// </summary>
	public bool SwitchMember(int index)
	{
		int previousIndex = m_activeSquadIndex;
		m_activeSquadIndex = index;

		if( m_activeSquadIndex >= m_squadMembers.Count)
		{
			m_activeSquadIndex = 0 ;
		}
		
		if(m_squadMembers[m_activeSquadIndex].IsDead)
		{
			m_activeSquadIndex = previousIndex;
			return false;
		}
		

		// The pose is captured before deactivation so the incoming robot appears where the
		// outgoing one stood.
		Vector3 pos = m_activeSquadMember.transform.position;
		Quaternion q = m_activeSquadMember.transform.rotation;
		
		m_activeSquadMember.gameObject.SetActive(false);
		m_activeSquadMember = m_squadMembers[m_activeSquadIndex].sm;
		
		
		
		m_activeSquadMember.transform.position = pos;
		m_activeSquadMember.transform.rotation = q;
		
		m_activeSquadMember.gameObject.SetActive(true);
		// Both opponent links are rewired so each side targets the other's current fighter. This
		// requires opponentSquadMgr to be set and to have an active member.
		m_activeSquadMember.OpponentSM = opponentSquadMgr.ActiveSquadMember;
		opponentSquadMgr.ActiveSquadMember.OpponentSM = m_activeSquadMember;
		
		if(inputManager != null)
		{
			inputManager.ActivePlayerSM = m_activeSquadMember;
		}
		
		m_switchTime = Time.time;

		return true;
	}
	
	public void Reset()
	{
		// Only the fighting member: StateManager.Reset activates its robot, and a member not yet
		// switched in has not run Start (no pose to go back to, no opponent).
		m_activeSquadMember.Reset();
	}
	public void LoadSpecialMoveAnimation()
	{
		for(int j=0;j<m_squadMembers.Count;j++)
		{
			// Reads each member's state table, whose comma-separated lines hold the robot folder
			// in column 2 and the clip name in column 4.
			TextAsset stateMangerTxt = (TextAsset)Resources.Load("data/state_manager/"+m_squadMembers[j].sm.MyInfo.StateManagerDataName);
			string[] statesData = stateMangerTxt.text.Split('\n');
			// Counts every line, blank and comment lines included. It is therefore the raw line
			// index used to read the matching line of each opponent's state file.
			int statesCount = 0;
			foreach(string itr in statesData)
			{
				if(string.IsNullOrEmpty(itr.Trim()) || itr.StartsWith("#"))
				{
					statesCount++;
					continue;
				}
				string[] stateInfo = itr.Split(',');
				if(stateInfo[4].Contains("special"))
				{
					if(stateInfo[5] == "specialreaction") // special move we have to get the reaction of the opponent
					{
						for(int i=0;i<opponentSquadMgr.SquadMemebers.Count;i++)
						{
							TextAsset stateMangerTxt1 = (TextAsset)Resources.Load("data/state_manager/"+opponentSquadMgr.SquadMemebers[i].sm.MyInfo.StateManagerDataName);
							string[] statesData1 = stateMangerTxt1.text.Split('\n');
							string[] stateInfo1 = statesData1[statesCount].Split(',');
							// A reaction clip path combines this robot's folder, column 3 of the
							// opponent's matching line, and this robot's clip name. Each
							// opponent's clip is added under the same name from column 4.
							string assetPath = "robots/" + stateInfo[2] + "/animation/" + stateInfo[2]+"@"+ stateInfo1[3]+"_"+stateInfo[4];
							AnimationClip clip =(AnimationClip) CustomResources.Load(assetPath, typeof(AnimationClip), TorriMexAB.mainBundle);
							clip.name = stateInfo[4];
							m_squadMembers[j].m_Animation.AddClip(clip, clip.name);
						}
					}
					else
					{
						string assetPath = "robots/" + stateInfo[2] + "/animation/" + stateInfo[2]+"@"+stateInfo[4];
						AnimationClip clip =(AnimationClip) CustomResources.Load(assetPath, typeof(AnimationClip), TorriMexAB.mainBundle);
						clip.name = stateInfo[4];
						m_squadMembers[j].m_Animation.AddClip(clip, clip.name);
					}
				}
				statesCount++;
			}
		}
	}
	
	/// <summary>
	/// Gets the root diff.
	/// </summary>
	/// <returns>Offset of character's root from the capsule.</returns>
	Vector3 RootDiff(string characterName)
	{
		// Returns a 0.15 upward offset for SampleCharacter and zero for any other name.
		Vector3 rootPos = Vector3.zero;
		switch(characterName)
		{
		case "SampleCharacter": rootPos.y = 0.15f;
			break;
		}
		return rootPos;
	}
	
	void LoadAnimation(GameObject go, string characterName)
	{
		if(go.GetComponent<Animation>() == null)
		{
			go.AddComponent<Animation>();
		}
		Animation characterAnimation = go.GetComponent<Animation>();
		
		 TextAsset stateMangerTxt = (TextAsset)Resources.Load("data/state_manager/"+characterName);
		 string[] statesData = stateMangerTxt.text.Split('\n');
		
		foreach(string itr in statesData)
		{
			
		    if (string.IsNullOrEmpty(itr.Trim()) || itr.StartsWith("#"))
        {
            continue;
        }
			string[] stateInfo = itr.Split(',');
		    
			// Special clips are skipped here and loaded later by LoadSpecialMoveAnimation.
			// Non-special clips that fail to load are skipped silently.
			if(!stateInfo[4].Contains("special"))
			{
				string assetPath = "robots/" + stateInfo[2] + "/animation/" + stateInfo[2]+"@"+stateInfo[4];
				AnimationClip clip =(AnimationClip) CustomResources.Load(assetPath, typeof(AnimationClip), TorriMexAB.mainBundle);
				if(clip != null)
				{
					clip.name = stateInfo[4];
					characterAnimation.AddClip(clip, clip.name);
				}
			}
		}
		
		// The state file must contain a clip named stance; it becomes the default clip played in
		// Init.
		characterAnimation.clip = characterAnimation["stance"].clip;
	
	}
}
