/// <summary>
/// Holds the stats and reward for one quick-fight opponent as a mutable property bag with no logic
/// of its own. RobotDataFightInfo.SetOpponentRobotData(QuickFightData) reads the name, health,
/// light and heavy damage, critical hit, speed and revenge damage from it to build a RobotInfo for
/// the fight card. Every property is a plain get/set over its backing field, so values are
/// unchecked and default to null or zero.
/// </summary>
public class QuickFightData
{
    private string m_robotName;
    private float m_health;
    private float m_lightDamage;
    private float m_heavyDamage;
    private float m_blockDefence;
    private float m_criticalHit;
    private float m_speed;
    private float m_revengeDamage;
    private int m_reward;

    public QuickFightData()
    {
    }

    public string RobotName
    {
        get { return m_robotName; }
        set { m_robotName = value; }
    }

    public float Health
    {
        get { return m_health; }
        set { m_health = value; }
    }

    public float LightDamage
    {
        get { return m_lightDamage; }
        set { m_lightDamage = value; }
    }

    public float HeavyDamage
    {
        get { return m_heavyDamage; }
        set { m_heavyDamage = value; }
    }

    public float BlockDefence
    {
        get { return m_blockDefence; }
        set { m_blockDefence = value; }
    }

    public float CriticalHit
    {
        get { return m_criticalHit; }
        set { m_criticalHit = value; }
    }

    public float Speed
    {
        get { return m_speed; }
        set { m_speed = value; }
    }

    public float RevengeDamage
    {
        get { return m_revengeDamage; }
        set { m_revengeDamage = value; }
    }

    public int Reward
    {
        get { return m_reward; }
        set { m_reward = value; }
    }
}
