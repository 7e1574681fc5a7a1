/*
 * Drives the fight-scene banners and combat feedback by playing child animations and notification
 * effects that Start looks up by path, so Start must run before any public method is used. Each
 * phase Show method stores its callback in a field and starts a coroutine. That coroutine plays a
 * sound and the banner clip, waits the clip's length, then runs and clears the callback. Fight
 * start is routed by Globals.FightType, and round mode goes through the round banner. Hit feedback
 * maps world positions from the main camera onto the GUI camera before showing combo, critical-hit
 * and damage-number effects.
 */
using UnityEngine;
using System;
using System.Collections;

public class NotificationManager : PopupBase
{
	/// <summary>
	/// Picks which of the three damage-number effects per side ShowDamageNumber uses.
	/// </summary>
	public enum eAttackType
	{
		Light,
		Heavy,
		Special
	}

	/// <summary>
	/// Camera that draws this GUI; positions seen by the main camera are mapped into its world so
	/// effects line up with the fighters on screen.
	/// </summary>
	public Camera guiCamera;

	// Reference to game notifications
	
	private GameNotificationEffect m_fadeOutNE;
	private GameNotificationEffect m_fadeInNE;
	private Animation m_round1Anim;
	private Animation m_round2Anim;
	private Animation m_round3Anim;
	private Animation m_readyAnim;
	private Animation m_fightAnim;
	private Animation m_timeUpAnim;
	private Animation m_knockoutAnim;
	private Animation m_youWinAnim;
	private Animation m_youLoseAnim;
	private Animation m_playerQuickCombo;
	private Animation m_opponentQuickCombo;
	private Animation m_playerHeavyCombo;
	private Animation m_opponentHeavyCombo;
	private Animation m_defaultFight;
	private Animation m_timeLimitFight;
	private Animation m_survivalFight;
	private Animation m_roundFight;
	private GameNotificationEffect m_playerAbility;
	private GameNotificationEffect m_opponentAbility;

	/// <summary>
	/// Each callback is set by its Show method and cleared right after it runs, so it fires at most
	/// once. A second Show before the clip ends replaces the stored callback, and the first
	/// coroutine to finish runs the newer one.
	/// </summary>
	private Action m_fightStartCallback;
	private Action m_nextRoundCallback;
	private Action m_knockoutCallback;
	private Action m_timeUpCallback;
	private Action m_winCallback;
	private Action m_loseCallback;

	private DamageNumberEffect m_playerDNE_LD;	// LD: Light attack
	private DamageNumberEffect m_playerDNE_HD;	// HD: Heavy attack
	private DamageNumberEffect m_playerDNE_SD;	// SD: Special ability attack
	private DamageNumberEffect m_opponentDNE_LD;
	private DamageNumberEffect m_opponentDNE_HD;
	private DamageNumberEffect m_opponentDNE_SD;

	private CriticalHitEffect m_playerCriticalHit;
	private CriticalHitEffect m_opponentCriticalHit;

	private GameNotificationEffect m_playerPvPName;
	private GameNotificationEffect m_opponentPvPName;

	protected override void Awake() 
	{
		base.Awake();
	}

