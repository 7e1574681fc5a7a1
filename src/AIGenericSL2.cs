using UnityEngine;
using System;

/// <summary>
/// The opponent's fighting AI, on every opponent robot. It drives its StateManager the way the
/// player's InputManager drives the player's: light and heavy attacks with queued combos, holding
/// block against an incoming attack, the common and unique abilities once ready, and the revenge
/// special move once the bar is full. How fast and how well it plays follows SmartLevel
/// (0 = plain attacker that never blocks, 1..4 = easy to extreme), which adapts during the fight:
/// damage taken by the AI counts up, damage dealt counts down, and reaching SMART_LEVEL_UP_POINT or
/// SMART_LEVEL_DOWN_POINT (negative; percent of health) moves the level one step.
///
/// AIFileName names "data/ai/&lt;name&gt;" in Resources: lines "smart_level,&lt;n&gt;" and
/// "level_&lt;n&gt;,&lt;think seconds&gt;,&lt;heavy share&gt;,&lt;block chance&gt;,&lt;combo chance&gt;"
/// ('#' lines are comments). Without the file the starting level follows the difficulty in the
/// name (tutorial, easy, medium, hard, extreme).
/// </summary>
public class AIGenericSL2 : MonoBehaviour
{
	public const int MAX_SMART_LEVEL = 4;

	public string AIFileName = "balanced_easy";
	public int SMART_LEVEL_UP_POINT = 20;
	public int SMART_LEVEL_DOWN_POINT = -20;
	public int SmartLevel = 1;

	// Per smart level: seconds between decisions, share of heavy attacks, chance to block an
	// incoming attack, chance to continue a combo.
	private float[] m_thinkInterval = { 2.0f, 1.6f, 1.2f, 0.9f, 0.7f };
	private float[] m_heavyShare = { 0.2f, 0.3f, 0.35f, 0.4f, 0.45f };
	private float[] m_blockChance = { 0f, 0.2f, 0.35f, 0.5f, 0.65f };
	private float[] m_comboChance = { 0f, 0.3f, 0.5f, 0.65f, 0.8f };

	private StateManager m_sm;
	private int m_startSmartLevel = 1;
	private bool m_bIsFileRead;

	private float m_nextDecisionTime;
	private float m_smartPoints;
	private float m_lastMyHealth = -1f;
	private float m_lastOpponentHealth = -1f;

	private bool m_bHoldBlock;
	private float m_blockReleaseTime;
	private string m_lastSeenOpponentState = string.Empty;
	private string m_lastComboState = string.Empty;

	void Awake()
	{
		m_sm = GetComponent<StateManager>();
	}

	void Start()
	{
		ReadAIFile();
		ResetParameters();
	}

	/// <summary>
	/// Back to the starting level and a fresh decision timer, between rounds.
	/// </summary>
	public void ResetParameters()
	{
		ReadAIFile();

		SmartLevel = m_startSmartLevel;
		m_smartPoints = 0f;
		m_lastMyHealth = -1f;
		m_lastOpponentHealth = -1f;
		m_bHoldBlock = false;
		m_lastSeenOpponentState = string.Empty;
		m_lastComboState = string.Empty;
		m_nextDecisionTime = Time.time + ThinkInterval;
	}

	void Update()
	{
		if (m_sm == null || m_sm.OpponentSM == null)
			return;

		StateManager opponent = m_sm.OpponentSM;

		if (!m_sm.IsReadyToFight || m_sm.HealthMgr.Health <= 0f || opponent.HealthMgr.Health <= 0f)
		{
			m_bHoldBlock = false;
			return;
		}

		AdaptSmartLevel(opponent);
		DecideBlock(opponent);

		if (m_sm.IsReadyToAct)
		{
			if (m_bHoldBlock)
			{
				m_sm.SetState("block", 0.1f);
				return;
			}

			if (m_sm.IsInBlock)
			{
				m_sm.SetState("stance", 0.1f);
				return;
			}

			if (Time.time >= m_nextDecisionTime)
			{
				m_nextDecisionTime = Time.time + ThinkInterval * UnityEngine.Random.Range(0.75f, 1.25f);
				Act(opponent);
			}
		}
		else
		{
			ContinueCombo();
		}
	}

	private int Level
	{
		get { return Mathf.Clamp(SmartLevel, 0, MAX_SMART_LEVEL); }
	}

	private float ThinkInterval
	{
		get { return m_thinkInterval[Level]; }
	}

	/// <summary>
	/// One decision: the special move or an ability when ready, otherwise an attack when in range.
	/// </summary>
	private void Act(StateManager opponent)
	{
		if (opponent.IsInSpecialMove || m_sm.IsInSpecialMove)
			return;

		if (Level > 0)
		{
			if (m_sm.RevengeMgr.IsBarFull && m_sm.IsReadyToActivateRevenge)
			{
				m_sm.ExecuteSpecialMove1();
				return;
			}

			if (TryActivateAbility(m_sm.MyInfo.UniqueAbility, m_sm.MyInfo.CommonAbility) ||
				TryActivateAbility(m_sm.MyInfo.CommonAbility, m_sm.MyInfo.UniqueAbility))
			{
				return;
			}
		}

		if (!m_sm.IsInRange)
			return;

		if (UnityEngine.Random.value < m_heavyShare[Level])
			m_sm.SetState("heavyattack", 0.1f);
		else
			m_sm.SetState("lightattack", 0.1f);
	}

