/*
 * Keeps the player's robot collection in one lazily created instance. It mirrors three name lists
 * (owned, bought but awaiting delivery, and delivered) to CustomPlayerPref as a count key plus
 * indexed item keys. The constructor rebuilds those lists from storage. BuyRobot queues a robot
 * with a delivery time stored as ticks; OwnRobot or DeliverRobot later move it into the owned
 * list, while OwnRobotInRealMoney grants it at once. Each path that adds an owned robot writes the
 * new count and item key and pushes the list to the PvP profile. Delivered-robot tier tallies are
 * filled only by CalculateDelieveredRobotCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserData
{
    /// <summary>
    /// Owned entries are stored as OwnedRobotItem0, OwnedRobotItem1 and so on, with their total
    /// under OwnedRobotCount.
    /// </summary>
    private const string Key_OwnedRobotCount = "OwnedRobotCount";
    private const string Key_OwnedRobotItem = "OwnedRobotItem";
    private const string Key_SelectedRobotName = "SelectedRobotName";
    /// <summary>
    /// The public keys ending in an underscore get an index or a robot name appended when used.
    /// </summary>
    public const string Key_BoughtRobotCount = "BoughtRobotCount";
    public const string Key_BroughtRobotName = "BroughtRobotName_";
    public const string Key_RobotDeliveryTime = "RobotDeliveryTime_";
    public const string Key_DeliveredRobotCount = "DeliveredRobotCount";
    public const string Key_DeliveredRobotName = "DeliveredRobotName_";

    /// <summary>
    /// Created on the first read of Instance.
    /// </summary>
    private static UserData m_userDataInstance;

    /// <summary>
    /// OwnedRobots returns this same list object, so changes made through it change this state
    /// directly.
    /// </summary>
    private List<string> m_lstOwnedRobots = new List<string>();
    /// <summary>
    /// Kept in purchase order; index 0 is the name GetUnderDeliveryRobotName reports.
    /// </summary>
    private List<string> m_BoughtRobotList = new List<string>();
    private List<string> m_deliveredRobotList = new List<string>();

    private PlayerCurrency m_playerCurrency;
    private PlayerGeneration m_playerGeneration;

    private string m_selectedRobotName;
    private PlayerRobot m_selectedRobotInfo;

    /// <summary>
    /// These stay zero until CalculateDelieveredRobotCount runs. RemoveRobotFromDeliveredList
    /// decrements them, so they match the delivered list only after a recount.
    /// </summary>
    private int m_tierOneDeliveredRobotCount;
    private int m_tierTwoDeliveredRobotCount;
    private int m_tierThreeDeliveredRobotCount;
    private int m_tierFourDeliveryRobotCount;
    private int m_tierFiveDeliveryRobotCount;

    /// <summary>
    /// Loads in a fixed order: the currency and generation instances, then owned robots (which also
    /// restores the selection), then the bought list, then the delivered list.
    /// </summary>
    private UserData()
    {
        m_playerCurrency = PlayerCurrency.Instance;
        m_playerGeneration = PlayerGeneration.Instance;
        LoadOwnedRobot();

        // Bought names are read from index 0 and then from 1 through the stored count inclusive.
        // With a count of 2, keys _0, _1 and _2 are read. Empty values are skipped.
        string robotName = CustomPlayerPref.GetString(UserData.Key_BroughtRobotName + 0, string.Empty);
        if(!string.IsNullOrEmpty(robotName))
        {
            m_BoughtRobotList.Add(robotName);
        }

        int getCount = CustomPlayerPref.GetInt(UserData.Key_BoughtRobotCount, 0);
        for(int i = 1; i <= getCount; ++i)
        {
            string broughtRobotName = CustomPlayerPref.GetString(UserData.Key_BroughtRobotName + i, string.Empty);
            if (!string.IsNullOrEmpty(broughtRobotName))
            {
                m_BoughtRobotList.Add(broughtRobotName);
            }
        }

        //old check 看看有沒有孤兒
        if (CustomPlayerPref.HasKey("BroughtRobotName"))
        {
            // When the unsuffixed legacy key exists, its name joins the bought list. That key and
            // the unsuffixed delivery-time key are then deleted, so this block takes effect only
            // once.
            string strBroughtRobot = CustomPlayerPref.GetString("BroughtRobotName", string.Empty);
            if (!string.IsNullOrEmpty(strBroughtRobot))
            {
                m_BoughtRobotList.Add(strBroughtRobot);
            }
            CustomPlayerPref.DeleteKey("BroughtRobotName");

            CustomPlayerPref.DeleteKey("RobotDeliveryTime");
        }

        // Delivered names use 0-based keys below the stored count.
        int count = CustomPlayerPref.GetInt(UserData.Key_DeliveredRobotCount, 0);
        for (int i = 0; i < count; ++i)
        {
            string strDeliveredRobot = CustomPlayerPref.GetString(UserData.Key_DeliveredRobotName + i, string.Empty);
            if (!string.IsNullOrEmpty(strDeliveredRobot))
            {
                m_deliveredRobotList.Add(strDeliveredRobot);
            }
        }
    }

    /// <summary>
    /// Reads the 0-based owned entries and skips empty ones. The saved selection is restored only
    /// when at least one robot is owned. It goes through the SelectedRobotName setter, which
    /// ignores names not in the owned list.
    /// </summary>
    private void LoadOwnedRobot()
    {
        int count = CustomPlayerPref.GetInt(UserData.Key_OwnedRobotCount, 0);
        for (int i = 0; i < count; ++i)
        {
            string robotItem = CustomPlayerPref.GetString(UserData.Key_OwnedRobotItem + i, string.Empty);
            if (robotItem != string.Empty)
            {
                m_lstOwnedRobots.Add(robotItem);
            }
        }

        if (m_lstOwnedRobots.Count > 0)
        {
            // The default is null, so with no saved selection the setter accepts nothing. It still
            // runs the PvP profile check.
            SelectedRobotName = CustomPlayerPref.GetString(UserData.Key_SelectedRobotName, null);
        }
    }

    /// <summary>
    /// Creates the instance on first access, which runs the full load from CustomPlayerPref.
    /// </summary>
    public static UserData Instance
    {
        get
        {
            if (m_userDataInstance == null)
            {
                m_userDataInstance = new UserData();
            }

            return m_userDataInstance;
        }
    }

    public PlayerCurrency BalanceCurrency
    {
        get
        {
            return m_playerCurrency;
        }
    }

    public PlayerGeneration CurrentGeneration
    {
        get
        {
            return m_playerGeneration;
        }
    }

    public string SelectedRobotName
    {
        get
        {
            return m_selectedRobotName;
        }
        // Only names already in the owned list are accepted. An accepted name is saved, gets a
        // freshly built PlayerRobot, and is sent as a OneSignal tag. Whether or not the name was
        // accepted, a PvP profile with no robot receives the current selection info, which may
        // still be null.
        set
        {
            if (m_lstOwnedRobots.Contains(value))
            {
                m_selectedRobotName = value;
                CustomPlayerPref.SetString(UserData.Key_SelectedRobotName, m_selectedRobotName);
                m_selectedRobotInfo = new PlayerRobot(m_selectedRobotName, true);
                OneSignal.SendTag(Key_SelectedRobotName, m_selectedRobotName);
            }

            if(ServerCodeWrapper.Instance.MyPvPProfile.Robot == null)
            {
                ServerCodeWrapper.Instance.MyPvPProfile.Robot = m_selectedRobotInfo;
            }
        }
    }

    public PlayerRobot SelectedRobot
    {
        get
        {
            return m_selectedRobotInfo;
        }
    }

    public List<string> OwnedRobots
    {
        get
        {
            return m_lstOwnedRobots;
        }
    }

    /// <summary>
    /// Held in memory only and never persisted.
    /// </summary>
    public string ClickedRobotName
    {
        get;
        set;
    }

    public bool IsAnyRobotInDeliveredList
    {
        get
        {
            return m_deliveredRobotList.Count > 0;
        }
    }

    public List<string> DeliveredRobotList
    {
        get
        {
            return m_deliveredRobotList;
        }
    }

    public int TierOneDeliveredRobotCount
    {
        get { return m_tierOneDeliveredRobotCount; }
    }

    public int TierTwoDeliveredRobotCount
    {
        get { return m_tierTwoDeliveredRobotCount; }
    }

    public int TierThreeDeliveredRobotCount
    {
        get { return m_tierThreeDeliveredRobotCount; }
    }

    public int TierFourDeliveredRobotCount
    {
        get { return m_tierFourDeliveryRobotCount; }
    }

    public int TierFiveDeliveredRobotCount
    {
        get { return m_tierFiveDeliveryRobotCount; }
    }

    /// <summary>
    /// Scans the bought list for robots whose stored delivery tick time has passed; a missing time
    /// reads as "0" and so counts as due. Each due robot becomes owned if it is not already, leaves
    /// the bought list, and is appended to the delivered list once. Only names newly added to the
    /// owned list are returned.
    /// </summary>
    public List<string> OwnRobot()
    {
        List<string> lstRobotName = new List<string>() ;
        for (int i = 0; i < m_BoughtRobotList.Count; ++i)
        {
            string robotName = m_BoughtRobotList[i];
            if (robotName != string.Empty)
            {
                // Example: a purchase at ticks T with a 3600-second duration stored T +
                // 36,000,000,000. The robot is due once DateTime.Now.Ticks reaches that value.
                long tickTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotName, "0"));

                if (DateTime.Now.Ticks >= tickTime)
                {
                    if (!m_lstOwnedRobots.Contains(robotName))
                    {
                        m_lstOwnedRobots.Add(robotName);

                        // The count is written first, and the index is the new last position.
                        // Owning a third robot writes count 3 and key OwnedRobotItem2.
                        CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);

                        int index = m_lstOwnedRobots.Count - 1;

                        CustomPlayerPref.SetString(Key_OwnedRobotItem + index, robotName);

                        lstRobotName.Add(robotName);

                        AchievementManager.Instance.BuyRobotCount += 1;

                        // to update server own json
                        ServerCodeWrapper.Instance.MyPvPProfile.OwnRobots = m_lstOwnedRobots;
                    }

                    if (m_BoughtRobotList.Contains(robotName))
                    {
                        RemoveRobotFromBoughtList(robotName);
                    }

                    if (!m_deliveredRobotList.Contains(robotName))
                    {
                        // The key index is taken before Add, so it equals the position the name
                        // lands at.
                        CustomPlayerPref.SetString(Key_DeliveredRobotName + m_deliveredRobotList.Count, robotName);
                        m_deliveredRobotList.Add(robotName);
                        CustomPlayerPref.SetInt(Key_DeliveredRobotCount, m_deliveredRobotList.Count);
                    }
                }
            }
        }
        return lstRobotName;
    }

    /// <summary>
    /// Grants a robot immediately. If the robot was queued, it leaves the queue and the pending
    /// delivery notification is removed without adding to the purchase counter; otherwise the
    /// counter is bumped. The name is returned unchanged, including null or empty input.
    /// </summary>
    public string OwnRobotInRealMoney(string robotName, bool IsFullyUpgraded = false)
    {
        if (!string.IsNullOrEmpty(robotName))
        {
            if (!m_lstOwnedRobots.Contains(robotName))
            {
                m_lstOwnedRobots.Add(robotName);

                CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);

                int index = m_lstOwnedRobots.Count - 1;

                CustomPlayerPref.SetString(Key_OwnedRobotItem + index, robotName);

                if (m_BoughtRobotList.Contains(robotName))
                {
                    RemoveRobotFromBoughtList(robotName);

                    CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_delivering);
                }
                else
                {
                    AchievementManager.Instance.BuyRobotCount += 1;
                }

                ServerCodeWrapper.Instance.MyPvPProfile.OwnRobots = m_lstOwnedRobots;
            }


            // Upgrades through a separately constructed PlayerRobot, not through SelectedRobot.
            if (IsFullyUpgraded)
            {
                PlayerRobot playerRobot = new PlayerRobot(robotName, false);
                playerRobot.FullUpgrade();
            }

            // Reassigning runs the setter, which builds a new PlayerRobot, so SelectedRobot picks
            // up any upgrade just made.
            if(robotName == SelectedRobotName)
            {
                // just need to refresh the ui;
                SelectedRobotName = robotName;
            }
        }
        return robotName;
    }

    /// <summary>
    /// Lists every owned robot except the selected one, paired with its Stats.Rating and sorted
    /// from highest to lowest. Ratings 10, 30 and 20 come out as 30, 20, 10.
    /// </summary>
    public void OwnedRobotWithSorting(out List<RobotRatingStruct> robotRatingList)
    {
        robotRatingList = new List<RobotRatingStruct>();

        for (int i = 0; i < m_lstOwnedRobots.Count; ++i)
        {
            if(m_lstOwnedRobots[i] == SelectedRobotName)
            {
                continue;
            }

            PlayerRobot robotInfo = new PlayerRobot(m_lstOwnedRobots[i],false);

            RobotRatingStruct robotRating = new RobotRatingStruct(m_lstOwnedRobots[i], robotInfo.Stats.Rating);

            robotRatingList.Add(robotRating);
        }

        robotRatingList.Sort((RobotRatingStruct a, RobotRatingStruct b) => {
            return b.RobotRating.CompareTo(a.RobotRating);
        });
    }

    /// <summary>
    /// Buying a robot from shop.
    /// Return Calculated Date time, robot will deliver according to this time.
    /// Calulate datetime by adding durationTime to current time.
    /// </summary>
    public DateTime BuyRobot(string robotName)
    {
        RobotInfo robotInfo = new RobotInfo(robotName);

        DateTime expected = DateTime.Now.AddSeconds(robotInfo.DeliveryDuration);

        // The count is written before the name, and the name key uses the new count as its suffix.
        // The first purchase into an empty list writes BroughtRobotName_1.
        m_BoughtRobotList.Add(robotName);

        CustomPlayerPref.SetInt(UserData.Key_BoughtRobotCount, m_BoughtRobotList.Count);
        CustomPlayerPref.SetString(UserData.Key_BroughtRobotName + m_BoughtRobotList.Count, robotName);
        // The delivery time is keyed by robot name, not index, so buying the same name twice keeps
        // only the later time.
        CustomPlayerPref.SetString(UserData.Key_RobotDeliveryTime + robotName, expected.Ticks.ToString());

        return expected;
    }

    /// <summary>
    /// Moves a robot into the owned list without checking its delivery time or touching the
    /// delivered list. For any non-empty name it first removes the pending delivery notification.
    /// </summary>
    public void DeliverRobot(string robotName)
    {
        if (string.IsNullOrEmpty(robotName))
        {
            return;
        }

        CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.robot_delivering);

        if (!m_lstOwnedRobots.Contains(robotName))
        {
            m_lstOwnedRobots.Add(robotName);

            CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);

            int index = m_lstOwnedRobots.Count - 1;

            CustomPlayerPref.SetString(Key_OwnedRobotItem + index, robotName);

            AchievementManager.Instance.BuyRobotCount += 1;

            // to update server own json
            ServerCodeWrapper.Instance.MyPvPProfile.OwnRobots = m_lstOwnedRobots;
        }

        if (m_BoughtRobotList.Contains(robotName))
        {
            RemoveRobotFromBoughtList(robotName);
        }
    }

    /// <summary>
    /// Seconds left until the stored delivery time, truncated toward zero; the result is negative
    /// once that time has passed.
    /// </summary>
    public int GetRobotDeliveryDiffDuration(string robotName)
    {
        int duration = 0;

        long tickTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotName, "0"));

        DateTime expected = new DateTime(tickTime);

        duration = (int)(expected - DateTime.Now).TotalSeconds;

        return duration;
    }

    public bool IsRobotInBoughtList(string robotName)
    {
        if (m_BoughtRobotList.Contains(robotName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the first matching name and its delivery time. It then deletes the item key at the
    /// new count and writes the new count. Finally it rewrites the remaining names at 0-based
    /// indices. Removing B from [A, B, C] deletes _2, stores count 2, and writes _0 = A and _1 = C.
    /// </summary>
    void RemoveRobotFromBoughtList(string robotName)
    {
        m_BoughtRobotList.Remove(robotName);

        CustomPlayerPref.DeleteKey(Key_RobotDeliveryTime + robotName);

        CustomPlayerPref.DeleteKey(UserData.Key_BroughtRobotName + m_BoughtRobotList.Count);
        CustomPlayerPref.SetInt(UserData.Key_BoughtRobotCount, m_BoughtRobotList.Count);

        // resaving data.
        for (int i = 0; i < m_BoughtRobotList.Count; ++i)
        {
            CustomPlayerPref.SetString(UserData.Key_BroughtRobotName + i, m_BoughtRobotList[i]);
        }
    }

    /// <summary>
    /// Compacts the delivered keys the same way as the bought list. It then lowers the tally for
    /// the robot's tier as reported by RobotDataReader; a tier outside the five leaves every tally
    /// unchanged.
    /// </summary>
    public void RemoveRobotFromDeliveredList(string robotName)
    {
        m_deliveredRobotList.Remove(robotName);

        CustomPlayerPref.DeleteKey(Key_DeliveredRobotName + m_deliveredRobotList.Count);
        CustomPlayerPref.SetInt(Key_DeliveredRobotCount, m_deliveredRobotList.Count);


        // resaving data.
        for (int i = 0; i < m_deliveredRobotList.Count; ++i)
        {
            CustomPlayerPref.SetString(Key_DeliveredRobotName + i, m_deliveredRobotList[i]);
        }

        eTierType tierType = RobotDataReader.Instance.GetTier(robotName);

        if (tierType == eTierType.TIER_I)
        {
            --m_tierOneDeliveredRobotCount;
        }
        else if (tierType == eTierType.TIER_II)
        {
            --m_tierTwoDeliveredRobotCount;
        }
        else if (tierType == eTierType.TIER_III)
        {
            --m_tierThreeDeliveredRobotCount;
        }
        else if (tierType == eTierType.TIER_IV)
        {
            --m_tierFourDeliveryRobotCount;
        }
        else if (tierType == eTierType.TIER_V)
        {
            --m_tierFiveDeliveryRobotCount;
        }
    }

    /// <summary>
    /// Returns the earliest queued robot, or an empty string when none is queued.
    /// </summary>
    public string GetUnderDeliveryRobotName()
    {
        if (m_BoughtRobotList.Count > 0)
        {
            return m_BoughtRobotList[0];
        }

        return string.Empty;
    }

    /// <summary>
    /// Resets all five tallies and recounts them from the delivered list. Robots whose tier matches
    /// none of the five are not counted.
    /// </summary>
    public void CalculateDelieveredRobotCount()
    {
        m_tierOneDeliveredRobotCount = 0;
        m_tierTwoDeliveredRobotCount = 0;
        m_tierThreeDeliveredRobotCount = 0;
        m_tierFourDeliveryRobotCount = 0;
        m_tierFiveDeliveryRobotCount = 0;

        for (int i = 0; i < m_deliveredRobotList.Count; ++i)
        {
            string robotName = m_deliveredRobotList[i];

            eTierType tierType = RobotDataReader.Instance.GetTier(robotName);

            if (tierType == eTierType.TIER_I)
            {
                ++m_tierOneDeliveredRobotCount;
            }
            else if (tierType == eTierType.TIER_II)
            {
                ++m_tierTwoDeliveredRobotCount;
            }
            else if (tierType == eTierType.TIER_III)
            {
                ++m_tierThreeDeliveredRobotCount;
            }
            else if (tierType == eTierType.TIER_IV)
            {
                ++m_tierFourDeliveryRobotCount;
            }
            else if (tierType == eTierType.TIER_V)
            {
                ++m_tierFiveDeliveryRobotCount;
            }
        }
    }

    /// <summary>
    /// With no stored time the tick count is 0, which gives DateTime.MinValue.
    /// </summary>
    public DateTime RobotDeliveryTime(string robotName)
    {
        long tickTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotName, "0"));
        DateTime expected = new DateTime(tickTime);
        return expected;
    }

    /// <summary>
    /// Returns the first delivered robot, or an empty string when the list is empty.
    /// </summary>
    public string GetDeliveredRobotName()
    {
        if (m_deliveredRobotList.Count > 0)
        {
            return m_deliveredRobotList[0];
        }

        return string.Empty;
    }
}
