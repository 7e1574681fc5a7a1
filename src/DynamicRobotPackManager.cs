/*
 * Keeps a two-robot offer, the dynamic robot pack, that lasts until a midnight deadline and is
 * saved in player prefs. The singleton's constructor either restores the saved pair or picks a new
 * pair, then works out the offer percentage from the two robots' gem prices. GetRobotProbability
 * rolls a number and uses it to choose a tier band, then picks a robot the player doesn't own from
 * that tier. When it picks a new pair, it schedules a reminder notification and posts an
 * impression event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DynamicRobotPackManager {

    #region Constants

    /// <summary>
    /// Player-pref keys under which the robot names and the time of the last check are stored
    /// between sessions.
    /// </summary>
    private string KEY_DYNAMIC_ROBOT_ONE = "dynamic_robot_one";
    private string KEY_DYNAMIC_ROBOT_TWO = "dynamic_robot_two";
    private string Key_DYNAMIC_OFFER_TIME = "dynamic_offer_time";

    /// <summary>
    /// Roll thresholds per band in GetRobotProbability: a roll at or below [0] uses the player's
    /// tier, at or below [1] uses Tier II, at or below [2] uses Tier III, and anything above uses
    /// Tier IV. Rolls run from 1 to 100, so these values send every first roll to Tier III.
    /// </summary>
    private int[] robotOneProbability = { 0, 0, 100};
    /// <summary>
    /// All three entries are zero, so every roll is above them and the second robot always comes
    /// from the Tier IV band.
    /// </summary>
    private int[] robotTwoProbability = new int[3];

    public const string ProductID = "ironkill.dynamicrobotpack";
    #endregion

    #region Variables

    private static DynamicRobotPackManager m_instance;

    private DateTime m_savedTime;
    /// <summary>
    /// The moment the current offer ends, always a midnight because both places that set it take
    /// .Date.
    /// </summary>
    private DateTime m_maxTime;

    private string m_strRobotOne = string.Empty;
    private string m_strRobotTwo = string.Empty;

    private int m_iOfferPercentage;

    #endregion

    #region Getters&Setters

    public static DynamicRobotPackManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new DynamicRobotPackManager();
            }
            return m_instance;
        }
    }

    public string RobotOne
    {
        get
        {
            return m_strRobotOne;
        }
        set
        {
            // The setter saves the name to prefs straight away, so every assignment, including
            // clearing to empty, is persisted.
            m_strRobotOne = value;
            //Save Robot one
            CustomPlayerPref.SetString(KEY_DYNAMIC_ROBOT_ONE, m_strRobotOne);
        }
    }

    public string RobotTwo
    {
        get
        {
            return m_strRobotTwo;
        }
        set
        {
            m_strRobotTwo = value;
            //Save Robot two
            CustomPlayerPref.SetString(KEY_DYNAMIC_ROBOT_TWO, m_strRobotTwo);
        }
    }

    public bool IsPackAvailable { get; set; }

    public int OfferPercentage
    {
        get
        {
            return m_iOfferPercentage;
        }
        set
        {
            m_iOfferPercentage = value;
        }
    }

    #endregion

    private DynamicRobotPackManager()
    {
        // This must run before GetOfferPercentage, because the offer percentage reads the prices
        // of RobotOne and RobotTwo, which are set here.
        CheckDynamicRobot();
        OfferPercentage = GetOfferPercentage();
    }

    private void CheckDynamicRobot()
    {        
        // On the first run there is no saved time, so the current time is used and the offer
        // window starts now.
        string strSavedTime = CustomPlayerPref.GetString(Key_DYNAMIC_OFFER_TIME, DateTime.Now.ToString());
        // If parsing fails, m_savedTime stays DateTime.MinValue, so the deadline is far in the
        // past and a new pair is assigned.
        DateTime.TryParse(strSavedTime,out m_savedTime);
        // The deadline is midnight at the start of the day two days after the saved time. For
        // example, a save at 15:00 on day D gives 00:00 on day D+2.
        m_maxTime = m_savedTime.AddDays(2).Date;
        TimeSpan elapsedTime = new TimeSpan();
        elapsedTime = m_maxTime -DateTime.Now;

        if (elapsedTime.TotalSeconds <= 0)
        {
            //Assign new Robot
            AssignNewDynamicRobot();
        }
        else
        {
            AssignSavedDynamicRobot();
        }
		// Every construction overwrites the saved time with now, so the next launch measures its
		// two-day window from this run.
		CustomPlayerPref.SetString(Key_DYNAMIC_OFFER_TIME, DateTime.Now.ToString());
    }

	/// <summary>
	/// Remaining time until the offer deadline; the value is negative once the deadline has passed.
	/// </summary>
	public TimeSpan UpdateTime()
	{
		return m_maxTime -DateTime.Now;
	}

    private void AssignNewDynamicRobot()
    {        
        // A new pair gets a fresh deadline, midnight two days from now, which ScheduleNotification
        // also uses.
        m_maxTime = DateTime.Now.AddDays(2).Date;
        eTierType tierType = PlayerProgression.Instance.GetPlayerTier;

        //Tier I players are offered Tier II robots
        if (tierType == eTierType.TIER_I)
        {
            // The tier is only used by the first roll band, so this swap matters only when
            // robotOneProbability[0] can be reached.
            tierType = eTierType.TIER_II;
        }

        // Both names are cleared first so the filter in GetRobotProbability doesn't exclude the
        // robots from the previous pair. Clearing RobotOne while choosing it also means only the
        // second pick excludes the first, which keeps the two robots different.
        RobotOne = string.Empty;
        RobotTwo = string.Empty;

        //Pick the first robot
        RobotOne = GetRobotProbability(tierType, 1,robotOneProbability);

        if (string.IsNullOrEmpty(RobotOne))
        {
           //We Don't have robot one
           IsPackAvailable = false;            
        }
        else
        {
            //We Have Robot one Find Robot 2

            RobotTwo = GetRobotProbability(tierType, 1, robotTwoProbability);

            if (string.IsNullOrEmpty(RobotTwo))
            {
                //We Don't have robot Two
                IsPackAvailable = false;                    
            }
            else
            {
                // The notification and the analytics impression are only sent when both robots
                // were found.
                ScheduleNotification();
                //We Have Robot 2
                IsPackAvailable = true;
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("Dynamic_robotpack_impression_v2", RobotOne, RobotTwo, 0);                
            }
        }
    }

    private void AssignSavedDynamicRobot()
    {
        RobotOne = CustomPlayerPref.GetString(KEY_DYNAMIC_ROBOT_ONE, string.Empty);
        RobotTwo = CustomPlayerPref.GetString(KEY_DYNAMIC_ROBOT_TWO, string.Empty);

        // If either saved name is missing, a whole new pair is picked. If both are already owned,
        // the pack is hidden. If only one is owned, the pack still shows.
        if (string.IsNullOrEmpty(RobotOne) || string.IsNullOrEmpty(RobotTwo))
        {
            AssignNewDynamicRobot();
        }
        else if (UserData.Instance.OwnedRobots.Contains(RobotOne) && UserData.Instance.OwnedRobots.Contains(RobotTwo))
        {
            IsPackAvailable = false;
        }
        else
        {
            //We Have Saved Robots
            IsPackAvailable = true;
        }
    }

    /// <summary>
    /// Rolls from min to 100 and picks a random robot from the band's tier that the player doesn't
    /// own and that isn't RobotOne or RobotTwo. If the band has no candidates, it calls itself
    /// again with min set just past that band's threshold, which pushes the roll into a later band.
    /// An empty result means even Tier IV had nothing left.
    /// </summary>
    private string GetRobotProbability(eTierType playerTier, int min,int[] robotProbabilty)
    {
        string strRobot = string.Empty;

        // The integer Random.Range excludes its upper bound, so this rolls from min to 100. When
        // min is 101, Unity returns 101, which falls through to the Tier IV branch.
        int probaibilityPercent = UnityEngine.Random.Range(min, 101); ;

        // Example with robotOneProbability: a roll of 57 lands here in Tier III. If every Tier III
        // robot is owned, the retry uses min 101, rolls 101, and tries Tier IV.
        if (probaibilityPercent <= robotProbabilty[0])
        {
            //Player tier
            var tierRobots = RobotDataReader.Instance.GetRobotsList(playerTier);
            List<string> unOnwedRobots = new List<string>();
            for (int iRobot = 0; iRobot < tierRobots.Count; iRobot++)
            {
                // Excludes robots that are owned or already in the pack.
                if (!UserData.Instance.OwnedRobots.Contains(tierRobots[iRobot]) && RobotOne!= tierRobots[iRobot] && RobotTwo!= tierRobots[iRobot])
                {
                    unOnwedRobots.Add(tierRobots[iRobot]);
                }
            }

            //Pick from the remaining robots
            if (unOnwedRobots.Count > 0)
            {
                strRobot = unOnwedRobots[UnityEngine.Random.Range(0, unOnwedRobots.Count)];
                return strRobot;
            }
            else
            {
                //Get Next Tier
                strRobot = GetRobotProbability(playerTier,robotProbabilty[0]+1,robotProbabilty);
            }
        }
        else if (probaibilityPercent <= robotProbabilty[1])
        {
            //TIER II
            var tierRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_II);
            List<string> unOnwedRobots = new List<string>();
            for (int iRobot = 0; iRobot < tierRobots.Count; iRobot++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierRobots[iRobot]) && RobotOne!= tierRobots[iRobot] && RobotTwo!= tierRobots[iRobot])
                {
                    unOnwedRobots.Add(tierRobots[iRobot]);
                }
            }

            //Pick from the remaining robots
            if (unOnwedRobots.Count > 0)
            {
                strRobot = unOnwedRobots[UnityEngine.Random.Range(0, unOnwedRobots.Count)];
                return strRobot;
            }
            else
            {
                //Get Next Tier
                strRobot = GetRobotProbability(playerTier, (robotProbabilty[1] + 1), robotProbabilty);
            }
        }
        else if (probaibilityPercent <= robotProbabilty[2])
        {
            //TIER III
            var tierRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_III);
            List<string> unOnwedRobots = new List<string>();
            for (int iRobot = 0; iRobot < tierRobots.Count; iRobot++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierRobots[iRobot]) && RobotOne!= tierRobots[iRobot]&& RobotTwo!= tierRobots[iRobot])
                {
                    unOnwedRobots.Add(tierRobots[iRobot]);
                }
            }

            //Pick from the remaining robots
            if (unOnwedRobots.Count > 0)
            {
                strRobot = unOnwedRobots[UnityEngine.Random.Range(0, unOnwedRobots.Count)];
                return strRobot;
            }
            else
            {
                //Get Next Tier
                strRobot = GetRobotProbability(playerTier, robotProbabilty[2]+1, robotProbabilty);
            }
        }
        else
        {
            //TIER IV            
            var tierRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_IV);
            List<string> unOnwedRobots = new List<string>();
            for (int iRobot = 0; iRobot < tierRobots.Count; iRobot++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierRobots[iRobot]) && RobotOne!= tierRobots[iRobot] && RobotTwo!= tierRobots[iRobot])
                {
                    unOnwedRobots.Add(tierRobots[iRobot]);
                }
            }

            //Pick from the remaining robots
            if (unOnwedRobots.Count > 0)
            {
                strRobot = unOnwedRobots[UnityEngine.Random.Range(0, unOnwedRobots.Count)];
                return strRobot;
            }
            else
            {
                // Tier IV is the last band and has no fallback, so an empty string goes back to
                // the caller, which then marks the pack unavailable.
                return strRobot;
            }
        }

        return strRobot;
    }

    private void ScheduleNotification()
    {
        // Any earlier pack notification is removed first, so only the one for the current pair
        // stays pending.
        CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.dynamic_robot_pack);
        TimeSpan notificationBeforeTime = new TimeSpan(8, 0, 0);
        // The reminder is set for 8 hours before the deadline. With a midnight deadline, it fires
        // at 16:00 the day before. If that moment has already passed, nothing is scheduled.
        DateTime scheduleNotification = m_maxTime.Subtract(notificationBeforeTime);
        TimeSpan elapsedTime = scheduleNotification - DateTime.Now;
        //No notification if the time has already passed
        if (elapsedTime.TotalSeconds < 0)
        {
            return;
        }
        DateTime fireTime = DateTime.Now.AddSeconds(elapsedTime.TotalSeconds);
        // The message always shows 28800 seconds (8 hours) left, formatted by Utility.FormatTime,
        // together with the localized names of both robots.
        int serveTimeLeft = (int)notificationBeforeTime.TotalSeconds;
        string message = string.Format(MenuBaseScreen.GetTextByTextID("dynamic_local_notification"),MenuBaseScreen.GetTextByTextID("robot_name_"+RobotOne),MenuBaseScreen.GetTextByTextID("robot_name_" + RobotTwo),Utility.FormatTime(serveTimeLeft));
        CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.dynamic_robot_pack, message, fireTime, "ironkill_notification_sound", 1, "noimage", true);
    }

    private int GetRobotPriceInGems(string robotName)
    {
        if (string.IsNullOrEmpty(robotName))
        {
            // An empty name counts as 0 gems, so an empty pair gives a total of 0.
            return 0;
        }
        RobotInfo robot = new RobotInfo(robotName);
        return robot.Price.Gems;
    }

    private int GetOfferPercentage()
    {
        int robotOneGems = GetRobotPriceInGems(RobotOne);
        int robotTwoGems = GetRobotPriceInGems(RobotTwo);

        int totalWorthGems = robotOneGems+ robotTwoGems;
        // The division is integer division before the float conversion. For example, prices of 600
        // and 450 give 1050, then 10, then 100 × (1 − 10/10) = 0. A total of 2000 gives 20, then
        // 100 × (1 − 0.5) = 50 percent.
        float multiplier = totalWorthGems / 100;
        return (int)((100f * (1 - (10f / (multiplier)))));
    }
}
