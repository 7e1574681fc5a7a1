/*----------------------------------------------------*/
/**
 * Achievement manager class.
 * Manages Achievements
 * 
 * Date: 12 May 2015
 */
/*----------------------------------------------------*/
using UnityEngine;
using System.Collections.Generic;

/**
 * Achievement manager class
 * Used to manage Achievements
 */
public class AchievementManager 
{
    // Prefix of the saved state key of each achievement
    private const string key_achievementStatus = "AchievementStatus_";

    // Singleton instance of Achievement manager class
    private static AchievementManager m_instance;

    // Total Achievements rewards to collect
    private int m_iRemainingAchievementRewardToCollect;

    // Fights winned count
    private int m_iWinFightCount;

    // Gold missions count
    private int m_iGoldMissionsCount;

    // Storage missions count
    private int m_iStorageMissionsCount;

    // Robot purchase count
    private int m_iBuyRobotCount;

    // Total amount of gold earned
    private int m_iEarnGoldCount;

    // Fights played on map
    private int m_iReachFightOnMapCount;

    // List containing achievement data
    private List<AchievementData> m_achievementDataList = new List<AchievementData>();

    // Total achievement complete
    private int m_iTotalCompleteAchievements;

    // Private constructor to avoid any instantiation of this class
    private AchievementManager()
    {
        // The list is built before the counters are read, so each achievement's saved star state
        // is already in place when any counter setter runs CheckAchieveCondition.
        ReadTextFile();
        ReadFromPlayerPrefs();
	}

