/*
 * Builds lookup tables of robot names by faction and by tier from two text resources, once per
 * run. The private constructor, reached only through Instance, reads data/robot/faction into
 * FactionRobot pairs and splits those into one list per faction. It then reads data/robot/tier
 * into a tier-to-names dictionary plus a flat list of every name. The query methods answer tier
 * membership and tier lookup against that dictionary, and return tier lists either filtered into a
 * copy or as the stored list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotDataReader
{
    private static RobotDataReader m_instance = null;

    private List<FactionRobot> m_robotFactionList;

    private List<string> m_factionAmericaRobotList = null;
    private List<string> m_factionAsiaRobotList = null;
    private List<string> m_factionAfricaRobotList = null;

    /// <summary>
    /// One entry per line of the tier file, keyed by the enum parsed from the line's first field.
    /// </summary>
    private Dictionary<eTierType, List<string>> m_tierBasedRobotList = null;

    /// <summary>
    /// Every name from the tier file in file order; a name listed under two tiers appears twice.
    /// </summary>
    private List<string> m_AllRobotsNames;

    private RobotDataReader()
    {
        ReadRobotData();
    }

    private void MakeRobotListWithFaction()
    {
        m_robotFactionList = new List<FactionRobot>();
                                                                                                        
        TextAsset data = (TextAsset)Resources.Load("data/robot/faction");
        string[] lineArray = data.text.Split('\n');

        for (int i = 0; i < lineArray.Length; ++i)
        {
            // Each line is a faction name followed by robot names. A line with only a faction adds
            // nothing, because the inner loop starts at field 1.
            if (!string.IsNullOrEmpty(lineArray[i]))
            {
                string[] robotString = lineArray[i].Split(',');

                for (int j = 1; j < robotString.Length; j++)
                {
                    // Enum.Parse throws if the first field is not an eFactionType name.
                    eFactionType faction = (eFactionType)System.Enum.Parse(typeof(eFactionType), robotString[0]);

                    FactionRobot robot = new FactionRobot(faction, robotString[j].Trim());
                    m_robotFactionList.Add(robot);
                }
            }
        }
    }

    private void MakeRobotList()
    {
        // Each list is then replaced by the one GetRobotNameList builds, which needs
        // m_robotFactionList to be filled first.
        m_factionAmericaRobotList = new List<string>();
        m_factionAmericaRobotList = GetRobotNameList(eFactionType.AMERICA);

        m_factionAsiaRobotList = new List<string>();
        m_factionAsiaRobotList = GetRobotNameList(eFactionType.ASIA);

        m_factionAfricaRobotList = new List<string>();
        m_factionAfricaRobotList = GetRobotNameList(eFactionType.AFRICA);
    }

    private void LoadTierBasedRobotList()
    {
        TextAsset data = (TextAsset)Resources.Load("data/robot/tier");
        string[] lineArray = data.text.Split('\n');

        m_tierBasedRobotList = new Dictionary<eTierType, List<string>>();
        m_AllRobotsNames = new List<string>();

        for (int i = 0; i < lineArray.Length; ++i)
        {
            if (!string.IsNullOrEmpty(lineArray[i].Trim()))
            {
                string[] tierRobot = lineArray[i].Split(',');
                string tierNum = tierRobot[0].Trim();
                eTierType tier = (eTierType)System.Enum.Parse(typeof(eTierType), tierNum);

                // Dictionary.Add throws if the file names the same tier on two lines.
                m_tierBasedRobotList.Add(tier, new List<string>());

                for (int j = 1; j < tierRobot.Length; j++)
                {
                    m_tierBasedRobotList[tier].Add(tierRobot[j].Trim());
                    m_AllRobotsNames.Add(tierRobot[j].Trim());
                }
            }
        }
    }

    private bool IsRobotInTier(eTierType tierType, string robotName)
    {
        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            List<string> robotListInTier = m_tierBasedRobotList[tierType];

            if (robotListInTier.Contains(robotName))
            {
                return true;
            }
        }

        return false;
    }

    private List<string> GetRobotNameList(eFactionType factionType)
    {
        List<string> robotNameList = new List<string>();

        // Keeps file order; a robot listed twice for one faction appears twice.
        foreach (FactionRobot tempRobotFaction in m_robotFactionList)
        {
            if (tempRobotFaction.faction == factionType)
            {
                robotNameList.Add(tempRobotFaction.robotName);
            }
        }

        return robotNameList;
    }

    /// <summary>
    /// Created on first access, so the resource files are read only at that point.
    /// </summary>
    public static RobotDataReader Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new RobotDataReader();
            }

            return m_instance;
        }
    }

    public List<string> FactionAmericaRobotList
    {
        get
        {
            return m_factionAmericaRobotList;
        }
    }

    public List<string> FactionAsiaRobotList
    {
        get
        {
            return m_factionAsiaRobotList;
        }
    }

    public List<string> FactionAfricaRobotList
    {
        get
        {
            return m_factionAfricaRobotList;
        }
    }

    public List<FactionRobot> AllRobotList
    {
        get
        {
            return m_robotFactionList;
        }
    }


    public Dictionary<eTierType, List<string>> RobotListByTier
    {
        get
        {
            return m_tierBasedRobotList;
        }
    }

    /// <summary>
    /// Works on a copy, so the stored tier list is not changed; an unknown tier yields an empty
    /// list.
    /// </summary>
    public List<string> GetNormalRobotsList(eTierType tierType)
    {
        List<string> currentList = new List<string>();

        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            currentList = new List<string>(m_tierBasedRobotList[tierType]);
        }

        for(int index=0; index<currentList.Count; index++)
        {
            // Removing an entry shifts the next one into this index, so stepping back re-checks
            // it: [a, b_se, c_se, d] ends as [a, d].
            if (currentList[index].Contains("_se"))
            {
                currentList.RemoveAt(index);
                index--;
            }
        }

        return currentList;
    }

    public List<string> GetRobotsList(eTierType tierType)
    {
        List<string> currentList = new List<string>();

        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            // Returns the stored list itself, so a caller that edits it changes the tier data;
            // only the unknown-tier case gets a fresh empty list.
            currentList = m_tierBasedRobotList[tierType];
        }

        return currentList;
    }

    public bool IsRobotInList(string robotName)
    {
        if ((IsRobotInTier(eTierType.TIER_I, robotName) ||
            IsRobotInTier(eTierType.TIER_II, robotName) ||
            IsRobotInTier(eTierType.TIER_III, robotName) ||
            IsRobotInTier(eTierType.TIER_IV, robotName)))
        {
            return true;
        }

        return false;
    }

    public eTierType GetTier(string robotName)
    {
        if (IsRobotInTier(eTierType.TIER_I, robotName))
        {
            return eTierType.TIER_I;
        }
        else if (IsRobotInTier(eTierType.TIER_II, robotName))
        {
            return eTierType.TIER_II;
        }
        else if (IsRobotInTier(eTierType.TIER_III, robotName))
        {
            return eTierType.TIER_III;
        }
        else if (IsRobotInTier(eTierType.TIER_IV, robotName))
        {
            return eTierType.TIER_IV;
        }
        else if (IsRobotInTier(eTierType.TIER_V, robotName))
        {
            return eTierType.TIER_V;
        }

        return eTierType.NONE;
    }

    /// <summary>
    /// The faction list must be built before MakeRobotList, which reads it; the tier load does not
    /// depend on either.
    /// </summary>
    private void ReadRobotData()
    {
        MakeRobotListWithFaction();
        MakeRobotList();
        LoadTierBasedRobotList();
    }

    public List<string> AllRobotsNames
    {
        get
        {
            return m_AllRobotsNames;
        }
    }
}

/// <summary>
/// Mutable pair of a faction and a trimmed robot name, one for each name on a faction line.
/// </summary>
public struct FactionRobot
{
    public eFactionType faction;
    public string robotName;

    public FactionRobot(eFactionType _faction, string _robotName)
    {
        faction = _faction;
        robotName = _robotName;
    }
}
