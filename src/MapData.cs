using UnityEngine;

/// <summary>
/// Class containing the data for each level
/// </summary>
public class MapData
{
    /// <summary>
    /// All fields are set only in the constructor and exposed through getters, so an instance never
    /// changes after it is built.
    /// </summary>
    int m_iLevelNumber;

    eFightType m_eFightType;

    string m_strBossName;

    string m_strOwnerName;

    float m_fFightTime;

    string m_sOpponentRobotName;

    float m_fHealth;

    float m_fLightDamage;

    float m_fHeavyDamage;

    float m_fCriticalHit;

    float m_fSpeed;

    float m_fRevengeDamage;

    int m_iFightWinReward;

    int m_iFullStarReward;

    int m_iReplayReward;

    int m_iLoseReward;

    string m_strArena;

    string m_strAIFile;

    int m_smartLevelUpPoints;

    int m_smartLevelDownPoints;

    string m_opponent_taunt_id;

    /// <summary>
    /// One row of the league file. Values are stored as given, without range checks. A boss level's
    /// bonus time and gold are kept in BossBonusData instead.
    /// </summary>
    public MapData(int levelNum, eFightType type, string bossName, string ownerName, float fightTime, string opponentName, float health,float lightDamage, float heavyDamage,
        float criticalHit, float speed, float revengeDamage, int fightWinReward, int starReward, int replayReward, int loseReward, string arena, 
        string aifile, int smartLevelUpPoints, int smartLevelDownPoints, string tauntId)
    {
        m_iLevelNumber = levelNum;
        
        m_eFightType = type;

        m_strBossName = bossName;

        m_strOwnerName = ownerName;

        m_fFightTime = fightTime;

        m_sOpponentRobotName = opponentName;

        m_fHealth = health;

        m_fLightDamage = lightDamage;

        m_fHeavyDamage = heavyDamage;

        m_fCriticalHit = criticalHit;

        m_fSpeed = speed;

        m_fRevengeDamage = revengeDamage;

        m_iFightWinReward = fightWinReward;

        m_iFullStarReward = starReward;

        m_iReplayReward = replayReward;

        m_iLoseReward = loseReward;

        m_strArena = arena;

        m_strAIFile = aifile;

        m_smartLevelUpPoints = smartLevelUpPoints;

        m_smartLevelDownPoints = smartLevelDownPoints;
        m_opponent_taunt_id = tauntId;
    }

    //Level number
    public int LevelNumber
    {
        // MapScreenManager.GetFightType reads the entry at index LevelNumber - 1, so level numbers
        // are expected to run 1, 2, 3 in file order.
        get { return m_iLevelNumber; }
    }

    /// <summary>
    /// Type of Fight to be normal or boss.
    /// </summary>
    public eFightType FightType
    {
        get { return m_eFightType; }
    }

    /// <summary>
    /// The name of the boss character
    /// </summary>
    public string BossName
    {
        get { return m_strBossName; }
    }

    /// <summary>
    /// Name of the robot owner
    /// </summary>
    public string RobotOwnerName
    {
        get { return m_strOwnerName; }
    }

    /// <summary>
    /// Fight time for each level
    /// </summary>
    public float FightTime
    {
        get { return m_fFightTime; }
    }

    /// <summary>
    /// Opponent robot name
    /// </summary>
    public string OpponentRobotName
    {
        get { return m_sOpponentRobotName; }
    }

    /// <summary>
    /// Health of the opponent robot upto a range
    /// </summary>
    public float Health
    {
        get { return m_fHealth; }
    }

    /// <summary>
    /// Light damage of the opponent robot upto a range.
    /// </summary>
    public float LightDamage
    {
        get { return m_fLightDamage; }
    }

    /// <summary>
    /// Heavy damage of the opponent robot upto a range.
    /// </summary>
    public float HeavyDamage
    {
        get { return m_fHeavyDamage; }
    }

    /// <summary>
    /// Criticalhit of the opponent robot upto a range.
    /// </summary>
    public float CriticalHit
    {
        get { return m_fCriticalHit; }
    }

    /// <summary>
    /// Speed of the opponent robot upto a range.
    /// </summary>
    public float Speed
    {
        get { return m_fSpeed; }
    }

    /// <summary>
    /// Revenge damage of the opponent robot upto a range.
    /// </summary>
    public float RevengeDamage
    {
        get { return m_fRevengeDamage; }
    }


    /// <summary>
    /// Fight win reward in gold
    /// </summary>
    public int FightWinReward
    {
        get { return m_iFightWinReward; }
    }

    /// <summary>
    /// Full star reward in gold
    /// </summary>
    public int FullStarReward
    {
        get { return m_iFullStarReward; }
    }

    /// <summary>
    /// Replay reward in gold
    /// </summary>
    public int ReplayReward
    {
        get { return m_iReplayReward; }
    }

    /// <summary>
    /// Lose reward in gold
    /// </summary>
    public int LoseReward
    {
        get { return m_iLoseReward; }
    }

    /// <summary>
    /// Arena in which the boss is fighting
    /// </summary>
    public string Arena
    {
        get { return m_strArena; }
    }

    public string AIFile
    {
        get
        {
            // File name from column 19 of the league row, trimmed.
            return m_strAIFile;
        }
    }

    /// <summary>
    /// Columns 20 and 21 of the league row, parsed as int. A non-number in either one fails the
    /// whole file read.
    /// </summary>
    public int SmartLevelUpPoints
    {
        get
        {
            return m_smartLevelUpPoints;
        }
    }

    public int SmartLevelDownPoints
    {
        get
        {
            return m_smartLevelDownPoints;
        }
    }
    /// <summary>
    /// Empty when the row has no column 22.
    /// </summary>
    public string OpponentTauntId
    {
        get
        {
            return m_opponent_taunt_id;
        }
    }
}
