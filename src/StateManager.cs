/*
 * Runs one fighter in a two-fighter match as a state machine keyed by strings. Each state maps to
 * an animation clip plus timing, damage and point values read from a per-robot comma-separated
 * text resource. Every frame, Update moves the character by filtered root motion, fires the hit
 * frame and queued transitions of the current clip, and picks the next state when the clip stops.
 * Each instance reads and writes its OpponentSM's health, ability, revenge, stun and state
 * directly, so the two must reference each other before Start. A landed hit flows through
 * ProcessAbilityDamageEffect, a critical roll and ReduceOpponentHealth, which starts the death,
 * knockout and delayed-win sequence.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// RequireComponent makes Unity add these components alongside this script, so the GetComponent
/// calls in Awake find them; CapsuleCollider is fetched in Awake too but is not listed, so it has
/// to be on the object already.
/// </summary>
[RequireComponent(typeof(HealthManager))]
[RequireComponent(typeof(AnimEventListner))]
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(RevengeManager))]
[RequireComponent(typeof(AbilityManager))]
[RequireComponent(typeof(CollisionManager))]
[RequireComponent(typeof(RootMotionComputer))]

public class StateManager : PlayMotionBehaviour
{
	public Transform MyTransform;
	/// <summary>
	/// The other fighter. Nearly every method reads or changes it, and Start dereferences it to
	/// size MAX_DIST and to attach the critical-hit VFX, so it must be assigned before Start runs.
	/// </summary>
	public StateManager OpponentSM;
	
	public SquadManager SquadMgr;
	
	public RobotInfo MyInfo;
	public eUnitType UnitType;
	public SpecialCameraNew SpecialCam;
	public SpecialQTE SPQTE;
	// Added for timeout only
	public bool isTimeUp;
	
	/// <summary>
	/// Raised at the end of every SetState that gets past its early returns, with the requested
	/// name before combo numbering (for example "lightattack", not "lightattack2") and this
	/// instance.
	/// </summary>
	public Action<string, StateManager> SetStateEvent;
	
	private RootMotionComputer RootMotionController;
	private CollisionManager 	m_collisionManager;
	private HealthManager		m_healthManager;
	private AbilityManager		m_abilityManager;
	private RevengeManager		m_revengeManager;
	private InGameMenuController m_IGMCtrl;
	
	/// <summary>
	/// Gates queued transitions in ProcessFramesEvent; Pause clears it, and Resume sets it again
	/// unless either fighter has timed up.
	/// </summary>
	private bool				m_bIsReadyToFight = false;
	/// <summary>
	/// Cleared by SetState for states whose AnimOverTime is positive, and set again in
	/// ProcessFramesEvent once the clip time reaches that point.
	/// </summary>
	private bool				m_isReadyToAct = true;
	
	/// <summary>
	/// World-space transform values captured in Start; ResetPosition and Reset put the fighter and
	/// its parent back to them.
	/// </summary>
	private Vector3 m_initParentPos;
	private Quaternion m_initParentRotation;
	private Vector3 m_initPos;
	private Quaternion m_initRotation;
	private Vector3 m_initScale;
	
	/// <summary>
	/// One StateInfo per config row, keyed by StateName. Lookups use the indexer, so asking for a
	/// state name that has no row throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, StateInfo> 	m_stateInfo = new Dictionary<string, StateInfo>();
	/// <summary>
	/// Names of "action" and "specialaction" rows plus the bare "lightattack" and "heavyattack"
	/// added after loading; IsInAction and IsThisAction test membership here.
	/// </summary>
	private List<string>	m_actionStates = new List<string>();
	private List<string> 	m_reactionStates = new List<string>();
	
	/// <summary>
	/// Holds the numbered name for attacks, such as "lightattack3", which therefore has to exist as
	/// a row key in m_stateInfo.
	/// </summary>
	private string 			m_stateName;
	/// <summary>
	/// A state requested while an action plays; ProcessFramesEvent applies it when the clip crosses
	/// StateTransitionTime, and the StateName setter clears it on every state change.
	/// </summary>
	private string 			m_queuedStateName = string.Empty;
	private AnimationState 	m_currentAnimState;
	/// <summary>
	/// Clip time from the previous frame. Together with the current time it forms a window, so the
	/// hit frame and the transition time each fire once as the clip passes them. SetState resets it
	/// to 0.
	/// </summary>
	private float			m_prevFrameTime;
	/// <summary>
	/// Distance between the two fighters' transforms, refreshed in ProcessFramesEvent; it starts at
	/// 0, which SetState treats as not yet measured.
	/// </summary>
	private float			m_distBetween;
	
	private int				m_lightCombo = 0;
	private int				m_heavyCombo = 0;
	
	/// <summary>
	/// Five frames at 30 fps, about 0.167 s: the span at the start of a clip during which the back
	/// displacement is applied.
	/// </summary>
	private float			m_dashBackTime = (5.0f/30.0f);
	/// <summary>
	/// Speed in units per second that covers BackDisplacementValue within m_dashBackTime; for
	/// example 0.5 / (5/30) = 3.
	/// </summary>
	private float			m_dashBackRate = 0;
	/// <summary>
	/// Unscaled collider radius read in Start; each state sets radius = this × CapsuleMultipler, so
	/// multipliers from earlier states never compound.
	/// </summary>
	private float			m_fCapsuleRadius;
	private CapsuleCollider	m_collider;
	private float 			m_dashforwardDelay;
	
	/// <summary>
	/// Reach threshold behind IsInRange; Start replaces it with both capsule radii plus 0.5, so
	/// radii of 0.6 and 0.6 give 1.7.
	/// </summary>
	private float 			MAX_DIST = 2.2f;
	
	private NotificationManager m_notiMgr;
	
	private AnimEventListner m_animEventListner;
	
	/// <summary>
	/// True once the current state's hit frame has been reached, or at once for states whose
	/// HitFrameTime is 0 or less.
	/// </summary>
	private bool 			m_bIsHitFramePassed = false;
	
	private bool 			m_isInSpecialMove = false;
	
	private bool			m_stunStateActive = false;
	
	/// <summary>
	/// One-shot local-space offset added to the next root-motion step and zeroed after use; the
	/// opponent writes it here when its own step is blocked by the ring.
	/// </summary>
	public Vector3 DashBackValue = Vector3.zero;
	
	/// <summary>
	/// Set in Awake when the GameObject name contains "_se"; CreateAbilityVFX uses it to choose the
	/// _se armour effect names.
	/// </summary>
	private bool isProRobot = false;
	
	/// <summary>
	/// Combo counters wrap back to 1 past these lengths: light after 4 hits, heavy after 3.
	/// </summary>
	const int LIGHT_COMBO_LENGTH = 4;
	const int HEAVY_COMBO_LENGTH = 3; 
	
	/// <summary>
	/// Caches the sibling components that the rest of the class uses without null checks.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		MyTransform = transform;
		
		m_collisionManager = GetComponent<CollisionManager>();
		RootMotionController = GetComponent<RootMotionComputer>();
		m_healthManager = GetComponent<HealthManager>();
		m_abilityManager = GetComponent<AbilityManager>();
		m_revengeManager = GetComponent<RevengeManager>();
		m_collider = GetComponent<CapsuleCollider>();
		m_animEventListner = GetComponent<AnimEventListner>();
		
		m_dashforwardDelay = 0;
		
		if(name.Contains("_se"))
			isProRobot = true;
		
		// m_Animation is a private field of this class, so this lookup is what fills it; the
		// string overload returns a Component, and the as cast gives null if it is not an
		// Animation.
		if(m_Animation == null)
		{
			m_Animation = GetComponent("Animation") as Animation;
		}
	}
	
	/// <summary>
	/// The order here matters: the state rows must load before the animation events, the clip
	/// speeds and SetState("stance"), because all of them look up clip names in m_stateInfo.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		
		// Takes a snapshot of the starting pose. MyTransform.parent is dereferenced, so the
		// fighter has to sit under a parent transform.
		m_initPos = MyTransform.position;
		m_initRotation = MyTransform.rotation;
		m_initScale = MyTransform.localScale;
		
		m_initParentPos = MyTransform.parent.position;
		m_initParentRotation = MyTransform.parent.rotation;
		
		// With the health buff equipped on the player, MaxHealth = base × (1 + buff), so 1000 with
		// a 0.2 buff gives 1200; any other unit gets the base value. Reset repeats this
		// calculation.
		HealthMgr.UnitType = UnitType;
		if(BuffManager.Instance.HealthBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
			HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue + (MyInfo.Stats.Health.CurrentValue* BuffManager.Instance.GetBuffEffectValue(eBuffType.Health));
		}else{
			HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue;
		}
		
		LoadStateConfig();
		
		LoadAndApplyAnimEvents();
		
		// Set animation speeds based on stats
		Animation animation = GetComponent("Animation") as Animation;
		// Clips listed by AnimationSpeedManager play at the Speed stat / 100, so a stat of 120
		// gives 1.2×. Unlisted clips whose name contains "activateability" keep their current
		// speed. All other clips use the row's AnimationSpeed column.
		foreach(KeyValuePair<string, StateInfo> entry in m_stateInfo)
		{
			if(AnimationSpeedManager.Instance.Animations.Contains(entry.Value.ClipName)){
				animation[entry.Value.ClipName].speed = MyInfo.Stats.Speed.CurrentValue/100f;
			}else if(!entry.Value.ClipName.Contains("activateability")){
			animation[entry.Value.ClipName].speed = entry.Value.AnimationSpeed;
			}
		}
		
		// The base radius is stored before the first SetState scales the collider.
		m_fCapsuleRadius = m_collider.radius;
		
		SetState("stance", 0.1f);
		
		// Set notification manager
		m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();
		
		m_IGMCtrl = GameObject.Find("IGMController").GetComponent<InGameMenuController>();
		
		// Range is the two capsule radii plus a 0.5 margin, read from the opponent's collider as
		// it is at this moment.
		MAX_DIST = CapsCollider.radius + OpponentSM.CapsCollider.radius + 0.5f;
		
		// Disabble weapon particle
		m_animEventListner.DisableObject("weapon_dummy");
		
		// The component is added at runtime; ProcessFramesEvent fetches it again with GetComponent
		// when a critical hit lands.
		gameObject.AddComponent<CriticalHitVFX>().SetParentVFX(OpponentSM.transform);
	}
	
	/// <summary>
	/// The order each frame is: move, then check hit and queued-transition timing, then handle the
	/// clip ending. After a pause, the clip is resumed on the next frame unless a special move is
	/// running or the opponent is in "activateability", so a pause only holds during those cases.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		DisplacementUsingRootMotion();
		ProcessFramesEvent();
		StateTransition();
		
		if(IsInSpecialMove || OpponentSM.IsInSpecialMove)
			return;
		
		if(m_currentAnimState != null  && m_currentAnimState.speed == 0 && OpponentSM.StateName != "activateability")
		{
			Resume();
		}
		
	}
	
	#region Properties
	
	public string StateName
	{
		get{
			return m_stateName;
		}
		// An attack request is stored with a combo number: the third "lightattack" in a row
		// becomes "lightattack3", the fifth wraps to "lightattack1", and the other counter resets.
		// Any other name zeroes both counters.
		private set
		{
			if(value == "lightattack")
			{
				LightCombo += 1;
				m_stateName = value + LightCombo.ToString();
				HeavyCombo = 0;
			}
			else if(value == "heavyattack")
			{
				HeavyCombo += 1;
				m_stateName = value + HeavyCombo.ToString();
				LightCombo = 0;
			}
			else{
				m_stateName = value;
				HeavyCombo = 0;
				LightCombo = 0;
			}
			
			// Because the queue is cleared here, a queued request never outlives a change of
			// state.
			m_queuedStateName = string.Empty;
		}
	}
	
	public bool IsReadyToFight
	{
		get{ return m_bIsReadyToFight; }
		set{ m_bIsReadyToFight = value; }
	}
	
	public bool IsReadyToAct
	{
		get{ return m_isReadyToAct; }
	}
	
	/// <summary>
	/// Blocked while either fighter is in a special move or while this fighter is stunned.
	/// </summary>
	public bool IsReadyToActivateAbility
	{
		get{
			if(IsInSpecialMove || OpponentSM.IsInSpecialMove)
				return false;
			
			if(StunStateActive)
				return false;
			
			return true;
		}
	}
	
	/// <summary>
	/// Blocked while this fighter is activating an ability or is stunned.
	/// </summary>
	public bool IsReadyToActivateRevenge
	{
		get{
			if(StateName == "activateability" || StunStateActive)
				return false;
			
			return true;
		}
	}
	
	public bool IsIdle
	{
		get{ return (StateName == "stance"); }
	}
	
	public bool IsInForward
	{
		get{ return (StateName == "forward"); }
	}
	
	public bool IsInBlock
	{
		get{ return (StateName == "block"); }
	}
	
	public bool IsInAction
	{
		get{ return m_actionStates.Contains(StateName); }
	}
	
	public bool IsInLightAttack
	{
		// Both tests are needed: a reaction row whose name contains "lightattack" is not in
		// m_actionStates, so it counts for IsInLightReaction only.
		get{ return (m_actionStates.Contains(StateName) && StateName.Contains("lightattack")); }
	}
	
	public bool IsInHeavyAttack
	{
		get{ return (m_actionStates.Contains(StateName) && StateName.Contains("heavyattack")); } 
	}
	
	public bool IsInReaction
	{
		get{ return m_reactionStates.Contains(StateName); }
	}
	
	public bool IsInLightReaction
	{
		get{ return (m_reactionStates.Contains(StateName) && StateName.Contains("lightattack")); }
	}
	
	public bool IsInHeavyReaction
	{
		get{ return (m_reactionStates.Contains(StateName) && StateName.Contains("heavyattack")); }
	}
	
	public bool IsInBlockReaction
	{
		get{ return StateName == "blockreaction"; }
	}
	
	public bool IsInDeath
	{
		get{ return StateName == "death"; }
	}
	
	public CollisionManager MyCollisonManager
	{
		get{ return m_collisionManager; }
	}
	
	public HealthManager HealthMgr
	{
		get{ return m_healthManager; }
	}
	
	public AbilityManager AbilityMgr
	{
		get{ return m_abilityManager; }
	}
	
	public RevengeManager RevengeMgr
	{
		get{ return m_revengeManager; }
	}
	
	public AnimEventListner AnimationEventListner
	{
		get{ return m_animEventListner; }
	}
	
	public int LightCombo
	{
		get{ return m_lightCombo; }
		// Wraps above the limit: 4 + 1 = 5 becomes 1. Setting 0 stays 0, and the next increment
		// gives 1.
		set{ m_lightCombo = value;
			if(m_lightCombo > LIGHT_COMBO_LENGTH)
				m_lightCombo = 1; 
		}
	}
	
	public int HeavyCombo
	{
		get{ return m_heavyCombo; }
		set{ m_heavyCombo = value;
			if(m_heavyCombo > HEAVY_COMBO_LENGTH)
				m_heavyCombo = 1;
		}
	}
	
	public string QueuedStateName
	{
		get{
			return m_queuedStateName;
		}
		// Once "win" is queued, further writes are ignored until the StateName setter clears the
		// queue on the next state change.
		set{
			if(m_queuedStateName != "win")
				m_queuedStateName = value;
		}
	}
	
	public bool IsInRange
	{
		// Strictly less than: at exactly MAX_DIST the fighter counts as out of range, and
		// StateTransition may start a dash forward.
		get{ return m_distBetween < MAX_DIST; }
	}
	
	/// <summary>
	/// The NextState column of the current row, which StateTransition follows when the clip ends.
	/// </summary>
	public string ExpectedNextState
	{
		get{ return m_stateInfo[StateName].NextState; }
	}
	
	public CapsuleCollider CapsCollider
	{
		get{ return m_collider; }
	}
	
	public bool IsHitFramePassed
	{
		get{ return m_bIsHitFramePassed; }
	}
	
	public bool IsInSpecialMove
	{
		get{ return m_isInSpecialMove; }
	}
	
	public bool StunStateActive
	{
		get{ return m_stunStateActive; }
		set{ m_stunStateActive = value; }
	}
	
	public Animation SMAnimation
	{
		get{ return m_Animation; }
	}
	
	private Animation m_Animation;
	#endregion
	
	
	// Forcefully sets the state to the given value
	public void SetState(string stateName, float fadeTime = 0.1f)
	{
		// Requests made while the clip is paused are discarded, not queued, so Resume must run
		// before any new state, including death, can take effect.
		if(m_currentAnimState != null && m_currentAnimState.speed == 0){
			
			// Restricted to overwrite any animation state if time is IsPaused
			return;
		}
		
		// Each call made while timed up schedules another TimeUpAnim one second later; that call
		// asks for "disappointment", which passes this check.
		if(isTimeUp && stateName != "disappointment")
		{
			stateName = "stance";
			Invoke("TimeUpAnim", 1.0f);
		}
		else if(stateName == "win")
		{
			RootMotionController.enabled = false;
			// call character animation over event
			float delay = (m_Animation[stateName].length-1);
			OpponentSM.SquadMgr.Invoke("MemberDie", delay);
			
			// Hide HUD
			m_IGMCtrl.HideHUD();

			// Disable low health effects
			HealthMgr.HideLowHealthEffect();
			OpponentSM.HealthMgr.HideLowHealthEffect();
			
			// Hide Active abilities
			MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			
			m_notiMgr.HideAbilityName(eUnitType.Player);
			m_notiMgr.HideAbilityName(eUnitType.Opponent);
			
			m_notiMgr.HideCombos();
			
			// Disabled opponent's object on player victory
			OpponentSM.gameObject.SetActive(false);
		}
		
		// Orienting in the direction of opponent
		Vector3 targetPos = OpponentSM.MyTransform.position;
		targetPos.y = MyTransform.position.y;
		MyTransform.LookAt(targetPos);
		
		// "none" does nothing, and repeating the current name does nothing; "lightattack" is never
		// equal to a numbered StateName, so each repeat advances the combo.
		if(StateName == stateName || stateName == "none")
			return;
		
		Debug.Log(name + " " + stateName);
		
		StateName = stateName;
		
		// If the clip is already playing, CrossFadeQueued with PlayNow starts a separate copy of
		// the state so the clip restarts from the beginning, and that copy becomes
		// m_currentAnimState; otherwise the clip's own state is used.
		if(m_Animation.IsPlaying(m_stateInfo[StateName].ClipName))
		{
			m_currentAnimState = m_Animation.CrossFadeQueued(
				m_stateInfo[StateName].ClipName,
				fadeTime,
				QueueMode.PlayNow);
		}
		else
		{
			m_Animation.CrossFade(m_stateInfo[StateName].ClipName, fadeTime);
			m_currentAnimState = m_Animation[m_stateInfo[StateName].ClipName];
		}

		// Only cleared here; ProcessFramesEvent sets it back when the clip passes AnimOverTime.
		if(m_stateInfo[StateName].AnimOverTime > 0)
			m_isReadyToAct = false;
		
		if(m_stateInfo[StateName].HitFrameTime > 0)
			m_bIsHitFramePassed = false;
		else
			m_bIsHitFramePassed = true;
		
		// For example, a row with BackDisplacementValue 0.5 gives a rate of 3 units/s, which
		// DisplacementUsingRootMotion applies during the first 5/30 s of the clip.
		m_dashBackRate = m_stateInfo[StateName].BackDisplacementValue/m_dashBackTime;
		
		m_prevFrameTime = 0;
		
		m_collider.radius = m_fCapsuleRadius * m_stateInfo[StateName].CapsuleMultipler;
		
		// If the fighters already overlap, the dash-back rate is replaced so that the overlap is
		// pushed out in the same span: radii 0.6 + 0.6 at a distance of 1.0 gives (1.2 − 1.0) /
		// (5/30) = 1.2 units/s. A distance of 0 is skipped because it has not been measured yet.
		float capsuleRadDist = m_collider.radius + OpponentSM.CapsCollider.radius;
		if(m_distBetween != 0.0f && m_distBetween < capsuleRadDist)
				m_dashBackRate = (capsuleRadDist - m_distBetween)/m_dashBackTime;
		
		if(SetStateEvent != null)
			SetStateEvent(stateName, this);
		
		// Switch off all abilities trails on new state event
		m_animEventListner.SwitchOffTrails();
		
		// Show ring out effect on specific animations
		ActivateSpecialCamera();
	}
	
	
	// Reset combos to 0
	public void ResetCombo(bool conditionalReset = false)
	{
		LightCombo = 0;
		HeavyCombo = 0;
	}
	
	
	// Returns true if given state is combination of any one action (lightattack1, heavyattack2 etc)
	// Returns false if not
	// For now, I have decided to call this as normal attack
	public bool IsThisAction(string stateName)
	{
		return m_actionStates.Contains(stateName);
	}

	// Returns true if given state is combination of lightattack (lightattack1, lightattack2 etc)
	// Returns false if not
	public bool IsThisLightAttack(string stateName)
	{
		return stateName.Contains("lightattack");
	}
	
	
	// Returns true if given state is combination of heavyattack (heavyattack1, heavyattack2 etc)
	// Returns false if not
	public bool IsThisHeavyAttack(string stateName)
	{
		return stateName.Contains("heavyattack");
	}
	
	// Returns true if given state is combination of any one reaction (lightattackreaction, heavyattackreaction etc)
	// Returns false if not
	public bool IsThisReaction(string stateName)
	{
		return m_reactionStates.Contains(stateName);
	}
	
	
	// Resetting the position
	public void ResetPosition()
	{
		MyTransform.parent.position = m_initParentPos;
		MyTransform.position = m_initPos;
	}
	
	
	// Resetting the characters to its original state
	public void Reset()
	{
		gameObject.SetActive(true);
		
		AbilityMgr.Reset();
		RevengeMgr.Reset();
		
		MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
		if(MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
			MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
		
		// A stun that was running when the round ended ends with it.
		StunStateActive = false;
		
		SpecialCam.SwitchGameCamera();
		
		RootMotionController.enabled = true;
		
		ResetPosition();
		
		MyTransform.parent.rotation = m_initParentRotation;
		MyTransform.rotation = m_initRotation;
		
		MyTransform.localScale = m_initScale;
		
		if(BuffManager.Instance.HealthBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
			HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue + (MyInfo.Stats.Health.CurrentValue* BuffManager.Instance.GetBuffEffectValue(eBuffType.Health));
		}else{
			HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue;
		}
		
		// Buff points are added on top of whatever RevengeMgr.Reset left: a maximum of 100 with a
		// 0.25 buff adds 25.
		if(BuffManager.Instance.RevengeBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
			float points = RevengeMgr.MaxRevengePoints * BuffManager.Instance.GetBuffEffectValue(eBuffType.Revenge);
			RevengeMgr.IncreaseRevengePoints(points);
		}
		
		if(BuffManager.Instance.AbilityBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
			float points = AbilityMgr.MaxAbilityPoints * BuffManager.Instance.GetBuffEffectValue(eBuffType.Ability);
			AbilityMgr.IncreaseAbilityPoints(points);
		}
		
		// The flag is true only for the duration of this SetState call, so SetStateEvent listeners
		// see it set; the fighter ends the reset not ready to fight.
		m_bIsReadyToFight = true;
		
		SetState("stance", 0);
		
		m_bIsReadyToFight = false;
		
		// Disabble weapon particle
		m_animEventListner.DisableObject("weapon_dummy");
	}
	
	
	// Reorient in the direction of opponent
	public void ReAlign()
	{
		Vector3 targetPos = OpponentSM.MyTransform.position;
		targetPos.y = MyTransform.position.y;
		MyTransform.LookAt(targetPos);
	}
	
	
	// Pause to stop on next frame
	public void Pause(bool effects = true)
	{
		IsReadyToFight = false;
		m_currentAnimState.speed = 0;
		
		if(effects)
			m_animEventListner.PauseEffects();
		
		RootMotionController.disableRootMotion = true;
	}
	
	// Resume from pause (speed to 1)
	public void Resume(bool effects = true)
	{
		// For Ilegal behaviour of STATES
		if(!isTimeUp && ! OpponentSM.isTimeUp)
			IsReadyToFight = true;
		
		m_currentAnimState.speed = m_stateInfo[m_stateName].AnimationSpeed;
		
		if(effects)
			m_animEventListner.ResumeEffects();
		
		RootMotionController.disableRootMotion = false;
	}
	
	/// <summary>
	/// Called by name through Invoke from SetState.
	/// </summary>
	private void TimeUpAnim()
	{
		SetState("disappointment");
	}
	
	// Function for handling special moves
	
	public void ExecuteSpecialMove1()
	{
		if(OpponentSM.IsInSpecialMove)
			return;
		
		RevengeMgr.ReduceRevengePoints(RevengeMgr.MaxRevengePoints);
		// Set before SetState, so Update skips auto-resume and IsReadyToActivateAbility is false
		// for both fighters during the move.
		m_isInSpecialMove = true;
		
		// Move players to their default position
		m_IGMCtrl.HideHUD();
		
		ResetPosition();
		OpponentSM.ResetPosition();
		
		// Stop the movement of players
		RootMotionController.enabled = false;
		OpponentSM.RootMotionController.enabled = false;
		
		// Set to defaults for each characters
		SetState("specialmove1");
		OpponentSM.SetState("specialmove1reaction");
		
		// If opponent, reduce revenege points
		if(OpponentSM.UnitType == eUnitType.Opponent)
		{
			OpponentSM.RevengeMgr.ReduceRevengePoints(1);
		}
		
		// Switch off the visuals
		OpponentSM.ChangeVisualProperty(false);
		
		// Hide combos and revenge texts
		m_notiMgr.HideAbilityName(eUnitType.Player);
		m_notiMgr.HideAbilityName(eUnitType.Opponent);
		
		m_notiMgr.HideCombos();
		
		// Only the player side shows the quick-time prompt, a tenth of a second later through
		// Invoke.
		if(UnitType == eUnitType.Player)
		{
			Invoke("ShowQTE", 0.1f);
		}
	}

	/// <summary>
	/// Enables or disables every MeshRenderer found under this fighter; the opponent's renderers
	/// are switched off for the special move.
	/// </summary>
	public void ChangeVisualProperty(bool val)
	{
		MeshRenderer[] rndr = GetComponentsInChildren<MeshRenderer>();
		for(int i=0; i<rndr.Length; i++)
			rndr[i].enabled = val;
	}
	
	private void ShowQTE()
	{
		if(SPQTE != null)
			SPQTE.Activate();
	}
	
	/// <summary>
	/// Damage = row Damage × RevengeDamage stat × the QTE's DamagePercentage (1.5 when there is no
	/// QTE); for example 50 × 2 × 0.8 = 80. Ability effects apply after that, and the
	/// critical-avoid flag is not used.
	/// </summary>
	private void SpecialMoveCompleted()
	{
		float val = m_stateInfo[StateName].Damage * (MyInfo.Stats.RevengeDamage.CurrentValue);
		
		if(SPQTE != null)
			val = val * SPQTE.DamagePercentage;
		else
			val = val * 1.5f; // DevTimeOnly
		
		// Avoid critical hit always
		bool isAvoidCriticalHit;
		val = ProcessAbilityDamageEffect(val, out isAvoidCriticalHit);
		
		// In the tutorial fight, the damage equals the opponent's remaining health, so the move
		// always finishes the fight.
		if(Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
		{
			val =  OpponentSM.HealthMgr.Health;
		}
		
		m_notiMgr.ShowDamageNumber(OpponentSM.UnitType,
		                           OpponentSM.MyTransform.position,
		                           val,
		                           NotificationManager.eAttackType.Special);
	
		
		// m_isInSpecialMove is still true here, so ReduceOpponentHealth skips its death handling;
		// a fighter left at zero health keeps its state, and StateTransition's zero-health branch
		// runs when that fighter's clip stops.
		ReduceOpponentHealth(val);
		
		// Resume the movement of players
		RootMotionController.enabled = true;
		OpponentSM.RootMotionController.enabled = true;
		
		ResetPosition();
		OpponentSM.ResetPosition();
		
		SpecialCam.SwitchGameCamera();
		
		// Show HUD
		m_IGMCtrl.ShowHUD();
		
		// Only a fighter still alive goes back to stance.
		if(HealthMgr.Health > 0 )
		{
			SetState("stance", 0);
		}
		
		if(OpponentSM.HealthMgr.Health > 0 )
		{
			OpponentSM.SetState("stance", 0);
		}
		
		m_isInSpecialMove = false;
	}
	
	/// <summary>
	/// Resumes both fighters without resuming effects, and resumes the special camera.
	/// </summary>
	private void ResumeAnimation()
	{
		Resume(false);
		OpponentSM.Resume(false);
		
		SpecialCam.Resume();
	}
	
	/// <summary>
	/// For "win" the fighter turns sideways (+90° for the player, −90° for the opponent) before the
	/// camera animation plays, and all ability effects on both fighters are killed; "specialmove1"
	/// only plays its camera animation.
	/// </summary>
	private void ActivateSpecialCamera()
	{
		switch(m_stateName)
		{
		case "win":
			if(UnitType == eUnitType.Player)
				MyTransform.Rotate(0, 90, 0);
			if(UnitType == eUnitType.Opponent)
				MyTransform.Rotate(0, -90, 0);
			
			SpecialCam.PlaySpecialAnimation(MyTransform, MyInfo.StateManagerDataName, "win");
			
			// Stop all effects
			m_animEventListner.KillAllAbilityEffects();
			OpponentSM.m_animEventListner.KillAllAbilityEffects();
			break;
			
		case "specialmove1":
			SpecialCam.PlaySpecialAnimation(MyTransform, MyInfo.StateManagerDataName, "specialmove1");
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Invoked one second after this fighter's death clip ends, so the other fighter plays its win.
	/// </summary>
	private void OpponentWin()
	{
		OpponentSM.SetState("win");
	}
	
	// Displacement
	private void DisplacementUsingRootMotion()
	{
		if(RootMotionController != null  && RootMotionController.enabled == true && RootMotionController.disableRootMotion == false)
		{
			bool blocked = false;
			bool blockedByCrate = false;
			LayerMask mask = new LayerMask();
			LayerMask cratemask = new LayerMask();
			// Each mask holds the single bit for its named layer.
			mask.value = 1 << LayerMask.NameToLayer("CharacterCapsule");
			cratemask.value = 1 << LayerMask.NameToLayer("Ring");
			
			// The cast capsule is 2.4 tall and centred on the transform, so its end points lie 1.2
			// below and 1.2 above it.
			float height = 2.4f;
			float radius = m_collider.radius;
			
			Vector3 deltaPosition = RootMotionController.deltaPosition;
			deltaPosition.y = 0f; // To avoid any vertical displacement
			deltaPosition.x = 0f; // To avoid any side displacement
			
			// Makeshift way to move the player backwards.
			if(m_currentAnimState != null && m_currentAnimState.time != 0  && m_dashBackRate != 0 && m_currentAnimState.time < m_dashBackTime)
			{	
				DashBackValue = Vector3.back * Time.deltaTime * m_dashBackRate;
			}
			
			// If distance limitation, add the value to overcome
			if(DashBackValue != Vector3.zero)
			{
				deltaPosition = deltaPosition + DashBackValue;
				DashBackValue = Vector3.zero;
			}
		
			Vector3 direction = MyTransform.TransformDirection(deltaPosition);
			float length = direction.magnitude;
			Vector3 v = direction/length;
			RaycastHit hitInfo;
			
			Vector3 point1 = MyTransform.position - Vector3.up * height * 0.5f;
			Vector3 point2 = MyTransform.position + Vector3.up * height * 0.5f;
			
			blocked = Physics.CapsuleCast(point1, point2, radius,  v, out hitInfo, length , mask);
			blockedByCrate = Physics.CapsuleCast(point1, point2, radius,
			                                     v, out hitInfo, length , cratemask);
			
			// A backward step is never blocked by the opponent's capsule, so the fighters can
			// always separate; the ring cast still applies.
			if(deltaPosition.z < 0) // Don't to avoid hit detection caps when the displacement is on negative z
				blocked = false;
			
			if(!blocked && !blockedByCrate)
			{ 
				if(deltaPosition.z > 0) // To be sure displacement is on the positive z
				{
					Vector3 nextPos = MyTransform.position +
									  (MyTransform.TransformDirection(deltaPosition.normalized) * deltaPosition.magnitude);
	
					float nextDistance = Vector3.Distance(nextPos, OpponentSM.MyTransform.position);

					// A forward step is applied only if the capsules stay apart: radii 0.6 + 0.6
					// with the opponent 1.25 away and a 0.1 step gives 1.15, so the step is
					// skipped.
					if(nextDistance > m_collider.radius + OpponentSM.CapsCollider.radius)
						MyTransform.Translate(deltaPosition, Space.Self);
				}
				else
				{
					MyTransform.Translate(deltaPosition, Space.Self);
				}
			}
			// The half-step is local to this fighter but is applied in the opponent's own local
			// frame on its next step; for example (0, 0, −0.04) becomes (0, 0, −0.02).
			if(blockedByCrate == true)
			{
				OpponentSM.DashBackValue = deltaPosition/2f;
			}
		}
	}
	
	// Returns modified values
	// Returns true if it avoids critical hit
	private float ProcessAbilityDamageEffect(float val, out bool isAvoidCriticalHit)
	{
		float damage = val;
		isAvoidCriticalHit = false;
		
		// Weight associated with player abilities
		if(MyInfo.CommonAbility.Status == eAbilityStatus.Active)
		{
			switch(MyInfo.CommonAbility.AbilityType)
			{
				case eRobotAbility.CriticalStrick:
					val = val + (val * MyInfo.CommonAbility.EffectPercentage);
					break;
					
				case eRobotAbility.HocusPokus:
					// HocusPokus heals the attacker by val × percentage and leaves val unchanged.
					HealthMgr.IncreaseHealth((val * MyInfo.CommonAbility.EffectPercentage));
					break;
					
				case eRobotAbility.Immunity:
					// The attacker's Immunity zeroes only the saved raw damage, so a defender's
					// Immunity or shock shield later works from 0.
					damage = 0;
					break;
					
				// Charge-based: each hit spends one BalanceCount; at zero the ability turns
				// Inactive, its effect is stopped and its name is hidden.
				case eRobotAbility.ActivatePower:
					val = val + (val * MyInfo.CommonAbility.EffectPercentage);
					MyInfo.CommonAbility.BalanceCount -= 1;
					if(MyInfo.CommonAbility.BalanceCount <= 0)
					{
						MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
						// Stop VFX
						m_animEventListner.AbilityTriggerStepOff();
						
						// Hide ability name
						m_notiMgr.HideAbilityName(UnitType);
					}
					break;
			}
		}
		if(MyInfo.UniqueAbility.Status == eAbilityStatus.Active)
		{
			switch(MyInfo.UniqueAbility.AbilityType)
			{
				case eRobotAbility.CriticalStrick:
					val = val + (val * MyInfo.UniqueAbility.EffectPercentage);
					break;
					
				case eRobotAbility.HocusPokus:
					HealthMgr.IncreaseHealth((val * MyInfo.UniqueAbility.EffectPercentage));
					break;
					
				case eRobotAbility.Immunity:
					damage = 0;
					break;
				
				case eRobotAbility.ActivatePower:
					val = val + (val * MyInfo.UniqueAbility.EffectPercentage);
					MyInfo.UniqueAbility.BalanceCount -= 1;
					if(MyInfo.UniqueAbility.BalanceCount <= 0)
					{
						MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
						// Stop VFX
						m_animEventListner.AbilityTriggerStepOff();
						
						// Hide ability name
						m_notiMgr.HideAbilityName(UnitType);
					}
					break;
			}
		}
		
		// Weight associated with oppponent abilities
		if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active)
		{
			switch(OpponentSM.MyInfo.CommonAbility.AbilityType)
			{
				case eRobotAbility.Vigor:
					val = val - (val * OpponentSM.MyInfo.CommonAbility.EffectPercentage);
					break;
						
				case eRobotAbility.ShockShield:
					// ShockShield reflects damage × percentage onto the attacker through
					// ReduceHealth; if that kills the attacker, the hit deals nothing.
					if(ReduceHealth(damage * OpponentSM.MyInfo.CommonAbility.EffectPercentage)) // Make it to kill
					{
						val = 0;
					}
					break;
					
				case eRobotAbility.Immunity:
					// The defender's Immunity resets val to the raw input, undoing the attacker's
					// bonuses and any earlier reductions: 150 after CriticalStrick goes back to
					// 100.
					val = damage;
					break;
					
				case eRobotAbility.Evade:
					// In the common slot, Evade zeroes the hit but leaves isAvoidCriticalHit
					// false; the unique-slot case below sets both.
					val = 0;
					break;
				
				case eRobotAbility.ActivateArmor:
					val = val - (val * OpponentSM.MyInfo.CommonAbility.EffectPercentage);
					OpponentSM.MyInfo.CommonAbility.BalanceCount -= 1;
					if(OpponentSM.MyInfo.CommonAbility.BalanceCount <= 0)
					{
						// Stop Vfx
						OpponentSM.m_animEventListner.AbilityTriggerStepOff();
						OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
						
						// Hide ability name
						m_notiMgr.HideAbilityName(OpponentSM.UnitType);
					}
					break;
					
				case eRobotAbility.ActivateShockShield:
					if(ReduceHealth(damage * OpponentSM.MyInfo.CommonAbility.EffectPercentage)) // Make it to kill
					{
						val = 0;
					}
					OpponentSM.MyInfo.CommonAbility.BalanceCount -= 1;
					
					if(OpponentSM.MyInfo.CommonAbility.BalanceCount <= 0)
					{
						OpponentSM.m_animEventListner.AbilityTriggerStepOff();
						OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
						// Hide ability name
						m_notiMgr.HideAbilityName(OpponentSM.UnitType);
					}
					break;
			}
		}
		if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active)
		{
			switch(OpponentSM.MyInfo.UniqueAbility.AbilityType)
			{
				case eRobotAbility.Vigor:
					val = val - (val * OpponentSM.MyInfo.UniqueAbility.EffectPercentage);
					break;
						
				case eRobotAbility.ShockShield:
					if(ReduceHealth(damage * OpponentSM.MyInfo.UniqueAbility.EffectPercentage)) // Make it to kill
					{
						val = 0;
					}
					break;
				case eRobotAbility.Immunity:
					val = damage;
					break;
					
				case eRobotAbility.Evade:
					isAvoidCriticalHit = true;
					val = 0;
					break;
				
				case eRobotAbility.ActivateArmor:
					val = val - (val * OpponentSM.MyInfo.UniqueAbility.EffectPercentage);
					OpponentSM.MyInfo.UniqueAbility.BalanceCount -= 1;
					if(OpponentSM.MyInfo.UniqueAbility.BalanceCount <= 0)
					{
						// Stop Vfx
						OpponentSM.m_animEventListner.AbilityTriggerStepOff();
						OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
						// Hide ability name
						m_notiMgr.HideAbilityName(OpponentSM.UnitType);
					}
					break;
					
				case eRobotAbility.ActivateShockShield:
					if(ReduceHealth(damage * OpponentSM.MyInfo.UniqueAbility.EffectPercentage)) // Make it to kill
					{
						val = 0;
					}
					OpponentSM.MyInfo.UniqueAbility.BalanceCount -= 1;
					if(OpponentSM.MyInfo.UniqueAbility.BalanceCount <= 0)
					{
						// Stop Vfx
						OpponentSM.m_animEventListner.AbilityTriggerStepOff();
						OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
						
						// Hide ability name
						m_notiMgr.HideAbilityName(OpponentSM.UnitType);
					}
					break;	
			}
		}
		
		return val;
	}
	
	/// <summary>
	/// With cheats on in an event fight, this fighter deals no damage at all. Time-up scales damage
	/// to 0, but the rest still runs.
	/// </summary>
	public void ReduceOpponentHealth(float damage)
	{
		if(Globals.CheatEnabled && Globals.FightCategory == eFightCategory.EVENT_FIGHT)
			return;
		
		//extra code to implement timeup mechanism
		if(isTimeUp || OpponentSM.isTimeUp)
			damage = 0;
		
		// An attacker already at zero health hits for 0 through ReduceHealth instead, so the
		// opponent takes nothing.
		if(HealthMgr.Health <= 0)
		{
			ReduceHealth(0);
			return;
		}
		
		bool isDead = OpponentSM.HealthMgr.ReduceHealth(damage);
		
		// Death handling runs only outside special moves. If the opponent's NextState is "getup",
		// it is not forced into "death"; its zero-health end of clip is caught in StateTransition.
		if(isDead && !IsInSpecialMove && !OpponentSM.IsInSpecialMove)
		{
			MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			
			OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			
			m_notiMgr.HideAbilityName(eUnitType.Player);
			m_notiMgr.HideAbilityName(eUnitType.Opponent);
			
			m_notiMgr.HideCombos();
			
			if(OpponentSM.ExpectedNextState != "getup")
			{
				OpponentSM.SetState("death");
			}
			IsReadyToFight = false;
			OpponentSM.IsReadyToFight = false;
			
			// Disable game time
			m_IGMCtrl.DisableTime();
		}
	}
	
	/// <summary>
	/// The mirror of ReduceOpponentHealth for damage to this fighter, used for shock-shield
	/// reflection; it returns false with no damage if the opponent is already dead, so a fighter
	/// who has just won cannot be killed by it.
	/// </summary>
	private bool ReduceHealth(float damage)
	{
		//extra code to implement timeup mechanism
		if(isTimeUp || OpponentSM.isTimeUp)
			damage = 0;
		
		if(OpponentSM.HealthMgr.Health <= 0)
		{
			return false;
		}
		
		bool isDead = HealthMgr.ReduceHealth(damage);
		
		if(isDead && !IsInSpecialMove && !OpponentSM.IsInSpecialMove)
		{
			MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			
			OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.Disabled)
				OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			
			m_notiMgr.HideAbilityName(eUnitType.Player);
			m_notiMgr.HideAbilityName(eUnitType.Opponent);
			
			m_notiMgr.HideCombos();
			
			if(ExpectedNextState != "getup")
			{
				SetState("death");
			}
			IsReadyToFight = false;
			OpponentSM.IsReadyToFight = false;
			
			// Disable game time
			m_IGMCtrl.DisableTime();
		}
		
		return isDead;
	}
	
	/// <summary>
	/// Evaluates the current clip each frame: fires the hit once as the clip crosses HitFrameTime,
	/// restores readiness after AnimOverTime, and applies a queued state at StateTransitionTime.
	/// </summary>
	private void ProcessFramesEvent()
	{	
		if(m_currentAnimState == null)
			return;
		
		m_distBetween = Vector3.Distance(MyTransform.position, OpponentSM.MyTransform.position);
		
		// Crossing test: with HitFrameTime 12/30 = 0.4, a previous time of 0.38 and a current time
		// of 0.41 it fires, and on the next frame the previous time 0.41 > 0.4 stops it. Rows with
		// HitFrameTime 0 pass on the first frame after SetState, where HitDistance decides.
		if( (m_prevFrameTime <= m_stateInfo[StateName].HitFrameTime 
			&& m_currentAnimState.time >= m_stateInfo[StateName].HitFrameTime))
		{	
			m_bIsHitFramePassed = true;
			
			if(m_distBetween <= m_stateInfo[StateName].HitDistance)
			{
				float val = 0;
				bool isInAction = OpponentSM.IsInAction;
				// When the opponent's CollisionManager returns true for this state, the full hit
				// and point gains apply; otherwise the hit does no damage and the attacker gets
				// half points.
				if(OpponentSM.MyCollisonManager.CollisionDetection(StateName))
				{
					if(IsInLightAttack)
					{
						// Light damage = row Damage × LightDamage stat, and with the player's buff
						// × (1 + buff): 10 × 5 × 1.2 = 60.
						val = ( m_stateInfo[StateName].Damage * (MyInfo.Stats.LightDamage.CurrentValue));
						
						if(BuffManager.Instance.LightAttackBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
							val = ( m_stateInfo[StateName].Damage * ((MyInfo.Stats.LightDamage.CurrentValue)+ (MyInfo.Stats.LightDamage.CurrentValue* BuffManager.Instance.GetBuffEffectValue(eBuffType.LightAttack))));
						}
						
						// Check for combo completion
						if(StateName == "lightattack4")
						{
							m_notiMgr.ShowQuickCombo(UnitType);
						}
					}
					else
					{
						// Every in-range hit that is not a light attack uses the heavy formula.
						val = (m_stateInfo[StateName].Damage * (MyInfo.Stats.HeavyDamage.CurrentValue));
						
						if(BuffManager.Instance.HeavyAttackBuffStatus  == eBuffStatus.Equipped  && UnitType ==  eUnitType.Player){
							val =  (m_stateInfo[StateName].Damage * ((MyInfo.Stats.HeavyDamage.CurrentValue)+ (MyInfo.Stats.HeavyDamage.CurrentValue* BuffManager.Instance.GetBuffEffectValue(eBuffType.HeavyAttack))));
						}
						
						// Check for combo completion
						if(StateName == "heavyattack3")
						{
							m_notiMgr.ShowHeavyCombo(UnitType);
						}
					}
					
					// Increase player ability points
					if(MyInfo.CommonAbility.Status != eAbilityStatus.Disabled && OpponentSM.StateName != "evade") // To avoid error
					{
						AbilityMgr.IncreaseAbilityPoints(m_stateInfo[StateName].AbilityPoint);
					}
					
					// Increase opponent ability points
					if(OpponentSM.MyInfo.CommonAbility.Status != eAbilityStatus.Disabled)
					{
						OpponentSM.AbilityMgr.IncreaseAbilityPoints(m_stateInfo[OpponentSM.StateName].AbilityPoint);
					}
					
					// Increase player revenge pioints
					if(OpponentSM.StateName != "evade")
						RevengeMgr.IncreaseRevengePoints(m_stateInfo[StateName].RevengePoint);
					
					OpponentSM.RevengeMgr.IncreaseRevengePoints(m_stateInfo[OpponentSM.StateName].RevengePoint);
					
				}
				else
				{
					val = 0;
					
					// Increase player ability points
					if(MyInfo.CommonAbility.Status != eAbilityStatus.Disabled)
					{
						// Half the ability and revenge points on a miss: an AbilityPoint of 10
						// gives 5.
						AbilityMgr.IncreaseAbilityPoints(m_stateInfo[StateName].AbilityPoint/2);
					}
					
					// Increase opponent ability points
					if(OpponentSM.MyInfo.CommonAbility.Status != eAbilityStatus.Disabled)
					{
						OpponentSM.AbilityMgr.IncreaseAbilityPoints(m_stateInfo[OpponentSM.StateName].AbilityPoint);
					}
					
					// Increase revenge pioints
					RevengeMgr.IncreaseRevengePoints(m_stateInfo[StateName].RevengePoint/2);
					OpponentSM.RevengeMgr.IncreaseRevengePoints(m_stateInfo[OpponentSM.StateName].RevengePoint);
				}
				
				// Make ability activate ready
				if(AbilityMgr.AbilityPoints >= 100)
				{
					if(MyInfo.CommonAbility.Status == eAbilityStatus.Inactive)
					{
						MyInfo.CommonAbility.Status = eAbilityStatus.ReadyToActive;
					}
					if(MyInfo.UniqueAbility.Status == eAbilityStatus.Inactive)
					{
						MyInfo.UniqueAbility.Status = eAbilityStatus.ReadyToActive;
					}
				}
				
				if(OpponentSM.AbilityMgr.AbilityPoints >= 100)
				{
					if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Inactive)
					{
						OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.ReadyToActive;
					}
					if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Inactive)
					{
						OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.ReadyToActive;
					}
				}
				
				bool isAvoidCriticalHit;
				val = ProcessAbilityDamageEffect(val, out isAvoidCriticalHit);
				
				// Range(1, 101) gives an integer from 1 to 100, so a CriticalHit stat of 15 is a
				// 15% chance to double the damage after ability effects; no roll is made during a
				// special move or when a unique Evade is active.
				if(!isAvoidCriticalHit && !IsInSpecialMove)
				{
					// Randmomly increasing damage based on critical hit
					int rand = UnityEngine.Random.Range(1, 101);
					if(rand <= MyInfo.Stats.CriticalHit.CurrentValue)
					{
						GetComponent<CriticalHitVFX>().ShowCriticalHitVFX();
						val = val * 2;
	
	
						m_notiMgr.ShowCriticalHitEffect(OpponentSM.UnitType, OpponentSM.MyTransform.position);
					}
				}
				
				// Damage numbers are shown only for light or heavy attack states; other states
				// still deal their damage.
				if(IsInLightAttack)
				{
					m_notiMgr.ShowDamageNumber(OpponentSM.UnitType,
					                           OpponentSM.MyTransform.position,
					                           val,
					                           NotificationManager.eAttackType.Light);
				}
				if(IsInHeavyAttack)
				{
					m_notiMgr.ShowDamageNumber(OpponentSM.UnitType,
					                           OpponentSM.MyTransform.position,
					                           val,
					                           NotificationManager.eAttackType.Heavy);
				}
				
				ReduceOpponentHealth(val);
			}
		}
		
		
		// Rows with AnimOverTime 0 restore readiness on the first evaluated frame.
		if(m_currentAnimState.time >= m_stateInfo[StateName].AnimOverTime)
		{
			m_isReadyToAct = true;
		}
		
		// Transit to next queued state
		if( IsInAction && !string.IsNullOrEmpty(m_queuedStateName) &&
			(m_prevFrameTime <= m_stateInfo[StateName].StateTransitionTime
			&& m_currentAnimState.time >= m_stateInfo[StateName].StateTransitionTime) )
		{
			if(IsReadyToFight)
				SetState(m_queuedStateName);
			m_queuedStateName = string.Empty;
		}
	
		m_prevFrameTime = m_currentAnimState.time;
	}
	
	/// <summary>
	/// Acts when the clip has stopped. A finished special move is handed to SpecialMoveCompleted.
	/// Death or time-up starts the knockout and win sequence. A finished "activateability" resumes
	/// the opponent and applies the ability. Otherwise the fighter dashes forward if out of reach,
	/// or follows NextState.
	/// </summary>
	private void StateTransition()
	{
		if(m_currentAnimState == null)
			return;
		
		if(m_Animation.isPlaying == false)
		{
			if(m_stateName == "specialmove1")
			{
				SpecialMoveCompleted();
				return;
			}
			
			if((isTimeUp && StateName == "disappointment") || 
			   (HealthMgr.Health <= 0) ||
			   (StateName == "death"))
			{
				// Disable low health effects
				HealthMgr.HideLowHealthEffect();
				OpponentSM.HealthMgr.HideLowHealthEffect();
				
				// Hide ability infos
				m_notiMgr.HideAbilityName(eUnitType.Player);
				m_notiMgr.HideAbilityName(eUnitType.Opponent);
				m_notiMgr.HideCombos();
				
				// The knockout call is skipped on time-up, but the win still follows a second
				// later.
				if(!isTimeUp)
					m_IGMCtrl.Knockout();
				
				Invoke("OpponentWin", 1.0f); // Delaying the win state
				
				// Nulling the state stops both ProcessFramesEvent and StateTransition for this
				// fighter until a later SetState, such as the one in Reset.
				m_currentAnimState = null;
				
				return;
			}
			
			if(m_stateName == "activateability")
			{
				//extra code for timeout character spawn correction
				Debug.Log("StateTransition METHOD CALLED  ::: m_stateName == activateability");
				// The opponent is resumed before the ability applies, so its paused clip
				// continues.
				OpponentSM.Resume();
				MakeAbilityActive();
			}
			
			//extra code and conditions for timeup mechanism
			if (!IsInRange && !OpponentSM.IsInForward && !OpponentSM.IsInDeath && !OpponentSM.isTimeUp
			    && m_stateInfo[StateName].NextState != "getup" && m_stateName != "intro")
			{
				SetState("dashforward");
			}
			else{
				SetState(m_stateInfo[StateName].NextState);
			}
			// Runs after the new state is set, so the next attack request starts again at combo 1.
			ResetCombo();
		}
		else
		{
			// While a clip plays, an idle fighter out of reach starts a dash forward under the
			// same exclusions.
			if(!IsInRange && IsIdle && !OpponentSM.IsInForward && !OpponentSM.IsInDeath 
			   && !isTimeUp && !OpponentSM.isTimeUp)
			{
				SetState("dashforward");
			}
		}
	}
	
	/// <summary>
	/// Invoked 0.1 × 30 = 3 s after one-shot abilities to clear their name.
	/// </summary>
	private void HideAbilityNameText()
	{
		m_notiMgr.HideAbilityName(UnitType);
	}
	
	// Function to handle ability state
	private void MakeAbilityActive()
	{
		float val = 0;
		
		if(MyInfo.CommonAbility.Status == eAbilityStatus.Activating)
		{
			switch (MyInfo.CommonAbility.AbilityType)
			{
				case eRobotAbility.PowerDrain:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						// Drains all of the opponent's ability points and sends its ready slots
						// back to Inactive.
						OpponentSM.AbilityMgr.ReduceAbilityPoints(OpponentSM.AbilityMgr.AbilityPoints);
						
						if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
						{
							OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
						}
						if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
						{
							OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
						}
					}
					MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					break;
					
				case eRobotAbility.LifeSteal:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						// Heals and damages by the same amount based on the opponent's maximum
						// health: 1000 × 0.1 = 100.
						val = OpponentSM.HealthMgr.MaxHealth * MyInfo.CommonAbility.EffectPercentage;
						HealthMgr.IncreaseHealth(val);
						ReduceOpponentHealth(val);
					}
					MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					Invoke("HideAbilityNameText", 0.1f*30);
					break;
					
				case eRobotAbility.FrostBite:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						val = OpponentSM.HealthMgr.MaxHealth * MyInfo.CommonAbility.EffectPercentage;
						ReduceOpponentHealth(val);
					}
					OpponentSM.StunStateActive = true;
					MyInfo.CommonAbility.Status = eAbilityStatus.Active;
					break;
					
				case eRobotAbility.Stun:
					OpponentSM.StunStateActive = true;
					MyInfo.CommonAbility.Status = eAbilityStatus.Active;
					break;
					
				case eRobotAbility.FreedomCry:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						// Takes a share of current values: health 400 × 0.25 = 100, then the same
						// share of ability points and of revenge points.
						val = OpponentSM.HealthMgr.Health * MyInfo.CommonAbility.EffectPercentage;
						ReduceOpponentHealth(val);
						val = OpponentSM.AbilityMgr.AbilityPoints * MyInfo.CommonAbility.EffectPercentage;
						OpponentSM.AbilityMgr.ReduceAbilityPoints(val);
						val = OpponentSM.RevengeMgr.RevengePoints * MyInfo.CommonAbility.EffectPercentage;
						OpponentSM.RevengeMgr.ReduceRevengePoints(val);
					}
					MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					Invoke("HideAbilityNameText", 0.1f*30);
					break;
					
				default:
					MyInfo.CommonAbility.Status = eAbilityStatus.Active;
					break;
			}
			
			// The effect visuals are skipped if the opponent has Immunity, but the ability name is
			// still shown.
			if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
			   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
			   || 
			   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
			   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity)){
				Debug.Log("Immun");
			}else{
				CreateAbilityVFX(MyInfo.CommonAbility);
			}
			m_notiMgr.ShowAbilityName(UnitType, MyInfo.CommonAbility.AbilityType); 
		}
		
		// The unique slot is handled the same way, so both slots can take effect in one call.
		if(MyInfo.UniqueAbility.Status == eAbilityStatus.Activating)
		{
			switch (MyInfo.UniqueAbility.AbilityType)
			{
				case eRobotAbility.PowerDrain:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						OpponentSM.AbilityMgr.ReduceAbilityPoints(OpponentSM.AbilityMgr.AbilityPoints);
						
						if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
						{
							OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
						}
						if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
						{
							OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
						}
					}
					MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					break;

				case eRobotAbility.LifeSteal:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						val = OpponentSM.HealthMgr.MaxHealth * MyInfo.UniqueAbility.EffectPercentage;
						HealthMgr.IncreaseHealth(val);
						ReduceOpponentHealth(val);
					}
					MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					Invoke("HideAbilityNameText", 0.1f*30);
					break;
					
				case eRobotAbility.FrostBite:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						val = OpponentSM.HealthMgr.MaxHealth * MyInfo.UniqueAbility.EffectPercentage;
						ReduceOpponentHealth(val);
					}
					OpponentSM.StunStateActive = true;
					MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
					break;
					
				case eRobotAbility.Stun:
					OpponentSM.StunStateActive = true;
					MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
					break;
					
				case eRobotAbility.FreedomCry:
					if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
					   || 
					   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
					   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity))
					{
						Debug.Log("Immun");
					}
					else
					{
						val = OpponentSM.HealthMgr.Health * MyInfo.UniqueAbility.EffectPercentage;
						ReduceOpponentHealth(val);
						val = OpponentSM.AbilityMgr.AbilityPoints * MyInfo.UniqueAbility.EffectPercentage;
						OpponentSM.AbilityMgr.ReduceAbilityPoints(val);
						val = OpponentSM.RevengeMgr.RevengePoints * MyInfo.UniqueAbility.EffectPercentage;
						OpponentSM.RevengeMgr.ReduceRevengePoints(val);
					}
					MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					Invoke("HideAbilityNameText", 0.1f*30);
					break;
					
				default:
					MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
					break;
			}
			
			if((OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
			   OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
			   || 
			   (OpponentSM.MyInfo.UniqueAbility.Status  == eAbilityStatus.Active &&
			   OpponentSM.MyInfo.UniqueAbility.AbilityType  == eRobotAbility.Immunity)){
				Debug.Log("Immun");
			}else{
				CreateAbilityVFX(MyInfo.UniqueAbility);
			}
			m_notiMgr.ShowAbilityName(UnitType, MyInfo.UniqueAbility.AbilityType); 
		}
	}
	
	/// <summary>
	/// Builds tilde-separated trigger strings (effect, attach node, duration) for AnimEventListner.
	/// The duration uses the invariant culture, so it always has a '.' decimal point. Abilities
	/// shown on the target go through OpponentSM.OpponentVFX. StepOn triggers carry no duration and
	/// are removed by AbilityTriggerStepOff when charges run out.
	/// </summary>
	private void CreateAbilityVFX(RobotAbility ability)
	{
		string duration = ability.EffectDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
	
		switch(ability.AbilityType)
		{
		case eRobotAbility.AutoRepair:
			m_animEventListner.AbilityTrigger("ability_autorepair_healthmesh~" + 
			                                  name + "~" + duration);	
			// The second auto-repair effect is chosen by whether the GameObject name is exactly
			// "sandman".
			if(name == "sandman")
			{
				m_animEventListner.AbilityTrigger("ability_autorepair_sandman~" + 
				                                  name + "~" + duration);		
			}
			else
			{
				m_animEventListner.AbilityTrigger("ability_autorepair_smasher~" + 
				                                  name + "~" + duration);		
			}
			break;
			
		case eRobotAbility.Corrosion:
			OpponentSM.OpponentVFX(ability);	
			break;
			
		case eRobotAbility.CriticalStrick:
			m_animEventListner.AbilityTrigger("ability_criticalstrike~effectnode_r_arm~" + duration);
			m_animEventListner.AbilityTrigger("ability_criticalstrike~effectnode_l_arm~" + duration);
			break;
			
		case eRobotAbility.Evade:
			m_animEventListner.AbilityTrigger("ability_evade~" + name + "~" + duration);
			break;
			
		case eRobotAbility.HocusPokus:
			m_animEventListner.AbilityTriggerDeleteble("ability_hocuspocus~" + name + "~" + duration);
			break;
			
		case eRobotAbility.Immunity:
			m_animEventListner.AbilityTrigger("ability_immunity~" + name + "~" + duration);
			break;
					
		case eRobotAbility.ShockShield:
			m_animEventListner.AbilityTriggerDeleteble("ability_shockshield~" + name + "~" + duration);
			break;
			
		case eRobotAbility.Vigor:
			m_animEventListner.AbilityTrigger("ability_vigor~robot Spine~" + duration);
			break;
			
		case eRobotAbility.Stun:
			OpponentSM.OpponentVFX(ability);	
			break;
			
		case eRobotAbility.LifeSteal:
			OpponentSM.OpponentVFX(ability);
			m_animEventListner.AbilityTrigger("ability_lifestealopponent~" + name + "~" + duration);
			break;
			
		case eRobotAbility.OverPower:
			m_animEventListner.AbilityTrigger("ability_overpower~robot Head~" + duration);
			break;
			
		case eRobotAbility.PowerDrain:
			OpponentSM.OpponentVFX(ability);
			break;
			
		case eRobotAbility.ActivateArmor:
			if(isProRobot)
			{
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourchest_se~cleaver_ext_spine1");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourlefthand_se~cleaver_ext_upperarm");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourrighthand_se~cleaver_ext_r_upperarm");
			}
			else
			{
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourchest~cleaver_ext_spine1");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourlefthand~cleaver_ext_upperarm");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourrighthand~cleaver_ext_r_upperarm");
			}
			break;
			
		case eRobotAbility.ActivatePower:
			m_animEventListner.AbilityTriggerStepOn("ability_activatepower~effectnode_r_arm");
			m_animEventListner.AbilityTriggerStepOn("ability_activatepower~effectnode_l_arm");
			break;
			
		case eRobotAbility.ActivateShockShield:
			m_animEventListner.AbilityTriggerStepOn("ability_activateshockshield~" + name);
			break;
			
		case eRobotAbility.FrostBite:
			OpponentSM.OpponentVFX(ability);
			break;
			
		default:
			break;
		}
	}
	
	
	// Trigger all abilities from the concern of opposite player
	// The special code to create ability VFX on opponent
	// Synchronization on variable time values (VERY IMPORTANT CODE)
	public void OpponentVFX(RobotAbility ability)
	{
		string duration = ability.EffectDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
		
		if(ability.AbilityType == eRobotAbility.Stun)
		{
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot Neck~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L UpperArm~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R UpperArm~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Thigh~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Thigh~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Clavicle~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Clavicle~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Calf~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Calf~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_thunder~" + name + "~" + 
			                                  duration);
			m_animEventListner.AbilityTrigger("ability_stun_steam~robot Neck~" + 
			                                  duration);
		}
		else if(ability.AbilityType == eRobotAbility.Corrosion)
		{
			m_animEventListner.AbilityTrigger("ability_corrosion~" + name+ "~" + duration);
		}
		else if(ability.AbilityType == eRobotAbility.LifeSteal)
		{
			m_animEventListner.AbilityTrigger("ability_lifesteal~" + name+ "~" + duration);
		}
		else if(ability.AbilityType == eRobotAbility.PowerDrain)
		{
			m_animEventListner.AbilityTrigger("ability_powerdrainonopponent~robot Spine~" + duration);
			// The red-mesh effect is chosen by the target's unit type.
			if(UnitType == eUnitType.Player)
			{
				m_animEventListner.PowerDrainAbilityTriggerRedMesh("ability_powerdrainredmeshplayer");
			}
			else if(UnitType == eUnitType.Opponent)
			{
				m_animEventListner.PowerDrainAbilityTriggerRedMesh("ability_powerdrainredmeshopponent");
			}
		}
		else if(ability.AbilityType == eRobotAbility.FrostBite)
		{
			m_animEventListner.AbilityTrigger("ability_frostbytebig~robot Neck~" + duration);
			m_animEventListner.AbilityTrigger("ability_frostbytesmall~robot L Thigh~" + duration);
			m_animEventListner.AbilityTrigger("ability_frostbytesmall~robot R Thigh~" + duration);
		}
	}
	
	
	// Function to read text file and populate state info
	private void LoadStateConfig()
	{
		TextAsset stateFile = (TextAsset)Resources.Load("data/state_manager/" + 
		                                                MyInfo.StateManagerDataName, 
		                                                typeof(TextAsset));
		
		string[] rows = stateFile.text.Split('\n');
		
		foreach(string row in rows)
		{
			if(!string.IsNullOrEmpty(row.Trim()) && !row.StartsWith("#"))
			{
				StateInfo stateInfo;
				
				string[] coloumns = row.Split(',');
				
				stateInfo = new StateInfo();
				
				stateInfo.StateName = coloumns[1];
				stateInfo.ClipName = coloumns[4];
				stateInfo.StateType = coloumns[5];
				
				switch(stateInfo.StateType)
				{
					case "action":
						m_actionStates.Add(stateInfo.StateName);
						break;
						
					case "reaction":
						m_reactionStates.Add(stateInfo.StateName);
						break;
						
					case "specialaction":
						m_actionStates.Add(stateInfo.StateName);
						break;
						
					case "specialreaction":
						m_reactionStates.Add(stateInfo.StateName);
						break;
				}
				
				stateInfo.NextState = coloumns[6];
				// Frame columns (7, 12, 13) are divided by 30 to get seconds: 12 frames is 0.4 s,
				// compared against AnimationState.time.
				stateInfo.HitFrameTime = (Convert.ToSingle(coloumns[7], System.Globalization.CultureInfo.InvariantCulture)/30.0f);
				stateInfo.HitDistance = Convert.ToSingle(coloumns[8], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.Damage = Convert.ToSingle(coloumns[9], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.AbilityPoint = Convert.ToSingle(coloumns[10], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.RevengePoint = Convert.ToSingle(coloumns[11], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.StateTransitionTime = (Convert.ToSingle(coloumns[12], System.Globalization.CultureInfo.InvariantCulture)/30.0f);
				stateInfo.AnimOverTime = (Convert.ToSingle(coloumns[13], System.Globalization.CultureInfo.InvariantCulture)/30.0f);
				stateInfo.AnimationSpeed = Convert.ToSingle(coloumns[14], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.BackDisplacementValue = Convert.ToSingle(coloumns[15], System.Globalization.CultureInfo.InvariantCulture);
				stateInfo.CapsuleMultipler = Convert.ToSingle(coloumns[16], System.Globalization.CultureInfo.InvariantCulture);
				
				m_stateInfo.Add(stateInfo.StateName, stateInfo);
			}
		}
		
		// The bare names let IsThisAction recognise attack requests before they are numbered.
		m_actionStates.Add("lightattack");
		m_actionStates.Add("heavyattack");
	}
	
	/// <summary>
	/// Adds AnimationEvents from data/anim_events/&lt;StateManagerDataName&gt; to the clips. The
	/// static flag skips the load when both fighters share a data name and events were already
	/// added, which keeps the shared clips from getting duplicate events.
	/// </summary>
	private void LoadAndApplyAnimEvents()
	{
		if(MyInfo.StateManagerDataName == OpponentSM.MyInfo.StateManagerDataName && isAnimEventLoaded) // Avoid double load
			return;
		
		TextAsset animEvtsFile = (TextAsset)Resources.Load("data/anim_events/" + 
		                                                MyInfo.StateManagerDataName, 
		                                                typeof(TextAsset));
		
		string[] rows = animEvtsFile.text.Split('\n');
		
		foreach(string row in rows)
		{
			if(!string.IsNullOrEmpty(row.Trim()) && !row.StartsWith("#"))
			{
				string[] coloumns = row.Split(',');
				AnimationEvent evt = new AnimationEvent();
				
				// Only rows whose column 2 names a function add an event; "NA" means no event.
				if(coloumns[2].Trim() != "NA")
					evt.functionName = coloumns[2].Trim();
				
				if(!string.IsNullOrEmpty(coloumns[3].Trim()) && coloumns[3].Trim() != "NA")
					evt.stringParameter = coloumns[3].Trim();
				
				// Column 4 is appended after '~'; if column 3 was empty or "NA", the parameter
				// starts null and the result is "~" + column 4.
				if(coloumns.Length >= 5 )
					evt.stringParameter = evt.stringParameter + "~" + coloumns[4].Trim();
				
				// Column 1 is a frame at 30 fps, so 15 gives 0.5 s; "NA" leaves the time at 0.
				if(coloumns[1].Trim() != "NA")
					evt.time = ((1.0f/30.0f) * Convert.ToSingle(coloumns[1].Trim(), System.Globalization.CultureInfo.InvariantCulture));
				string statename = coloumns[0].Trim();
				
				// Special-move reaction rows go onto the opponent's clip, because the opponent
				// plays that reaction, but the clip name is looked up in this fighter's rows, so
				// the row must exist here.
				if(statename.Contains("specialmove") && statename.Contains("reaction"))
				{
					if(coloumns[2].Trim() != "NA")
						OpponentSM.SMAnimation[m_stateInfo[statename].ClipName].clip.AddEvent(evt);
				}
				else
				{
					if(coloumns[2].Trim() != "NA")
						m_Animation[m_stateInfo[statename].ClipName].clip.AddEvent(evt);
				}
			}
		}
		isAnimEventLoaded = true;
	}
	
	/// <summary>
	/// Static, so it is shared by every StateManager and is set by the first load in the process.
	/// </summary>
	static public bool isAnimEventLoaded = false;
	static bool turnBased = false;
	
	static Dictionary<string, int> rn = new Dictionary<string, int> { };
	static Dictionary<string, int> ro = new Dictionary<string,int> {};
	
	private Rect rect = new Rect(0, 400, 100, 100);
}
