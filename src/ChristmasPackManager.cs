/*
 * Decides whether a seasonal robot pack is on offer and whether the player already has it. The
 * offer window comes from two fixed date strings parsed once in the constructor;
 * IsChristmasPackAvailable compares the clock against them, and IsChristmasPackBought checks
 * UserData's owned robots for both r1 and r2.
 */
using UnityEngine;

public class ChristmasPackManager
{
    public string r1                = "christmasrobot";
    public string r2                = "stag";
    public string OfferPercentage   = "75";
    private static ChristmasPackManager m_instance;

    private System.DateTime m_startTime;
    private System.DateTime m_endTime;

    private ChristmasPackManager()
    {
        // The invariant culture reads these as month/day/year; if TryParse failed, the out value
        // would be DateTime.MinValue.
        System.DateTime.TryParse("12/01/2015", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out m_startTime);
        System.DateTime.TryParse("01/01/2016", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out m_endTime);
    }

    public static ChristmasPackManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ChristmasPackManager();
            }

            return m_instance;
        }
    }

    public bool IsChristmasPackAvailable
    {
        get
        {
            bool packAvailable = false;

            // Both comparisons are strict and use local time, so the exact start and end instants
            // count as outside the window.
            if(System.DateTime.Now > m_startTime && System.DateTime.Now < m_endTime)
            {
                packAvailable = true;
            }

            return packAvailable;
        }
    }

    public bool IsChristmasPackBought
    {
        get
        {
            bool packBought = false;

            // Owning only one of the two robots still counts as not bought.
            if(UserData.Instance.OwnedRobots.Contains(r1) &&
               UserData.Instance.OwnedRobots.Contains(r2))
            {
                packBought = true;
            }

            return packBought;
        }
    }
}
