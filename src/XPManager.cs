/*
 * Tracks player XP and level in one lazily created instance. The constructor loads two
 * comma-separated text resources: XP per event name, and per level the XP needed, a reward and
 * optional unlock text. It then restores the saved XP and level. AddCurrentXP adds an event's XP
 * and carries the surplus across as many level-ups as it covers, saving progress and accumulating
 * rewards in CombineReward. AddXPFullyUpgradedRobot feeds it a robot's remaining upgrade events.
 * Level lookups index the tables by the current level, so that level must be a row in the level-up
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public class XPManager
{
    private const string Key_BalanceXP = "BalanceXP";
    private const string Key_PlayerLevel = "PlayerLevel";
    private const string Key_NewContentUnlock = "NewContentUnlock";

    private static XPManager m_Instance;
    private int m_iCurrentLevel = 1;
    private int m_iCurrentXP;
    private int m_iTargetXP;

    /// <summary>
    /// Maps an event name to the XP it grants; the level-keyed tables below share the first column
    /// of level_up_config.
    /// </summary>
    private Dictionary<string, int> m_xpList = new Dictionary<string, int>();
    /// <summary>
    /// Maps a level to the XP needed to leave it.
    /// </summary>
    private Dictionary<int, int> m_levelUpXP = new Dictionary<int, int>();
    private Dictionary<int, int> m_Reward = new Dictionary<int, int>();
    private Dictionary<int, string> m_levelUpUnlockContent = new Dictionary<int, string>();
    private string m_newContentUnlcok = string.Empty;

    /// <summary>
    /// Running total of level-up rewards. It only grows in AddCurrentXP, and nothing here lowers it
    /// except the setter.
    /// </summary>
    private int m_combineReward;

    private XPManager()
    {
        LoadData();

        CurrentXP = CustomPlayerPref.GetInt(Key_BalanceXP, 0);
        // The level setter also raises the PvP profile level when the loaded level is higher.
        CurrentLevel = CustomPlayerPref.GetInt(Key_PlayerLevel, 1);
    }

    public static XPManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new XPManager();
            }

            return m_Instance;
        }
    }

    public int CurrentXP
    {
        get
        {
            return m_iCurrentXP;
        }

        set
        {
            m_iCurrentXP = value;
        }
    }

    public int CurrentLevel
    {
        get
        {
            return m_iCurrentLevel;
        }

        set
        {
            m_iCurrentLevel = value;

            // Only raises the profile level, never lowers it.
            if (m_iCurrentLevel > ServerCodeWrapper.Instance.MyPvPProfile.PlayerLevel)
            {
                ServerCodeWrapper.Instance.MyPvPProfile.PlayerLevel = m_iCurrentLevel;
            }
        }
    }

    public int TargetXP
    {
        get
        {
            // Throws KeyNotFoundException when the current level has no row, for example past the
            // last configured level.
            return m_levelUpXP[m_iCurrentLevel];
        }
    }

    public string UnlockContent
    {
        get
        {
            return m_levelUpUnlockContent[m_iCurrentLevel];
        }
    }

    /// <summary>
    /// Read and written straight through CustomPlayerPref with no cached copy.
    /// </summary>
    public string NewContentUnlock
    {
        get
        {
            return CustomPlayerPref.GetString(Key_NewContentUnlock, string.Empty);
        }

        set
        {
            CustomPlayerPref.SetString(Key_NewContentUnlock, value);
        }
    }

    private int Reward
    {
        get
        {
            return m_Reward[m_iCurrentLevel];
        }
    }

    public int CombineReward
    {
        get
        {
            return m_combineReward;
        }

        set
        {
            m_combineReward = value;
        }
    }

    private void LoadData()
    {
        // Lines starting with # and blank lines are skipped, and each remaining row is split on
        // commas. Dictionary.Add throws on a duplicate event name or level.
        TextAsset textFile = Resources.Load("data/xp_system/xp_config") as TextAsset;

        string[] lineVector = textFile.text.Split('\n');

        foreach (string line in lineVector)
        {
            if (line.StartsWith("#"))
                continue;

            if (string.IsNullOrEmpty(line.Trim()))
                continue;

            string[] array = line.Split(',');

            m_xpList.Add(array[0].Trim(), System.Convert.ToInt32(array[1]));
        }


        textFile = Resources.Load("data/xp_system/level_up_config") as TextAsset;

        lineVector = textFile.text.Split('\n');

        foreach (string line in lineVector)
        {
            if (line.StartsWith("#"))
                continue;

            if (string.IsNullOrEmpty(line.Trim()))
                continue;

            string[] array = line.Split(',');

            // A row such as "3,500,100,shop" means level 3 needs 500 XP, pays a reward of 100, and
            // unlocks "shop". A row without a fourth column unlocks an empty string.
            m_levelUpXP.Add(System.Convert.ToInt32(array[0]), System.Convert.ToInt32(array[1]));

            m_Reward.Add(System.Convert.ToInt32(array[0]), System.Convert.ToInt32(array[2]));

            if (array.Length > 3)
            {
                m_levelUpUnlockContent.Add(System.Convert.ToInt32(array[0].Trim()), array[3].Trim());
            }
            else
            {
                m_levelUpUnlockContent.Add(System.Convert.ToInt32(array[0].Trim()), string.Empty);
            }
        }
    }

    /// <summary>
    /// An event name missing from the XP table returns false and changes nothing. Returns true when
    /// at least one level was gained.
    /// </summary>
    public bool AddCurrentXP(string eventName, bool outSideofXPSystem = true)
    {
        bool levelup = false;

        if (!m_xpList.ContainsKey(eventName))
            return levelup;

        int xp = m_xpList[eventName];

        int targetXP = TargetXP;

        int currentXP = CurrentXP + xp;

        if (currentXP >= targetXP)
        {
            // Example: at level 2 with target 100 and 90 XP, a 150-XP event gives 240. That
            // reaches level 3 with 140 left over; if level 3 needs 120, it reaches level 4 with 20
            // left, and the loop stops. Rewards for levels 3 and 4 are added, and the unlock text
            // of the last level reached is the one that remains stored.
            while (currentXP >= targetXP)
            {
                CurrentXP = (currentXP - targetXP);

                CurrentLevel++;

                CustomPlayerPref.SetInt(Key_BalanceXP, CurrentXP);
                CustomPlayerPref.SetInt(Key_PlayerLevel, CurrentLevel);

                NewContentUnlock = m_levelUpUnlockContent[m_iCurrentLevel];

                currentXP = CurrentXP;

                // Reward is read after the increment, so each new level's reward is added.
                m_combineReward = m_combineReward + Reward;

                targetXP = TargetXP;
            }

            levelup = true;
        }
        else
        {
            // Below target the level is unchanged and only the XP is saved.
            CurrentXP = currentXP;
            CustomPlayerPref.SetInt(Key_BalanceXP, CurrentXP);

            levelup = false;
        }
        return levelup;
    }

    /// <summary>
    /// Awards the XP a robot would earn on its way to stage 5 in health, light damage and heavy
    /// damage. For an owned robot it starts after each stat's current stage and builds event names
    /// from StateManagerDataName; health at stage 2 yields the _health_3 through _health_5 events.
    /// For a robot not owned, it adds the purchase event named after the robot plus stages 1 to 5
    /// of each stat. Events missing from the table add nothing. Returns true if any call levelled
    /// up.
    /// </summary>
    public bool AddXPFullyUpgradedRobot(string robot_name)
    {
        bool levelup = false;

        if (string.IsNullOrEmpty(robot_name))
        {
            return levelup;
        }

        string eventName;

        int maxStatLevel = 5;

        int i = 1;

        // stats upgrade

        if (UserData.Instance.OwnedRobots.Contains(robot_name))
        {
            PlayerRobot robot = new PlayerRobot(robot_name, false);

            i = robot.Stats.Health.UpgradeStage + 1 /* (+1 for next stage to upgrade) */;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }

            i = robot.Stats.LightDamage.UpgradeStage + 1;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }

            i = robot.Stats.HeavyDamage.UpgradeStage + 1;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }
        }
        else
        {
            if (AddCurrentXP(robot_name, false))  // for purchase robot name
                levelup = true;

            i = 1;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot_name + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }

            i = 1;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot_name + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }

            i = 1;
            for (; i <= maxStatLevel; ++i)
            {
                eventName = robot_name + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + i;

                if (AddCurrentXP(eventName, false))
                    levelup = true;
            }
        }

        return levelup;
    }

    #region Additional Functions

    /// <summary>
    /// Returns 0 for an event name not in the table.
    /// </summary>
    public int GetXP(string eventName)
    {
        if (!m_xpList.ContainsKey(eventName))
            return 0;

        return m_xpList[eventName];
    }

    /// <summary>
    /// Returns the XP after the event, capped at the current level's target, without changing
    /// state. At 90 of 100, a 30-XP event projects 100. An unknown event returns the current XP.
    /// </summary>
    public int ProjectedXP(string eventName)
    {
        int currentXP = CurrentXP;

        if (m_xpList.ContainsKey(eventName))
        {
            int xp = m_xpList[eventName];

            int targetXP = TargetXP;

            currentXP = CurrentXP + xp;

            if (currentXP >= targetXP)
            {
                currentXP = targetXP;
            }
        }
        return currentXP;
    }

    #endregion
}
