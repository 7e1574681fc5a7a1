/*
 * Tracks a boss bonus countdown whose start time is saved as a formatted string under one
 * player-pref key. StartBossTimer saves a start only when none exists, ResetBossTimer always
 * overwrites it, and IsTimeOver reloads it; Update counts down from whichever of the last two ran.
 */
using UnityEngine;
using System;

public class ChampionShipSystem
{
    const string Key_bossBonusStartTime = "BossBonusStartTime";
    int m_timeInSec;

    DateTime m_savedBossBonusTime;

    public ChampionShipSystem()
    {
    }

    public void StartBossTimer()
    {
        string bossBonusStartTime = CustomPlayerPref.GetString(Key_bossBonusStartTime, string.Empty);
        if (string.IsNullOrEmpty(bossBonusStartTime))
        {
            string startTime = DateTime.Now.ToString();
            CustomPlayerPref.SetString(Key_bossBonusStartTime, startTime);
        }

    }
    public void ResetBossTimer(int timeInsec)
    {
        m_timeInSec = timeInsec;
        string startTime = DateTime.Now.ToString();
        CustomPlayerPref.SetString(Key_bossBonusStartTime, startTime);
        DateTime.TryParse(startTime, out m_savedBossBonusTime);
    }

    public bool IsTimeOver(int timeInSec)
    {
        m_timeInSec = timeInSec;

        string bossBonusStartTime = CustomPlayerPref.GetString(Key_bossBonusStartTime, string.Empty);

        // A missing or unparsable string leaves DateTime.MinValue, so the check below returns
        // true.
        DateTime.TryParse(bossBonusStartTime, out m_savedBossBonusTime);
        DateTime tempTime = DateTime.Now;

        // With a 60-second limit, exactly 60 elapsed seconds is not yet over.
        if((int) (tempTime - m_savedBossBonusTime).TotalSeconds > timeInSec)
        {
            return true;
        }
        return false;
    }

    public int Update()
    {
        DateTime currentTime = DateTime.Now;
        TimeSpan passedTimeSpan = currentTime - m_savedBossBonusTime;
        return m_timeInSec - (int) passedTimeSpan.TotalSeconds;
    }
}
