/*
 * Loads level-gated fight sets from text resources and tracks how far the player has got in each
 * set. Awake parses restriction_condition into a list of level and robot-name pairs.
 * UnlockRobotFights then compares the player's progression level with each pair. For every pair
 * that passes, it loads the next numbered restricted_fight file into a FightsData entry and
 * restores that set's saved fight number. FightsDataList and CurrentFightNumberList grow together,
 * so one index addresses both a set and its progress, and GetCurrentFightNumber and
 * SaveCurrentFightNumber rely on UnlockRobotFights having filled them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Read-only pair of a robot name and a rating, set once through the constructor.
/// </summary>
public struct RobotRatingStruct
{
    private string m_strRobotName;
    private float m_fRating;

    public RobotRatingStruct(string robotName, float rating)
    {
        m_strRobotName = robotName;
        m_fRating = rating;
    }

    public string RobotName
    {
        get
        {
            return m_strRobotName;
        }
    }

    public float RobotRating
    {
        get
        {
            return m_fRating;
        }
    }
}

public class RestrictionModeManager : MonoBehaviour
{
    /// <summary>
    /// Prefix of the saved-preference key; the suffix is the set's number counted from 1, so the
    /// set at list index 0 is stored under suffix 1.
    /// </summary>
    private const string Key_CurrentFightNumber = "RestrictedCurrentFightNumberOnFight_";

    private List<RestrictionCondition> m_ConditionList = null;
    private List<FightsData> m_robotsFightsDataList = null;
    private List<int> m_iCurrentFightNumberList = null;
    /// <summary>
    /// Counts passing conditions during UnlockRobotFights and selects which restricted_fight file
    /// ReadFightDataTextFile loads next.
    /// </summary>
    private int m_iUnlockedFightsCount;

    public List<RestrictionCondition> ConditionList
    {
        get
        {
            return m_ConditionList;
        }
    }

    public List<FightsData> FightsDataList
    {
        get
        {
            return m_robotsFightsDataList;
        }
    }

    public List<int> CurrentFightNumberList
    {
        get
        {
            return m_iCurrentFightNumberList;
        }
    }

	/// <summary>
	/// The lists are created before the conditions are read, so ReadTextFile and later
	/// UnlockRobotFights have something to add to.
	/// </summary>
	private void Awake()
	{
        m_ConditionList = new List<RestrictionCondition>();
        m_robotsFightsDataList = new List<FightsData>();
        m_iCurrentFightNumberList = new List<int>();

        ReadTextFile();
	}

	void Start ()
	{
	}

    private void ReadTextFile()
    {
        // Resources.Load returns null for a missing asset, and reading text from it then throws.
        TextAsset data = (TextAsset)Resources.Load("data/map/restriction_condition");
        string[] lineArray = data.text.Split('\n');

        foreach (string line in lineArray)
        {
            // Any line containing a hash anywhere, not only at its start, is skipped, as are blank
            // lines.
            if (line.Trim().Contains("#") || string.IsNullOrEmpty(line.Trim()))
                continue;

            // Each line is read as level then robot name; extra fields are ignored, and a
            // non-numeric level makes int.Parse throw.
            string[] strArray = line.Split(',');

            int levelNumber = int.Parse(strArray[0].Trim());
            string robotName = strArray[1].Trim();

            RestrictionCondition condition = new RestrictionCondition(levelNumber, robotName);
            m_ConditionList.Add(condition);
        }
    }

    /// <summary>
    /// Needs PlayerProgression.Instance and the conditions read in Awake; the counter is reset so
    /// file numbering starts at 1 on each call.
    /// </summary>
    public void UnlockRobotFights()
    {
        m_iUnlockedFightsCount = 0;

        for (int index = 0; index < m_ConditionList.Count; index++)
        {
            // The player must be strictly past the level. At progression 5 with levels 3, 5 and 8,
            // only the 3 passes, so restricted_fight_1 is the only set loaded.
            if (PlayerProgression.Instance.CurrentProgressionLevel > m_ConditionList[index].LevelNumber)
            {
                m_iUnlockedFightsCount++;
                m_iUnlockedFightsCount = Mathf.Clamp(m_iUnlockedFightsCount, 1, m_ConditionList.Count + 1);
                // Loads one file per passing condition, numbered by how many have passed so far,
                // so the nth passing condition gets restricted_fight_n whatever its position in
                // the list.
                ReadFightDataTextFile();
            }
        }
    }

    private void ReadFightDataTextFile()
    {
        List<MapData> nodeFightsData = new List<MapData>();
        TextAsset data = (TextAsset)Resources.Load("data/map/restricted_fight_" + m_iUnlockedFightsCount);
        string[] lineArray = data.text.Split('\n');

        foreach (string line in lineArray)
        {
            if (line.Trim().Contains("#") || string.IsNullOrEmpty(line.Trim()))
                continue;

            // Each line needs at least 18 comma-separated fields, in the order read below.
            string[] strArray = line.Split(',');

            int num = int.Parse(strArray[0].Trim());
            // The fight type is upper-cased before parsing, so the file may use any letter case of
            // the enum name.
            eFightType fightType = (eFightType)System.Enum.Parse(typeof(eFightType), strArray[1].ToUpper().Trim());
            string pilot = strArray[2].Trim();
            string pilotImage = strArray[3].Trim();
            // Invariant culture makes "0.5" parse the same way under locales that use a comma for
            // decimals.
            float pilotDialogsVolume = float.Parse(strArray[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            string pilotDialogFetchString = strArray[5].Trim();
            float botRobotHealth = float.Parse(strArray[6].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float botRobotLightDamage = float.Parse(strArray[7].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float botRobotHeavyDamage = float.Parse(strArray[8].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float botRobotCriticalHit = float.Parse(strArray[9].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float botRobotSpeed = float.Parse(strArray[10].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float botRobotRevengeDamage = float.Parse(strArray[11].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            int coins = int.Parse(strArray[12].Trim());
            int unlockCount = int.Parse(strArray[13].Trim());
            string gameCurrencyKey1 = strArray[14].Trim();
            string gameCurrencyKey2 = strArray[15].Trim();
            int currencyAmount1 = int.Parse(strArray[16].Trim());
            int currencyAmount2 = int.Parse(strArray[17].Trim());


            MapData data1 = new MapData(num, fightType, pilot, pilotImage, pilotDialogsVolume, pilotDialogFetchString, botRobotHealth, botRobotLightDamage, botRobotHeavyDamage, botRobotCriticalHit, botRobotSpeed, botRobotRevengeDamage, coins, 0, 0, unlockCount, gameCurrencyKey1, gameCurrencyKey2, currencyAmount1, currencyAmount2, string.Empty);
            nodeFightsData.Add(data1);
        }

        // Added at the same position as the fight number below, keeping both lists index-aligned.
        m_robotsFightsDataList.Add(new FightsData(nodeFightsData));

        // Defaults to 0 when nothing has been saved yet for this set.
        int fightNumber = CustomPlayerPref.GetInt(Key_CurrentFightNumber + m_iUnlockedFightsCount, 0);
        m_iCurrentFightNumberList.Add(fightNumber);
    }

    public int GetCurrentFightNumber(int nodeNumber)
    {
        return m_iCurrentFightNumberList[nodeNumber];
    }

    public void SaveCurrentFightNumber(int nodeNumber)
    {
        // Increments in memory, then saves under nodeNumber+1, because index 0 was loaded with
        // suffix 1. An index outside the list throws.
        m_iCurrentFightNumberList[nodeNumber]++;
        CustomPlayerPref.SetInt(Key_CurrentFightNumber + (nodeNumber+1), m_iCurrentFightNumberList[nodeNumber]);
    }
}

/// <summary>
/// One parsed line of restriction_condition: the level the player must pass and a robot name.
/// </summary>
public struct RestrictionCondition
{
    private int m_levelNumber;
    private string m_robotName;

    public RestrictionCondition(int levelNumber, string robotName)
    {
        m_levelNumber = levelNumber;
        m_robotName = robotName;
    }

    public int LevelNumber
    {
        get
        {
            return m_levelNumber;
        }
    }

    public string RobotName
    {
        get
        {
            return m_robotName;
        }
    }
}

/// <summary>
/// Wraps the list it is given without copying it, so later changes to that list show through
/// NodeFightsData and TotalFights.
/// </summary>
public struct FightsData
{
    private List<MapData> m_fightsData;

    public FightsData(List<MapData> mapData)
    {
        m_fightsData = mapData;
    }

    public int TotalFights
    {
        get
        {
            return m_fightsData.Count;
        }
    }

    public List<MapData> NodeFightsData
    {
        get
        {
            return m_fightsData;
        }
    }
}
