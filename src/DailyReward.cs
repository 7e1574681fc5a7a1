using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset loaded from Resources/data/DailyReward; entry i holds the gold for login day i+1, and the
/// last day uses a random reward instead.
/// </summary>
public class DailyRewardData : ScriptableObject {
    public List<DailyData> dailyDataList;
}

[System.Serializable]
public class DailyData {
    public eDailyReward rewardType;
    public string reward = string.Empty;
}

public class DailyRewardManager {
    #region Member Variables

    /// <summary>
    /// Day counter cycles 1..7; day 7 is the random reward day.
    /// </summary>
    public const int MaxDailyRewardDays = 7;

    private static DailyRewardManager m_instance;

    private string KEY_REWARD_DAY = "DailyRewardDay";
    private string KEY_REWARD_GIVEN_STATUS = "DailyRewardGivenStatus";
    private string KEY_DAILY_WIN_FIGHTS_COUNT = "DailyWinFightCounts";
    private string KEY_DAILY_TIME = "DailyWinFightTime";
    #endregion

    #region Private Variables

    private List<DailyBonus> dailyBonusList = new List<DailyBonus>();
    private int m_iDailyRewardDay = 1;
    private eRewardGivenStatus m_RewardGivenStatus = eRewardGivenStatus.NO;
    private int m_iDailyWinFightsCount = 0;

    #endregion

    #region Public Variables

    /// <summary>
    /// Data object having the reward array
    /// </summary>
    public DailyRewardData DailyRewardDataObject;

    #endregion

    #region Constructor

    /// <summary>
    /// Private so Instance is the only way to build it; PlayerPrefs values are read once here, so
    /// later external edits to the keys are not seen.
    /// </summary>
    private DailyRewardManager() {
        // created an object of DailyBonusDataObject
        if (DailyRewardDataObject == null)
            DailyRewardDataObject = Resources.Load("data/DailyReward") as DailyRewardData;

        //set Do number of fights won by player in 24 hours
        m_iDailyWinFightsCount = PlayerPrefs.GetInt(KEY_DAILY_WIN_FIGHTS_COUNT, 0);

        // load database on only 5 fights, 10 fights and 25 fights
        dailyBonusList.Add(new DailyBonus(5, 2));
        dailyBonusList.Add(new DailyBonus(10, 5));
        dailyBonusList.Add(new DailyBonus(25, 10));

        //get total fights
        TotalBonusFights = dailyBonusList[dailyBonusList.Count-1].Fights;
        //get daily reward status
        m_RewardGivenStatus = (eRewardGivenStatus)CustomPlayerPref.GetInt(KEY_REWARD_GIVEN_STATUS, (int)eRewardGivenStatus.YES);
    }

    #endregion

    #region Instance

