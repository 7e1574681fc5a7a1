/*
 * Turns touch input into fight states on the player's state machine and keeps the ability and
 * revenge buttons in step with the player's status. Start looks up the three attack controls and
 * the highlight effects, choosing HUD paths by control type, then builds the ability buttons and
 * disables every control. Each frame ProcessInput first syncs the special buttons, then sets a
 * state from buttons or gestures when the player may act. The public Enable and Disable methods
 * choose which controls respond, and in swipe mode they also add or remove gesture handlers.
 * Button callbacks start an ability or the revenge move after the same readiness checks.
 */
using System;
using UnityEngine;

public class InputManager : TorriMexBehaviour
{
	/// <summary>
	/// Start reads this through CreateSpecialButtons, and ProcessInput reads it through
	/// CheckSpecialButtonStatus before its own null check, so it must be set before Start runs.
	/// </summary>
	public StateManager ActivePlayerSM;

	/// <summary>
	/// Set in Start from a HUD path that depends on the control type, as are the next two fields.
	/// </summary>
	private Animator commonAbilityVFXAnimator;

	private Animator uniqueAbilityVFXAnimator;

	private ParticleSystem revengeVFX;

	/// <summary>
	/// Unlike the ability and revenge effects, this animator and the revenge bar animator are not
	/// looked up in Start, so they must be assigned from outside.
	/// </summary>
	public Animator abilityBarVFXAnimator;

	public Animator revengeBarVFXAnimator;

	/// <summary>
	/// These three controls are children of this object, found by name in Start; a missing child
	/// makes Find return null and GetComponent throw.
	/// </summary>
	private PMControl m_lightAttackButton;

	private PMControl m_heavyAttackButton;

	private PMControl m_blockButton;

	/// <summary>
	/// The two ability buttons are instantiated from prefabs in CreateSpecialButtons; the revenge
	/// button is an existing HUD object.
	/// </summary>
	private UIButton m_commonAbility;

	private UIButton m_uniqueAbility;

	private UIButton m_revengeButton;

	/// <summary>
	/// When false, both ability callbacks return at once; the revenge flag below gates
	/// RevengeDelegate in the same way.
	/// </summary>
	private bool m_IsAbilityAvailable = true;

	private bool m_IsRevengeAvailable = true;

	public bool IsAbilityAvailable
	{
		get
		{
			return m_IsAbilityAvailable;
		}
		set
		{
			m_IsAbilityAvailable = value;
		}
	}

	public bool IsRevengeAvailable
	{
		get
		{
			return m_IsRevengeAvailable;
		}
		set
		{
			m_IsRevengeAvailable = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		m_lightAttackButton = base.transform.Find("light_attack_button").GetComponent<PMControl>();
		m_heavyAttackButton = base.transform.Find("heavy_attack_button").GetComponent<PMControl>();
		m_blockButton = base.transform.Find("block_button").GetComponent<PMControl>();
		// Joystick layouts keep their effects under this object's HUD branch, while every other
		// control type uses the bottom-left and bottom-right HUD groups.
		if (Globals.FightControlType == eFightControlType.Joystick)
		{
			commonAbilityVFXAnimator = GameObject.Find("GUI/HUD/BC/InputManager/common/AbilityButtonHighlighting/AbilityButtonHighlighting").GetComponent<Animator>();
			uniqueAbilityVFXAnimator = GameObject.Find("GUI/HUD/BC/InputManager/unique/AbilityButtonHighlighting/AbilityButtonHighlighting").GetComponent<Animator>();
			revengeVFX = GameObject.Find("GUI/HUD/BC/InputManager/revenge/revenge_sparkle/revenge_particles").GetComponent<ParticleSystem>();
		}
		else
		{
			commonAbilityVFXAnimator = GameObject.Find("GUI/HUD/BL/abilities/common/AbilityButtonHighlighting/AbilityButtonHighlighting").GetComponent<Animator>();
			uniqueAbilityVFXAnimator = GameObject.Find("GUI/HUD/BL/abilities/unique/AbilityButtonHighlighting/AbilityButtonHighlighting").GetComponent<Animator>();
			revengeVFX = GameObject.Find("GUI/HUD/BR/special_move/revenge/revenge_sparkle/revenge_particles").GetComponent<ParticleSystem>();
		}
		// ResetAbility reads the ability buttons, so CreateSpecialButtons must run before it; the
		// reset is deferred through Invoke rather than called directly.
		CreateSpecialButtons();
		DisableAll();
		Invoke("ResetAbility", 0f);
		// DisableAll has just removed any gesture handlers, so these lines attach each one once.
		// No Enable or Disable method touches TapAndHoldRelease, so releases always reach
		// OnTapAndHoldRelease.
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap += OnTap;
			TrackTapAndSwipe.Swipe += OnSwipe;
			TrackTapAndSwipe.TapAndHold += OnTapAndHold;
			TrackTapAndSwipe.TapAndHoldRelease += OnTapAndHoldRelease;
		}
	}