	protected override void Start() 
	{
		base.Start();

		// Transform.Find returns null for a missing path, so a renamed or missing child makes the
		// GetComponent call throw here and leaves the fields after it unassigned.
		m_fadeOutNE = transform.Find("fadeout").GetComponent<GameNotificationEffect>();
		m_fadeInNE = transform.Find("fadein").GetComponent<GameNotificationEffect>();
		m_round1Anim = transform.Find("round1").GetComponent<Animation>();
		m_round2Anim = transform.Find("round2").GetComponent<Animation>();
		m_round3Anim = transform.Find("round3").GetComponent<Animation>();
		m_readyAnim = transform.Find("ready").GetComponent<Animation>();
		m_fightAnim = transform.Find("fight").GetComponent<Animation>();
		m_timeUpAnim = transform.Find("timeup").GetComponent<Animation>();
		m_knockoutAnim = transform.Find("knockout").GetComponent<Animation>();
		m_youWinAnim = transform.Find("youwin").GetComponent<Animation>();
		m_youLoseAnim = transform.Find("youlose").GetComponent<Animation>();
		m_playerQuickCombo = transform.Find("player/quick_combo").GetComponent<Animation>();
		m_opponentQuickCombo = transform.Find("opponent/quick_combo").GetComponent<Animation>();
		m_playerHeavyCombo = transform.Find("player/heavy_combo").GetComponent<Animation>();
		m_opponentHeavyCombo = transform.Find("opponent/heavy_combo").GetComponent<Animation>();
		m_defaultFight = transform.Find("komode").GetComponent<Animation>();
		m_timeLimitFight = transform.Find("timemode").GetComponent<Animation>();
		m_survivalFight = transform.Find("survivalmode").GetComponent<Animation>();
		m_roundFight = transform.Find("roundmode").GetComponent<Animation>();

		m_playerAbility = transform.Find("player/ability").GetComponent<GameNotificationEffect>();
		m_opponentAbility = transform.Find("opponent/ability").GetComponent<GameNotificationEffect>();

		m_playerDNE_LD = transform.Find("player/damage_LD").GetComponent<DamageNumberEffect>();
		m_opponentDNE_LD = transform.Find("opponent/damage_LD").GetComponent<DamageNumberEffect>();
		m_playerDNE_HD = transform.Find("player/damage_HD").GetComponent<DamageNumberEffect>();
		m_opponentDNE_HD = transform.Find("opponent/damage_HD").GetComponent<DamageNumberEffect>();
		m_playerDNE_SD = transform.Find("player/damage_SD").GetComponent<DamageNumberEffect>();
		m_opponentDNE_SD = transform.Find("opponent/damage_SD").GetComponent<DamageNumberEffect>();

		m_playerCriticalHit = transform.Find("player/critical_hit").GetComponent<CriticalHitEffect>();
		m_opponentCriticalHit = transform.Find("opponent/critical_hit").GetComponent<CriticalHitEffect>();

		Debug.Log(transform.Find("pvp_names/player"));

		m_playerPvPName = transform.Find("pvp_names/player").GetComponent<GameNotificationEffect>();
		m_opponentPvPName = transform.Find("pvp_names/opponent").GetComponent<GameNotificationEffect>();

		Debug.Log( m_playerPvPName );
	}

	protected override void Update() 
	{
		base.Update();
	}

	/// <summary>
	/// Only survival mode plays its own mode banner and waits its clip length first. KO and TIME go
	/// straight to the fight banner, and other fight types start nothing.
	/// </summary>
	private IEnumerator _showFightType()
	{
		switch (Globals.FightType) 
		{
			case eFightType.KO: { StartCoroutine (_showReadyFight()); } break;
			case eFightType.TIME: { StartCoroutine (_showReadyFight()); } break;
			case eFightType.SURVIVE: 
			{
				m_survivalFight.Play();
				float t = m_survivalFight.clip.length;
				yield return new WaitForSeconds(t);

				StartCoroutine(_showReadyFight()); 
			} 
			break;
		}
	}

	private IEnumerator _showReadyFight()
	{
		// The sound is skipped while the shared SFX dictionary is empty, but the banner still
		// plays.
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FIGHT"], Globals.SFXVol, false, "amtag_SFX");


		m_fightAnim.Play();

		float t = m_fightAnim.clip.length;
		yield return new WaitForSeconds(t);

		// Runs only after the banner's full length, then clears the field so no later coroutine
		// can run it again.
		if (m_fightStartCallback != null)
		{
			m_fightStartCallback();
			m_fightStartCallback = null;
		}
	}

	/// <summary>
	/// round is zero-based: 0, 1 and 2 show the round 1, 2 and 3 banners. Any other value skips
	/// straight to the fight banner.
	/// </summary>
	private IEnumerator _showRoundFight(int round)
	{
		switch (round)
		{
			case 0: 
			{
				if(UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND1"], Globals.SFXVol, false, "amtag_SFX");

				m_round1Anim.Play();
				float t = m_round1Anim.clip.length;
				yield return new WaitForSeconds(t);
			} 
			break;

			case 1: 
			{
				if(UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND2"], Globals.SFXVol, false, "amtag_SFX");

				m_round2Anim.Play();
				float t = m_round2Anim.clip.length;
				yield return new WaitForSeconds(t);
			} 
			break;

			case 2: 
			{
				if(UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND3"], Globals.SFXVol, false, "amtag_SFX");

				m_round3Anim.Play();
				float t = m_round3Anim.clip.length;
				yield return new WaitForSeconds(t);
			} 
			break;
		}

		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FIGHT"], Globals.SFXVol, false, "amtag_SFX");

		m_fightAnim.Play();

		float t_fight = m_fightAnim.clip.length;
		yield return new WaitForSeconds(t_fight);

		// Both callbacks are checked because this coroutine serves the first round, where
		// ShowFightStart set the fight-start callback, and later rounds, where ShowNextRound set
		// the next-round one.
		if (m_fightStartCallback != null)
		{
			m_fightStartCallback();
			m_fightStartCallback = null;
		}

		if (m_nextRoundCallback != null)
		{
			m_nextRoundCallback();
			m_nextRoundCallback = null;
		}
	}

	private IEnumerator _showTimeUp()
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NO_TIME_LEFT"], Globals.SFXVol, false, "amtag_SFX");

		m_timeUpAnim.Play();

		float t = m_timeUpAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_timeUpCallback != null)
		{
			m_timeUpCallback();
			m_timeUpCallback = null;
		}
	}

	private IEnumerator _showKnockout()
	{
		// Short pause before the knockout banner. Background music then fades out over the
		// configured exit duration in its own coroutine while the banner plays.
		yield return new WaitForSeconds(0.25f);

		if(AudioManager.acBGMusic != null)
		{
			StartCoroutine( AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromFightScene) );
		}

		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_KNOCK_DOWN"], Globals.SFXVol, false, "amtag_SFX");

		m_knockoutAnim.Play();

		float t = m_knockoutAnim.clip.length;
		
		yield return new WaitForSeconds(t);

		// Runs after the 0.25-second pause plus the clip length; a 2-second clip gives about 2.25
		// seconds from ShowKnockout.
		if (m_knockoutCallback != null)
		{
			m_knockoutCallback();
			m_knockoutCallback = null;
		}
	}