    /// <summary>
    /// Get the singleton DailyRewardManager.
    /// </summary>
    public static DailyRewardManager Instance {
        get {
            if (m_instance == null)
                m_instance = new DailyRewardManager();
            return m_instance;
        }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// This method is called every time the new player login in the game
    /// It set the daily reward time value if its first time login of the player
    /// and also checks if the more than 24 hours has been passed after last daily reward and 
    /// player again get daily reward
    /// </summary>
    public void CheckForDailyLoginReward() {
        //get the reward day
        DailyRewardDay = CustomPlayerPref.GetInt(KEY_REWARD_DAY, m_iDailyRewardDay);
        // get the values form storage file
        string value = CustomPlayerPref.GetString(KEY_DAILY_TIME, DateTime.Now.ToString());
        DateTime prevDailyRewardTime;
        //convert dailyRewardTime string value to DateTime format
        DateTime.TryParse(value, out prevDailyRewardTime);
        // The next day starts at midnight after the last check, not 24 hours later; a check at
        // 23:50 makes 00:00 the boundary.
        DateTime newDailyRewardDate = prevDailyRewardTime.AddDays(1).Date;
        // calculate the time difference
        TimeSpan time = new TimeSpan();
        //set the time difference between current time and daily reward time
        time = newDailyRewardDate - DateTime.Now;

        //show daily reward as no daily reward within 24 hours
        if (time.TotalSeconds <= 0.0f) {
            // Advances at most one day however many days passed, so missing days does not skip
            // calendar entries.
            DailyRewardDay++;
            if (DailyRewardDay > MaxDailyRewardDays)
                DailyRewardDay = 1;
            //set the daily reward free to get again
            RewardGivenStatus = eRewardGivenStatus.NO;
            //set daily winf fights to 0
            DailyWinFightCounts = 0;
        }
        // set the daily reward time in storage file
        CustomPlayerPref.SetString(KEY_DAILY_TIME, DateTime.Now.ToString());
    }

    #endregion

    #region Properties
    /// <summary>
    /// Returns the DailyReward Day of the players from the assets
    /// </summary>
    public int DailyRewardDay {
        get {
            return m_iDailyRewardDay;
        }

        set {
            m_iDailyRewardDay = value;
            CustomPlayerPref.SetInt(KEY_REWARD_DAY, m_iDailyRewardDay);
        }
    }

    /// <summary>
    /// Returns the RewardGiven Status for the day from the assets
    /// </summary>
    public eRewardGivenStatus RewardGivenStatus {
        get {
            
            return m_RewardGivenStatus;
        }
        set {
           m_RewardGivenStatus = value;
           CustomPlayerPref.SetInt(KEY_REWARD_GIVEN_STATUS, (int)value);
        }
    }

    /// <summary>
    /// Return number of fights won in 24 hours
    /// </summary>
    public int DailyWinFightCounts {
        get { return m_iDailyWinFightsCount; }
        set { m_iDailyWinFightsCount = value;
        // Stored in plain PlayerPrefs while the other values go through CustomPlayerPref.
        PlayerPrefs.SetInt(KEY_DAILY_WIN_FIGHTS_COUNT, value);
        }
    }
    /// <summary>
    /// Return num of Total number of fights you can win to get the daily bonus
    /// </summary>
    public int TotalBonusFights {
        get;
        set;
    }
    
    /// <summary>
    /// return the dailyBonusList
    /// </summary>
    public List<DailyBonus> DailyBonusList {
        get { return dailyBonusList; }
    }
    #endregion

    #region Daily Fights Bonus
    /// <summary>
    /// This method is called when user win fight and check if user wins the daily bonus
    /// </summary>
    public bool IsPlayerWinDailyBonus() {
        // Shares the stored time with the login check, so either call moves the day boundary for
        // both.
        string value = CustomPlayerPref.GetString(KEY_DAILY_TIME, DateTime.Now.ToString());
        DateTime prevDayRewardTime;
        // convert value to datetime
        DateTime.TryParse(value, out prevDayRewardTime);
        DateTime dailyRewardTime = prevDayRewardTime.AddDays(1).Date;
        // calculate the time difference
        TimeSpan time = new TimeSpan();
        time = Convert.ToDateTime(dailyRewardTime) - DateTime.Now;
        // check the next day reward will expired
        if (time.TotalSeconds <= 0.0f) {
            CheckForDailyLoginReward();
        }
        // Counted after the possible reset, so the first win of a new day gives 1.
        DailyWinFightCounts++;
        CustomPlayerPref.SetString(KEY_DAILY_TIME, DateTime.Now.ToString());

        for (int i = 0; i < dailyBonusList.Count; i++) {
            // Exact match means each threshold fires once per day and counts above 25 give nothing
            // more.
            if (dailyBonusList[i].Fights == DailyWinFightCounts) {
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("daily_engagement_bonus_v2", dailyBonusList[i].Fights.ToString(), dailyBonusList[i].BonusGems.ToString(), 0);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Return the dailyBonus index to collect the bonus gems 
    /// </summary>
    public int GetDailyBonusIndex() {
        for (int i = 0; i < dailyBonusList.Count; i++) {
            if (dailyBonusList[i].Fights == DailyWinFightCounts) {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region Daily Login
    /// <summary>
    /// Get reward based on type of reward
    /// </summary>

    public void GetRandomReward(out eDailyReward rewardType, out string rewardValue) {
        rewardType = eDailyReward.GEMS;
        rewardValue = string.Empty;

        // Range with ints excludes the maximum, so this yields 1..100: 1–20 robot, 21–50 card,
        // 51–100 gems.
        int randomPercentage = UnityEngine.Random.Range(1, 101);

        // here eDailyReward is type of reward we want to distribute
        // 20% for robot
        // 30% for research card
        // 50% for gems

        // from here we will determine the reward
        int tmpRandomPercentage = 0;
        if (randomPercentage <= 20) {
            rewardType = eDailyReward.ROBOT;
            // get random percentage (weight percentage)
            tmpRandomPercentage = UnityEngine.Random.Range(1, 21);
            eTierType tier = PlayerProgression.Instance.GetPlayerTier;
            // 25% for any new robot of the player's tier
            if (tmpRandomPercentage <= 5) {
                // get the robots from the player's tier range
                List<string> normalTier1Robot = RobotDataReader.Instance.GetNormalRobotsList(tier);
                // The first unowned robot in list order is given, so within a tier the choice is
                // not random.
                for (int i = 0; i < normalTier1Robot.Count; i++) {
                    // check if user doesn't own robot provide that robot
                    if (!UserData.Instance.OwnedRobots.Contains(normalTier1Robot[i])) {
                        rewardValue = normalTier1Robot[i];
                        return;
                    }
                }
                // Every fallback to gems gives 200 when nothing is left to own.
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            } else {
                // otherwise any new robot of the lower tiers,
                // gems if the player owns all of them
                List<string> tier3RobotList = new List<string>();

                switch (tier) {
                    case eTierType.TIER_IV:
                        tier3RobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_III);
                        tier3RobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_II));
                        tier3RobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I));
                        break;
                    case eTierType.TIER_III:
                        tier3RobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_II);
                        tier3RobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I));
                        break;
                    case eTierType.TIER_II:
                        tier3RobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I);
                        break;
                    case eTierType.TIER_I:
                        tier3RobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I);
                        break;
                    // An unknown tier leaves the list empty and falls through to 200 gems.
                    default:
                        break;
                }
                for (int i = 0; i < tier3RobotList.Count; i++) {
                    // check if user doesn't own robot provide that robot
                    if (!UserData.Instance.OwnedRobots.Contains(tier3RobotList[i])) {
                        rewardValue = tier3RobotList[i];
                        return;
                    }
                }

                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
        } else if (randomPercentage <= 50) {
            // 30% for research card
            rewardType = eDailyReward.RESEARCH_CARD;
            // get random percentage (weight percentage)
            tmpRandomPercentage = UnityEngine.Random.Range(1, 31);

            // 50% for general support card
            if (tmpRandomPercentage <= 15) {
                List<SupportCardData> generalSupportCard = SupportCardManager.Instance.GenCards;
                for (int i = 0; i < generalSupportCard.Count; i++) {
                    // check if user doesn't own card provide that card
                    if (!SupportCardManager.Instance.OwnedCards.Contains(generalSupportCard[i].CardName)) {
                        rewardValue = generalSupportCard[i].CardName;
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            } else {
                // 50% for faction support card
                List<SupportCardData> factionCard = new List<SupportCardData>(SupportCardManager.Instance.AllCards);
                factionCard.AddRange(SupportCardManager.Instance.FactionCards);

                for (int i = 0; i < factionCard.Count; i++) {
                    // check if user doesn't own card provide that card
                    if (!SupportCardManager.Instance.OwnedCards.Contains(factionCard[i].CardName)) {
                        rewardValue = factionCard[i].CardName;
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
        } else {
            // 50% for reward gems*
            rewardType = eDailyReward.GEMS;
            // get random percentage (weight percentage)
            tmpRandomPercentage = UnityEngine.Random.Range(1, 51);

            /* GEMS REWARDS
             + 35% for 200 prize
             + 10% for 500 prize
             + 5% for 1,000* prize
             */
            
            if (tmpRandomPercentage <= 35)
                rewardValue = "200";
            else if (tmpRandomPercentage <= 45)
                rewardValue = "500";
            else
                rewardValue = "1000";
        }
    }
    #endregion
}
/// <summary>
/// Daily bonus class contains two properties Fights and BonusGems
/// Fights denotes number of fights that user has to win to get random bonus gems (reward)
/// </summary>
public class DailyBonus {
    #region Private Member Variables
    // number of fights user need to win to get bonus
    private int m_iFights;
    private int m_iBonusInGems;
    #endregion

    /// <summary>
    /// Contructor
    /// </summary>
    /// <param name="fights">intial value for Fights</param>
    /// <param name="gems">intial value for BonusGems</param>
    public DailyBonus(int fights, int gems) {
        m_iFights = fights;
        m_iBonusInGems = gems;
    }

    #region public Properites
    /// <summary>
    /// Fights won this much number of fights to get the bonus
    /// </summary>
    public int Fights {
        // Threshold compared for equality with the day's win count.
        get { return m_iFights; }
    }

    /// <summary>
    /// No of gems players will get as player win "Fights" number of fights
    /// </summary>
    public int BonusGems {
        // Gems added by the collection popup when the threshold is reached.
        get { return m_iBonusInGems; }
    }
    #endregion
}

public class CreateDailyRewardObject {
    /// <summary>
    /// Constructor
    /// </summary>
    public CreateDailyRewardObject() {
        
    }
}