	protected override void Update()
	{
		base.Update();
		ProcessInput();
	}

	/// <summary>
	/// Each Enable method removes a handler before adding it again, so the handler is attached
	/// exactly once whatever the earlier state; removing a handler that is not attached does
	/// nothing for a standard event.
	/// </summary>
	public void EnableLightAttack()
	{
		m_lightAttackButton.IsControlEnabled = true;
		m_heavyAttackButton.IsControlEnabled = false;
		m_blockButton.IsControlEnabled = false;
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap -= OnTap;
			TrackTapAndSwipe.Tap += OnTap;
			TrackTapAndSwipe.Swipe -= OnSwipe;
			TrackTapAndSwipe.TapAndHold -= OnTapAndHold;
		}
	}

	public void EnableHeavyAttack()
	{
		m_lightAttackButton.IsControlEnabled = false;
		m_heavyAttackButton.IsControlEnabled = true;
		m_blockButton.IsControlEnabled = false;
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap -= OnTap;
			TrackTapAndSwipe.Swipe -= OnSwipe;
			TrackTapAndSwipe.Swipe += OnSwipe;
			TrackTapAndSwipe.TapAndHold -= OnTapAndHold;
		}
	}

	public void EnableBlock()
	{
		m_lightAttackButton.IsControlEnabled = false;
		m_heavyAttackButton.IsControlEnabled = false;
		m_blockButton.IsControlEnabled = true;
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap -= OnTap;
			TrackTapAndSwipe.Swipe -= OnSwipe;
			TrackTapAndSwipe.TapAndHold -= OnTapAndHold;
			TrackTapAndSwipe.TapAndHold += OnTapAndHold;
		}
	}

	/// <summary>
	/// TapAndHold is left as it was, so hold gestures work here only if an earlier call attached
	/// them.
	/// </summary>
	public void EnableAll()
	{
		m_lightAttackButton.IsControlEnabled = true;
		m_heavyAttackButton.IsControlEnabled = true;
		m_blockButton.IsControlEnabled = true;
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap -= OnTap;
			TrackTapAndSwipe.Tap += OnTap;
			TrackTapAndSwipe.Swipe -= OnSwipe;
			TrackTapAndSwipe.Swipe += OnSwipe;
		}
	}

	public void DisableAll()
	{
		m_lightAttackButton.IsControlEnabled = false;
		m_heavyAttackButton.IsControlEnabled = false;
		m_blockButton.IsControlEnabled = false;
		if (Globals.FightControlType == eFightControlType.Swipe)
		{
			TrackTapAndSwipe.Tap -= OnTap;
			TrackTapAndSwipe.Swipe -= OnSwipe;
			TrackTapAndSwipe.TapAndHold -= OnTapAndHold;
		}
	}

	public void HighlightAbilityBar()
	{
		abilityBarVFXAnimator.Play("AbilityBarHighlighting");
	}

	public void HighlightRevengeBar()
	{
		revengeBarVFXAnimator.Play("RevengeBarHighlighting");
	}

	/// <summary>
	/// Turns off both ability buttons and their highlighting. If an ability is still ReadyToActive,
	/// the next CheckSpecialButtonStatus sees the button disabled and turns it back on with its
	/// highlight.
	/// </summary>
	public void ResetAbility()
	{
		uniqueAbilityVFXAnimator.Play("AbilityButtonDefault");
		commonAbilityVFXAnimator.Play("AbilityButtonDefault");
		abilityBarVFXAnimator.Play("AbilityButtonDefault");
		if (m_commonAbility.controlIsEnabled)
		{
			m_commonAbility.controlIsEnabled = false;
		}
		if (m_uniqueAbility.controlIsEnabled)
		{
			m_uniqueAbility.controlIsEnabled = false;
		}
	}

	/// <summary>
	/// Tap means light attack. If the player is ready to act it starts at once; if the player is
	/// already in a light attack it is stored as the queued state, so a tap in the middle of an
	/// attack chains another one.
	/// </summary>
	private void OnTap()
	{
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (ActivePlayerSM.IsReadyToAct)
		{
			string stateName = "lightattack";
			ActivePlayerSM.SetState(stateName, 0.1f);
		}
		else if (ActivePlayerSM.IsInLightAttack)
		{
			ActivePlayerSM.QueuedStateName = "lightattack";
		}
	}

	/// <summary>
	/// Starts blocking only when the player is ready to act; a hold during an attack is ignored.
	/// </summary>
	private void OnTapAndHold()
	{
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (ActivePlayerSM.IsReadyToAct)
		{
			string stateName = "block";
			if (!string.IsNullOrEmpty(stateName))
			{
				ActivePlayerSM.SetState(stateName, 0.1f);
			}
		}
	}

	/// <summary>
	/// Returning to stance on release applies only when the player is ready to act.
	/// </summary>
	private void OnTapAndHoldRelease()
	{
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (ActivePlayerSM.IsReadyToAct)
		{
			string stateName = "stance";
			if (!string.IsNullOrEmpty(stateName))
			{
				ActivePlayerSM.SetState(stateName, 0.1f);
			}
		}
	}

	/// <summary>
	/// Swipe mirrors OnTap for heavy attacks: it starts one when the player is ready or queues one
	/// during a heavy attack.
	/// </summary>
	private void OnSwipe()
	{
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (ActivePlayerSM.IsReadyToAct)
		{
			string stateName = "heavyattack";
			ActivePlayerSM.SetState(stateName, 0.1f);
		}
		else if (ActivePlayerSM.IsInHeavyAttack)
		{
			ActivePlayerSM.QueuedStateName = "heavyattack";
		}
	}

	/// <summary>
	/// Special buttons are synced every frame, even when the fight has not started or the player is
	/// dead.
	/// </summary>
	private void ProcessInput()
	{
		CheckSpecialButtonStatus();
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (ActivePlayerSM.IsReadyToAct)
		{
			// In swipe mode taps and swipes arrive as events, so only a held touch is polled here,
			// and the method returns before the button logic.
			if (Globals.FightControlType == eFightControlType.Swipe)
			{
				string stateName2 = string.Empty;
				// While the hold lasts and the player is ready to act, block is set again on every
				// frame.
				if (TrackTapAndSwipe.IsTabAndHold)
				{
					stateName2 = "block";
					if (!string.IsNullOrEmpty(stateName2))
					{
						ActivePlayerSM.SetState(stateName2, 0.1f);
					}
				}
				return;
			}
			// Later checks override earlier ones, so priority is heavy, then light, then block,
			// then stance. For example, block held and light pressed in one frame gives
			// "lightattack". Letting go of block while blocking gives "stance".
			string text = string.Empty;
			if (m_blockButton.IsHoldDown)
			{
				text = "block";
			}
			else if (ActivePlayerSM.IsInBlock)
			{
				text = "stance";
			}
			if (m_lightAttackButton.IsPressed)
			{
				text = "lightattack";
			}
			if (m_heavyAttackButton.IsPressed)
			{
				text = "heavyattack";
			}
			if (!string.IsNullOrEmpty(text))
			{
				ActivePlayerSM.SetState(text, 0.1f);
			}
		}
		else if (Globals.FightControlType == eFightControlType.Joystick)
		{
			// While an attack is playing, pressing the same attack queues it for the state machine
			// to pick up instead of starting it.
			if (m_lightAttackButton.IsPressed && ActivePlayerSM.IsInLightAttack)
			{
				ActivePlayerSM.QueuedStateName = "lightattack";
			}
			if (m_heavyAttackButton.IsPressed && ActivePlayerSM.IsInHeavyAttack)
			{
				ActivePlayerSM.QueuedStateName = "heavyattack";
			}
		}
	}

	/// <summary>
	/// Each button's enabled flag records the last state shown, so effects play only on a change.
	/// For example, when the common ability becomes ReadyToActive the highlight plays once and the
	/// button turns on; later frames do nothing until the status changes, and then the default
	/// animation plays and the button turns off.
	/// </summary>
	private void CheckSpecialButtonStatus()
	{
		if (ActivePlayerSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
		{
			if (!m_commonAbility.controlIsEnabled)
			{
				commonAbilityVFXAnimator.Play("AbilityButtonHighlighting");
				abilityBarVFXAnimator.Play("AbilityBarHighlighting");
				m_commonAbility.controlIsEnabled = true;
			}
		}
		else if (m_commonAbility.controlIsEnabled)
		{
			commonAbilityVFXAnimator.Play("AbilityButtonDefault");
			m_commonAbility.controlIsEnabled = false;
		}
		if (ActivePlayerSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
		{
			if (!m_uniqueAbility.controlIsEnabled)
			{
				uniqueAbilityVFXAnimator.Play("AbilityButtonHighlighting");
				abilityBarVFXAnimator.Play("AbilityBarHighlighting");
				m_uniqueAbility.controlIsEnabled = true;
			}
		}
		else if (m_uniqueAbility.controlIsEnabled)
		{
			uniqueAbilityVFXAnimator.Play("AbilityButtonDefault");
			m_uniqueAbility.controlIsEnabled = false;
		}
		// A full revenge bar starts the sparkle particles and bar highlight once; when the bar is
		// no longer full both stop and the button turns off.
		if (ActivePlayerSM.RevengeMgr.IsBarFull)
		{
			if (!m_revengeButton.controlIsEnabled)
			{
				revengeVFX.Play();
				revengeBarVFXAnimator.Play("RevengeBarHighlighting");
				m_revengeButton.controlIsEnabled = true;
			}
		}
		else if (m_revengeButton.controlIsEnabled)
		{
			revengeVFX.Stop();
			m_revengeButton.controlIsEnabled = false;
			revengeBarVFXAnimator.Play("AbilityButtonDefault");
		}
	}

	/// <summary>
	/// The prefab name is the ability type in lower case; for example, AutoRepair loads
	/// "menu_prefabs/abilities/autorepair_button". For a control type other than Joystick or Swipe
	/// the buttons are not reparented or placed.
	/// </summary>
	private void CreateSpecialButtons()
	{
		string text = ActivePlayerSM.MyInfo.CommonAbility.AbilityType.ToString().ToLower();
		GameObject gameObject = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + text + "_button"));
		if (Globals.FightControlType == eFightControlType.Joystick)
		{
			gameObject.transform.parent = base.transform.Find("common");
			gameObject.transform.localPosition = new Vector3(-0.03f, 0f, -1f);
		}
		else if (Globals.FightControlType == eFightControlType.Swipe)
		{
			gameObject.transform.parent = GameObject.Find("GUI/HUD/BL/abilities/common").transform;
			gameObject.transform.localPosition = new Vector3(-0.06f, -0.015f, -1f);
		}
		m_commonAbility = gameObject.GetComponent<UIButton>();
		// Buttons start disabled and are turned on only by CheckSpecialButtonStatus once the
		// ability is ready.
		m_commonAbility.SetValueChangedDelegate(CommonAbilityDelegate);
		m_commonAbility.controlIsEnabled = false;
		text = ActivePlayerSM.MyInfo.UniqueAbility.AbilityType.ToString().ToLower();
		gameObject = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + text + "_button"));
		if (Globals.FightControlType == eFightControlType.Joystick)
		{
			gameObject.transform.parent = base.transform.Find("unique");
			gameObject.transform.localPosition = new Vector3(-0.03f, 0f, -1f);
			gameObject.transform.localRotation = Quaternion.identity;
		}
		else if (Globals.FightControlType == eFightControlType.Swipe)
		{
			gameObject.transform.parent = GameObject.Find("GUI/HUD/BL/abilities/unique").transform;
			gameObject.transform.localPosition = new Vector3(-0.03f, 0f, -1f);
		}
		m_uniqueAbility = gameObject.GetComponent<UIButton>();
		m_uniqueAbility.SetValueChangedDelegate(UniqueAbilityDelegate);
		m_uniqueAbility.controlIsEnabled = false;
		// The revenge button already exists in the HUD; only its callback is attached here.
		if (Globals.FightControlType == eFightControlType.Joystick)
		{
			m_revengeButton = base.transform.Find("revenge").GetComponent<UIButton>();
		}
		else
		{
			m_revengeButton = GameObject.Find("GUI/HUD/BR/special_move/revenge").transform.GetComponent<UIButton>();
		}
		m_revengeButton.controlIsEnabled = false;
		m_revengeButton.SetValueChangedDelegate(RevengeDelegate);
	}

	/// <summary>
	/// Checks run in order: global ability flag, player present, fight started, alive, and able to
	/// use an ability. The click sound plays only once the sound table has entries.
	/// </summary>
	private void CommonAbilityDelegate(IUIObject obj)
	{
		if (!m_IsAbilityAvailable)
		{
			return;
		}
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToActivateAbility)
		{
			return;
		}
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BTN_ABILITY_ACTIVATION"], Globals.SFXVol, false, "amtag_SFX");
		}
		CreateAbilityVFX(ActivePlayerSM.MyInfo.CommonAbility);
		commonAbilityVFXAnimator.Play("AbilityButtonActivated");
		uniqueAbilityVFXAnimator.Play("AbilityButtonDefault");
		abilityBarVFXAnimator.Play("AbilityButtonDefault");
		// Both buttons are turned off and a ready unique ability is set back to Inactive, so only
		// one ability activates from a shared charge; the 100 points deducted pay for it.
		m_commonAbility.controlIsEnabled = false;
		m_uniqueAbility.controlIsEnabled = false;
		ActivePlayerSM.MyInfo.CommonAbility.Status = eAbilityStatus.Activating;
		if (ActivePlayerSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
		{
			ActivePlayerSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
		}
		ActivePlayerSM.AbilityMgr.ReduceAbilityPoints(100f);
		ActivePlayerSM.SetState("activateability", 0.1f);
	}

	/// <summary>
	/// Mirrors CommonAbilityDelegate with the roles swapped: the unique ability activates, and a
	/// ready common ability is set back to Inactive.
	/// </summary>
	private void UniqueAbilityDelegate(IUIObject obj)
	{
		if (!m_IsAbilityAvailable)
		{
			return;
		}
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToActivateAbility)
		{
			return;
		}
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BTN_ABILITY_ACTIVATION"], Globals.SFXVol, false, "amtag_SFX");
		}
		CreateAbilityVFX(ActivePlayerSM.MyInfo.UniqueAbility);
		uniqueAbilityVFXAnimator.Play("AbilityButtonActivated");
		commonAbilityVFXAnimator.Play("AbilityButtonDefault");
		abilityBarVFXAnimator.Play("AbilityButtonDefault");
		m_commonAbility.controlIsEnabled = false;
		m_uniqueAbility.controlIsEnabled = false;
		ActivePlayerSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Activating;
		if (ActivePlayerSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
		{
			ActivePlayerSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
		}
		ActivePlayerSM.AbilityMgr.ReduceAbilityPoints(100f);
		ActivePlayerSM.SetState("activateability", 0.1f);
	}

	/// <summary>
	/// The button is turned off before the move starts, and the effects are reset at once instead
	/// of waiting for CheckSpecialButtonStatus to see the bar drop.
	/// </summary>
	private void RevengeDelegate(IUIObject obj)
	{
		if (!m_IsRevengeAvailable)
		{
			return;
		}
		if (ActivePlayerSM == null)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToFight)
		{
			return;
		}
		if (ActivePlayerSM.HealthMgr.Health <= 0f)
		{
			return;
		}
		if (!ActivePlayerSM.IsReadyToActivateRevenge)
		{
			return;
		}
		m_revengeButton.controlIsEnabled = false;
		ActivePlayerSM.ExecuteSpecialMove1();
		revengeVFX.Stop();
		revengeBarVFXAnimator.Play("AbilityButtonDefault");
	}

	/// <summary>
	/// Sends "ability_activation_&lt;effect&gt;~&lt;object name&gt;" to the animation listener; for
	/// Stun on an object named Robot the string is "ability_activation_stun~Robot". Several effect
	/// names differ from the enum names (FrostBite sends "frostbyte", ActivateArmor sends
	/// "activatearmour"), so a new ability needs its own case. An ability type with no case sends
	/// nothing.
	/// </summary>
	private void CreateAbilityVFX(RobotAbility ability)
	{
		switch (ability.AbilityType)
		{
		case eRobotAbility.AutoRepair:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_autorepair~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.Corrosion:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_corrosion~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.CriticalStrick:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_criticalstrike~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.Evade:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_evade~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.HocusPokus:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_hocuspocus~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.Immunity:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_immunity~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.ShockShield:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_shockshield~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.Vigor:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_vigor~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.Stun:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_stun~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.LifeSteal:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_lifesteal~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.OverPower:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_overpower~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.PowerDrain:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_powerdrain~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.ActivateArmor:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_activatearmour~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.ActivatePower:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_activatepower~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.ActivateShockShield:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_activateshockshield~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.FrostBite:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_frostbyte~" + ActivePlayerSM.name);
			break;
		case eRobotAbility.FreedomCry:
			ActivePlayerSM.AnimationEventListner.AbilityActivationTrigger("ability_activation_freedomcry~" + ActivePlayerSM.name);
			break;
		}
	}
}