    // Reads data from text file and populates the values onto List
    private void ReadTextFile()
    {
        TextAsset bindata = (TextAsset)Resources.Load("data/achievements");
        // Each line is "name, 1-star, 2-star, 3-star goal, 1-star, 2-star, 3-star crystal reward".
        // Lines are split on '\n' only, so a trailing '\r' stays on the last field; Trim removes
        // it before int.Parse.
        string[] data = bindata.text.Split(new char[] { '\n' });


        // List order is the index CheckAchieveCondition uses: the counter setters pass 0 to 5, so
        // the file's first six entries must be fights won, gold missions, storage missions, robots
        // bought, gold earned and map fights, in that order.
        foreach (string line in data)
        {
            // Ignore comment lines
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                // Any line holding '#' anywhere is skipped, so an achievement name cannot contain
                // '#'. A line with fewer than seven fields throws on index, and a non-number
                // throws in int.Parse.
                continue;
            }
            string[] trimLine = line.Split(new char[] { ',' });

            string name = trimLine[0].Trim();

            int iOneStarCondition   = int.Parse(trimLine[1].Trim());
            int iTwoStarCondition   = int.Parse(trimLine[2].Trim());
            int iThreeStarCondition = int.Parse(trimLine[3].Trim());

            int iRewardCrystalsForOneStar   = int.Parse(trimLine[4].Trim());
            int iRewardCrystalsForTwoStar   = int.Parse(trimLine[5].Trim());
            int iRewardCrystalsForThreeStar = int.Parse(trimLine[6].Trim());

            // The star state is stored per achievement name, so renaming an entry in the data file
            // resets its stars to zero.
            int iAchievementState = CustomPlayerPref.GetInt(key_achievementStatus + name, 0);
            eAchievementState state = (eAchievementState)iAchievementState;

            AchievementData achievementData = new AchievementData(name, 
                                                                  iOneStarCondition, 
                                                                  iTwoStarCondition, 
                                                                  iThreeStarCondition,
                                                                  iRewardCrystalsForOneStar, 
                                                                  iRewardCrystalsForTwoStar,
                                                                  iRewardCrystalsForThreeStar,
                                                                  state);

            m_achievementDataList.Add(achievementData);
        }

    }

    // Updates values by reading from Player prefs
    private void ReadFromPlayerPrefs()
    {
        // The field values passed as defaults are still zero at this point, so every counter falls
        // back to 0 when no stored value exists.
        m_iRemainingAchievementRewardToCollect = CustomPlayerPref.GetInt("TotalAchievementRewardToCollect", m_iRemainingAchievementRewardToCollect);
        m_iWinFightCount = CustomPlayerPref.GetInt("WinFightCount", m_iWinFightCount);
        m_iGoldMissionsCount = CustomPlayerPref.GetInt("GoldMissionsCount", m_iGoldMissionsCount);
        m_iStorageMissionsCount = CustomPlayerPref.GetInt("StorageMissionsCount", m_iStorageMissionsCount);
        m_iBuyRobotCount = CustomPlayerPref.GetInt("BuyRobotCount", m_iBuyRobotCount);
        m_iEarnGoldCount = CustomPlayerPref.GetInt("EarnGoldCount", m_iEarnGoldCount);
        m_iReachFightOnMapCount = CustomPlayerPref.GetInt("ReachFightOnMapCount", m_iReachFightOnMapCount);
        m_iTotalCompleteAchievements = CustomPlayerPref.GetInt("TotalCompleteAchievements", 0);
    }

    // Returns singleton instance of Achievement manager
    public static AchievementManager Instance
    {
        get 
        {
            // Lazy creation with no locking; the first access reads the data file and stored
            // values, so it must happen on the main thread.
            if (m_instance == null)
            {
                m_instance = new AchievementManager();
            }

            return m_instance;
        }
    }

    // Increments fight won count by 1 and checks if any achievement is set
    public int WinFightCount
    {
        get { return m_iWinFightCount; }
        set
        {
            // The setter stores the value as given; callers add to the current value themselves.
            // The value is saved before the check so a star unlocked by it matches the stored
            // counter.
            m_iWinFightCount = value;

            CustomPlayerPref.SetInt("WinFightCount", m_iWinFightCount);

            CheckAchieveCondition(0, m_iWinFightCount);
        }
    }

     /// <summary>
     /// Increments missions count by 1 and checks if any achievement is set
     /// </summary>
    public int GoldMissionCount
    {
        get { return m_iGoldMissionsCount; }

        set
        {
            m_iGoldMissionsCount = value;
            CustomPlayerPref.SetInt("GoldMissionsCount", m_iGoldMissionsCount);
            CheckAchieveCondition(1, m_iGoldMissionsCount);
        }
    }

    // Increments missions count by 1 and checks if any achievement is set
    public int StorageMissionCount
    {
        get { return m_iStorageMissionsCount; }

        set
        {
            m_iStorageMissionsCount = value;
            CustomPlayerPref.SetInt("StorageMissionsCount", m_iStorageMissionsCount);
            CheckAchieveCondition(2, m_iStorageMissionsCount);
        }
    }

    // Increments buy robot count by 1 and checks if any achievement is set
    public int BuyRobotCount
    {
        get { return m_iBuyRobotCount; }

        set
        {
            m_iBuyRobotCount = value;
            CustomPlayerPref.SetInt("BuyRobotCount", m_iBuyRobotCount);
            CheckAchieveCondition(3, m_iBuyRobotCount);
        }
    }

    // Increments earn gold count by N amount and checks any achievement is set
    public int EarnGoldCount
    {
        get { return m_iEarnGoldCount; }

        set
        {
            m_iEarnGoldCount = value;
            CustomPlayerPref.SetInt("EarnGoldCount", m_iEarnGoldCount);
            CheckAchieveCondition(4, m_iEarnGoldCount);
        }
    }

    // Sets the count of fights reached on map and checks any achievement is set
    public int ReachFightOnMap
    {
        get { return m_iReachFightOnMapCount; }

        set
        {
            m_iReachFightOnMapCount = value;
            CustomPlayerPref.SetInt("ReachFightOnMapCount", m_iReachFightOnMapCount);
            CheckAchieveCondition(5, m_iReachFightOnMapCount);
        }
    }

    // Checks Achievement conditions and unlock when met
    public void CheckAchieveCondition(int indexOnList, int CardCurrentValue)
    {
        // Only one star can be gained per call: a value that meets both the one- and two-star
        // goals from ZERO_STAR reaches ONE_STAR here and needs another setter call to reach
        // TWO_STAR.
        switch (m_achievementDataList[indexOnList].AchievementState)
        {
            case eAchievementState.ZERO_STAR:

                if (CardCurrentValue >= AchievementManager.Instance.AchievementDataList[indexOnList].OneStarCondition)
                {
                    // The new star state is not written to the "AchievementStatus_" key here, so
                    // whoever advances it must save it for it to survive a restart.
                    m_achievementDataList[indexOnList].AchievementState = eAchievementState.ONE_STAR;
                    // Each star adds one pending reward and one completed unit, so one achievement
                    // counts up to 3 toward TotalAchievements.
                    RemainingAchievementRewardToCollect++;
                    TotalCompleteAchievements++;
                    // The notification object may not exist in the current scene; the unlock is
                    // still counted and reported without it.
                    if (ShowAchievementNotification.Instance != null)
                        ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 1);
               
                    // The platform achievement ID is looked up by achievement name and star number
                    // 1 to 3.
                    CustomAuthentication.Instance.ReportAchievement(CustomAuthentication.Instance.ReterieveID(m_achievementDataList[indexOnList].AchivementName,1));
                }

                break;

            case eAchievementState.ONE_STAR:

                if (CardCurrentValue >= AchievementManager.Instance.AchievementDataList[indexOnList].TwoStarCondition)
                {
                    m_achievementDataList[indexOnList].AchievementState = eAchievementState.TWO_STAR;
                    RemainingAchievementRewardToCollect++;
                    TotalCompleteAchievements++;
                    if (ShowAchievementNotification.Instance != null)
                        ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 2);
                    
                    CustomAuthentication.Instance.ReportAchievement(CustomAuthentication.Instance.ReterieveID(m_achievementDataList[indexOnList].AchivementName, 2));
                }

                break;

            case eAchievementState.TWO_STAR:

                if(CardCurrentValue >= AchievementManager.Instance.AchievementDataList[indexOnList].ThreeStarCondition)
                {
                    m_achievementDataList[indexOnList].AchievementState = eAchievementState.THREE_STAR;
                    RemainingAchievementRewardToCollect++;
                    TotalCompleteAchievements++;
                    if (ShowAchievementNotification.Instance != null)
                        ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 3);

                    CustomAuthentication.Instance.ReportAchievement(CustomAuthentication.Instance.ReterieveID(m_achievementDataList[indexOnList].AchivementName, 3));
                }
                break;

            case eAchievementState.THREE_STAR:
                // No additional stars to unlock
                break;

            default:
                // Will Never reach here
                break;
        }
    }

    // Returns number of reward to collect and saves data in Player prefs
    public int RemainingAchievementRewardToCollect
    {
        get { return m_iRemainingAchievementRewardToCollect; }
        set 
        { 
            m_iRemainingAchievementRewardToCollect = value;
            CustomPlayerPref.SetInt("TotalAchievementRewardToCollect", m_iRemainingAchievementRewardToCollect);
        }
    }

    public int TotalCompleteAchievements
    {
        get {
            // Reads are capped at TotalAchievements (3 per entry) because the stored count can
            // exceed it, for example if entries were removed from the data file. Writes are not
            // capped.
            if (m_iTotalCompleteAchievements > TotalAchievements)
                return TotalAchievements;
            else
                return m_iTotalCompleteAchievements; 
        }

        set{

            m_iTotalCompleteAchievements = value;
           
            CustomPlayerPref.SetInt("TotalCompleteAchievements", m_iTotalCompleteAchievements);
            // The server profile value only ever grows here, so a lower local count never lowers
            // it.
            if (m_iTotalCompleteAchievements > ServerCodeWrapper.Instance.MyPvPProfile.TotalAchievementsUnlock)
                ServerCodeWrapper.Instance.MyPvPProfile.TotalAchievementsUnlock = m_iTotalCompleteAchievements;
        }
    }

    // Returns achievement Data list 
    public List<AchievementData> AchievementDataList
    {
        get { return m_achievementDataList; }
    }

    public int TotalAchievements
    {
        // Three stars per achievement; with 10 entries this is 30.
        get { return AchievementDataList.Count*3; }
    }
}
