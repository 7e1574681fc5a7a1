/// <summary>
/// Holds one fixed record of fight stats under a name, generation and category: six player values,
/// six matching opponent values and an integer probability. Every value arrives through the
/// constructor and leaves only through read-only getters, so an instance never changes after it is
/// built. The player and opponent sets use the same six stat kinds, and ToString prints only part
/// of the record.
/// </summary>
public class ExhibitionRobotData
{
	private string						m_name;
	private eGenerationType				m_generation;
	private eGenCategoryType			m_category;
	
	/// <summary>
	/// Player-side values, in the order health, light attack, heavy attack, critical hit, speed and
	/// revenge damage; the opponent block below mirrors this order one for one.
	/// </summary>
	private float						m_player_health;
	private float						m_player_light_attack;
	private float						m_player_heavy_attack;
	private float						m_player_critical_hit;
	private float						m_player_speed;
	private float						m_player_revenge_damage;

	private float						m_opponent_health;
	private float						m_opponent_light_attack;
	private float						m_opponent_heavy_attack;
	private float						m_opponent_critical_hit;
	private float						m_opponent_speed;
	private float						m_opponent_revenge_damage;

	/// <summary>
	/// Stored as given; no range or sign is checked here.
	/// </summary>
	private int							m_probability;
	
	/// <summary>
	/// Arguments are positional: the six player floats come first, then the six opponent floats,
	/// each in the order health, light, heavy, critical, speed, revenge. Swapping two floats still
	/// compiles but crosses the stats. No value is validated or clamped, and the name string is
	/// kept by reference.
	/// </summary>
	public ExhibitionRobotData(string n, eGenerationType gen, eGenCategoryType cat, float playerHealth,
	                           float playerLight, float playerHeavy, float playerCritical, float playerSpeed, float playerRevengeDamage,
							   float opponentHealth, float opponentLight, float opponentHeavy, float opponentCritical, float opponentSpeed,
	                           float opponentRevengeDamage, int probability)
	{
		m_name						= n;
		m_generation				= gen;
		m_category					= cat;

		m_player_health				= playerHealth;
		m_player_light_attack		= playerLight;
		m_player_heavy_attack		= playerHeavy;
		m_player_critical_hit		= playerCritical;
		m_player_speed				= playerSpeed;
		m_player_revenge_damage		= playerRevengeDamage;

		m_opponent_health			= opponentHealth;
		m_opponent_light_attack		= opponentLight;
		m_opponent_heavy_attack		= opponentHeavy;
		m_opponent_critical_hit		= opponentCritical;
		m_opponent_speed			= opponentSpeed;
		m_opponent_revenge_damage	= opponentRevengeDamage;

		m_probability				= probability;
	}

	#region PLAYER STATS
	
	public float PlayerHealth
	{
		get
		{
			return m_player_health;
		}
	}
	
	public float PlayerLight
	{
		get
		{
			return m_player_light_attack;
		}
	}
	
	public float PlayerHeavy
	{
		get
		{
			return m_player_heavy_attack;
		}
	}

	public float PlayerCriticalHit
	{
		get
		{
			return m_player_critical_hit;
		}
	}

	public float PlayerSpeed
	{
		get
		{
			return m_player_speed;
		}
	}

	public float PlayerRevengeDamage
	{
		get
		{
			return m_player_revenge_damage;
		}
	}

	#endregion

	#region OPPONENT STATS
	public float OpponentHealth
	{
		get
		{
			return m_opponent_health;
		}
	}
	
	public float OpponentLight
	{
		get
		{
			return m_opponent_light_attack;
		}
	}
	
	public float OpponentHeavy
	{
		get
		{
			return m_opponent_heavy_attack;
		}
	}
	
	public float OpponentCriticalHit
	{
		get
		{
			return m_opponent_critical_hit;
		}
	}

	public float OpponentSpeed
	{
		get
		{
			return m_opponent_speed;
		}
	}

	public float OpponentRevengeDamage
	{
		get
		{
			return m_opponent_revenge_damage;
		}
	}

	#endregion

	public int Probability
	{
		get
		{
			return m_probability;
		}
	}
	
	public string Name 
	{ 
		get
		{
			return m_name;
		}
	}

	public eGenerationType Generation 
	{
		get
		{
			return m_generation;
		}
	}

	public eGenCategoryType Category 
	{
		get
		{
			return m_category;
		}
	}

	public override string ToString()
	{
		// Critical hit, speed and revenge damage are left out for both sides, so two records that
		// differ only in those values print the same text.
		return string.Format("[ExhibitionRobot [: name: {0}, generation: {1}, category: {2}, player_health: {3}, player_light: {4}, player_heavy: {5}, opponent_health: {6}, opponent_light: {7}, opponent_heavy: {8}, probability: {9}]",
		                     m_name, m_generation, m_category, m_player_health, m_player_light_attack, m_player_heavy_attack, m_opponent_health, m_opponent_light_attack, m_opponent_heavy_attack, m_probability);
	}
}