	private IEnumerator _showWin()
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BATTLE_WON"], Globals.SFXVol, false, "amtag_SFX");

		m_youWinAnim.Play();

		float t = m_youWinAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_winCallback != null)
		{
			m_winCallback();
			m_winCallback = null;
		}
	}

	private IEnumerator _showLose()
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BATTLE_LOST"], Globals.SFXVol, false, "amtag_SFX");

		m_youLoseAnim.Play();

		float t = m_youLoseAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_loseCallback != null)
		{
			m_loseCallback();
			m_loseCallback = null;
		}
	}

	public void FadeOut(bool disableOnComplete, Action callback = null)
	{
		m_fadeOutNE.Activate(disableOnComplete, callback);
	}

	public void FadeIn(bool disableOnComplete, Action callback = null)
	{
		m_fadeInNE.Activate(disableOnComplete, callback);
	}

	/// <summary>
	/// The callback is stored before the coroutine starts so the coroutine finds it when the banner
	/// ends. A fight type outside these four cases starts nothing, and the callback never runs.
	/// </summary>
	public void ShowFightStart(Action callback)
	{
		m_fightStartCallback = callback;

		switch (Globals.FightType) 
		{
			case eFightType.KO: { StartCoroutine (_showFightType()); } break;
			case eFightType.TIME: { StartCoroutine (_showFightType()); } break;
			case eFightType.SURVIVE: { StartCoroutine (_showFightType()); } break;
			case eFightType.ROUND: { StartCoroutine(_showRoundFight(0)); } break;
		}
	}

	/// <summary>
	/// Sets only the next-round callback; a fight-start callback still stored from an earlier call
	/// would also run when this banner ends.
	/// </summary>
	public void ShowNextRound(int round, Action callback)
	{
		m_nextRoundCallback = callback;

		StartCoroutine(_showRoundFight(round));
	}

	public void ShowTimeUp(Action callback)
	{
		m_timeUpCallback = callback;

		StartCoroutine(_showTimeUp());
	}

	public void ShowKnockout(Action callback)
	{
		m_knockoutCallback = callback;

		StartCoroutine(_showKnockout());
	}

	public void ShowWin(Action callback)
	{
		m_winCallback = callback;

		StartCoroutine(_showWin());
	}

	public void ShowLose(Action callback)
	{
		m_loseCallback = callback;

		StartCoroutine(_showLose());
	}

	public void ShowQuickCombo(eUnitType unitType)
	{
		if (unitType == eUnitType.Player)
		{
			// The object is activated before Play because an Animation on an inactive GameObject
			// does not play; HideCombos turns all four off again.
			m_playerQuickCombo.gameObject.SetActive(true);
			m_playerQuickCombo.Play();
		}

		if (unitType == eUnitType.Opponent)
		{
			m_opponentQuickCombo.gameObject.SetActive(true);
			m_opponentQuickCombo.Play();
		}
	}

	public void ShowHeavyCombo(eUnitType unitType)
	{
		if (unitType == eUnitType.Player)
		{
			m_playerHeavyCombo.gameObject.SetActive(true);
			m_playerHeavyCombo.Play();
		}

		if (unitType == eUnitType.Opponent)
		{
			m_opponentHeavyCombo.gameObject.SetActive(true);
			m_opponentHeavyCombo.Play();
		}
	}

	public void HideCombos()
	{
		m_playerQuickCombo.gameObject.SetActive(false);
		m_opponentQuickCombo.gameObject.SetActive(false);
		m_playerHeavyCombo.gameObject.SetActive(false);
		m_opponentHeavyCombo.gameObject.SetActive(false);
	}

	/// <summary>
	/// The text id is the enum value's name in lower case with "_name" appended, and the looked-up
	/// text is shown in upper case. HideAbilityName turns the object off again.
	/// </summary>
	public void ShowAbilityName(eUnitType unitType, eRobotAbility ability)
	{
		if (unitType == eUnitType.Player)
		{
			m_playerAbility.STText.Text = GetTextById(ability.ToString().ToLower() + "_name").ToUpper();
			m_playerAbility.Activate(false, null);
		}

		if (unitType == eUnitType.Opponent)
		{
			m_opponentAbility.STText.Text = GetTextById(ability.ToString().ToLower() + "_name").ToUpper();
			m_opponentAbility.Activate(false, null);
		}
	}

	public void HideAbilityName(eUnitType unitType)
	{
		if (unitType == eUnitType.Player)
		{
			m_playerAbility.gameObject.SetActive(false);
		}

		if (unitType == eUnitType.Opponent)
		{
			m_opponentAbility.gameObject.SetActive(false);
		}
	}

	public void ShowCriticalHitEffect(eUnitType unitType, Vector3 pos)
	{
		// The hit point becomes viewport coordinates from 0 to 1 and then a point in the GUI
		// camera's world, with the z set to this object's depth so the effect draws in the GUI
		// plane. The offsets added below are applied in GUI world units.
		pos = Camera.main.WorldToViewportPoint(pos);
		pos = guiCamera.ViewportToWorldPoint(pos);
		pos.z = transform.position.z;

		// Unit types other than Player and Opponent show nothing. Both effects are raised 4.5 GUI
		// units, and the player's is also shifted 5 units left.
		if (unitType == eUnitType.Player)
		{
			pos += new Vector3(-5f, 4.5f, 0f);
			m_playerCriticalHit.ShowEffect(pos);
		}

		if (unitType == eUnitType.Opponent)
		{
			pos += new Vector3(0f, 4.5f, 0f);
			m_opponentCriticalHit.ShowEffect(pos);
		}
	}

	public void ShowDamageNumber(eUnitType unitType, Vector3 pos, float damage, eAttackType type)
	{
		// Damage below 1 shows no number: 0.6 returns here before any camera work, while 1.0 is
		// shown.
		if (damage < 1.0f)
		{
			return;
		}

		// Same mapping as ShowCriticalHitEffect: main-camera world point to viewport, then to the
		// GUI camera's world at this object's depth.
		pos = Camera.main.WorldToViewportPoint(pos);
		pos = guiCamera.ViewportToWorldPoint(pos);
		pos.z = transform.position.z;

		if (unitType == eUnitType.Player)
		{
			// Player numbers sit 2 units left and 2 up, opponent numbers 2 right and 2 up, so the
			// two sides spread apart. The attack type then picks the effect.
			pos += new Vector3(-2f, 2f, 0f);

			switch (type)
			{
				case eAttackType.Light: m_playerDNE_LD.ShowNumber(pos, damage); break;
				case eAttackType.Heavy: m_playerDNE_HD.ShowNumber(pos, damage); break;
				case eAttackType.Special: m_playerDNE_SD.ShowNumber(pos, damage); break;
			}
		}

		if (unitType == eUnitType.Opponent)
		{
			pos += new Vector3(2f, 2f, 0f);

			switch (type)
			{
				case eAttackType.Light: m_opponentDNE_LD.ShowNumber(pos, damage); break;
				case eAttackType.Heavy: m_opponentDNE_HD.ShowNumber(pos, damage); break;
				case eAttackType.Special: m_opponentDNE_SD.ShowNumber(pos, damage); break;
			}
		}
	}

	/// <summary>
	/// Only the player's name effect receives the callback, so its timing follows that effect
	/// alone; the opponent's name runs alongside with none.
	/// </summary>
	public void ShowPvPPlayersName(string playerName, string opponentName, Action callback)
	{
		m_playerPvPName.STText.Text = playerName;
		m_playerPvPName.Activate(false, callback);

		m_opponentPvPName.STText.Text = opponentName;
		m_opponentPvPName.Activate(false, null);
	}
}