	/// <summary>
	/// Same steps as the player's ability buttons: the ability starts Activating, a ready other
	/// ability goes back to Inactive, the points are spent and the robot plays "activateability".
	/// </summary>
	private bool TryActivateAbility(RobotAbility ability, RobotAbility other)
	{
		if (ability == null || ability.Status != eAbilityStatus.ReadyToActive)
			return false;

		if (!m_sm.IsReadyToActivateAbility)
			return false;

		ability.Status = eAbilityStatus.Activating;
		if (other != null && other.Status == eAbilityStatus.ReadyToActive)
		{
			other.Status = eAbilityStatus.Inactive;
		}
		m_sm.AbilityMgr.ReduceAbilityPoints(100f);
		m_sm.SetState("activateability", 0.1f);

		return true;
	}

	/// <summary>
	/// Each new attack of the opponent is judged once: block it or take it. A block is held until
	/// a moment after the attack ends.
	/// </summary>
	private void DecideBlock(StateManager opponent)
	{
		string opponentState = opponent.StateName;

		if (opponent.IsInAction && !opponent.IsInSpecialMove)
		{
			if (opponentState != m_lastSeenOpponentState)
			{
				m_lastSeenOpponentState = opponentState;
				m_bHoldBlock = m_sm.IsInRange && UnityEngine.Random.value < m_blockChance[Level];
			}

			if (m_bHoldBlock)
				m_blockReleaseTime = Time.time + 0.3f;
		}
		else
		{
			m_lastSeenOpponentState = string.Empty;
			if (m_bHoldBlock && Time.time >= m_blockReleaseTime)
				m_bHoldBlock = false;
		}
	}

	/// <summary>
	/// During an attack, queue the next hit of the combo as a second button press would.
	/// </summary>
	private void ContinueCombo()
	{
		string state = m_sm.StateName;
		if (state == m_lastComboState)
			return;

		m_lastComboState = state;

		if (!m_sm.IsInRange || UnityEngine.Random.value >= m_comboChance[Level])
			return;

		if (m_sm.IsInLightAttack)
			m_sm.QueuedStateName = "lightattack";
		else if (m_sm.IsInHeavyAttack)
			m_sm.QueuedStateName = "heavyattack";
	}

	private void AdaptSmartLevel(StateManager opponent)
	{
		float myHealth = m_sm.HealthMgr.Health;
		float opponentHealth = opponent.HealthMgr.Health;

		if (m_lastMyHealth >= 0f && m_sm.HealthMgr.MaxHealth > 0f && myHealth < m_lastMyHealth)
			m_smartPoints += (m_lastMyHealth - myHealth) / m_sm.HealthMgr.MaxHealth * 100f;

		if (m_lastOpponentHealth >= 0f && opponent.HealthMgr.MaxHealth > 0f && opponentHealth < m_lastOpponentHealth)
			m_smartPoints -= (m_lastOpponentHealth - opponentHealth) / opponent.HealthMgr.MaxHealth * 100f;

		m_lastMyHealth = myHealth;
		m_lastOpponentHealth = opponentHealth;

		if (SMART_LEVEL_UP_POINT > 0 && m_smartPoints >= SMART_LEVEL_UP_POINT)
		{
			SmartLevel = Mathf.Min(MAX_SMART_LEVEL, SmartLevel + 1);
			m_smartPoints = 0f;
		}
		else if (SMART_LEVEL_DOWN_POINT < 0 && m_smartPoints <= SMART_LEVEL_DOWN_POINT)
		{
			SmartLevel = Mathf.Max(0, SmartLevel - 1);
			m_smartPoints = 0f;
		}
	}

	private void ReadAIFile()
	{
		if (m_bIsFileRead)
			return;

		m_bIsFileRead = true;
		m_startSmartLevel = LevelFromName(AIFileName);

		if (string.IsNullOrEmpty(AIFileName))
			return;

		TextAsset file = Resources.Load("data/ai/" + AIFileName, typeof(TextAsset)) as TextAsset;
		if (file == null || string.IsNullOrEmpty(file.text))
			return;

		string[] lines = file.text.Split(new char[] { '\n' });
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;

			string[] fields = line.Split(new char[] { ',' });
			try
			{
				if (fields[0] == "smart_level")
				{
					m_startSmartLevel = Mathf.Clamp(Convert.ToInt32(fields[1].Trim()), 0, MAX_SMART_LEVEL);
				}
				else if (fields[0].StartsWith("level_") && fields.Length >= 5)
				{
					int level = Mathf.Clamp(Convert.ToInt32(fields[0].Substring(6)), 0, MAX_SMART_LEVEL);
					m_thinkInterval[level] = Mathf.Max(0.1f, ParseFloat(fields[1]));
					m_heavyShare[level] = ParseFloat(fields[2]);
					m_blockChance[level] = ParseFloat(fields[3]);
					m_comboChance[level] = ParseFloat(fields[4]);
				}
			}
			catch (FormatException)
			{
				Debug.Log("AIGenericSL2: bad line in data/ai/" + AIFileName + ": " + line);
			}
		}
	}

	private static float ParseFloat(string text)
	{
		return Convert.ToSingle(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
	}

	private static int LevelFromName(string fileName)
	{
		string name = string.IsNullOrEmpty(fileName) ? string.Empty : fileName.ToLower();

		if (name.Contains("tutorial"))
			return 0;
		if (name.Contains("extreme"))
			return 4;
		if (name.Contains("hard"))
			return 3;
		if (name.Contains("medium"))
			return 2;
		return 1;
	}
}
