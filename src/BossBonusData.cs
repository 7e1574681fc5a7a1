/*
 * Holds one boss bonus entry: a level number, a time limit in seconds and a gold reward, set once
 * in the constructor and exposed read-only.
 */
using UnityEngine;

public class BossBonusData
{
    int m_LevelNumber;
    int m_timeInSec;
    int m_rewardInGold;
    public BossBonusData(int levelNumber, int timeInSec, int goldReward)
    {
        m_LevelNumber = levelNumber;
        m_timeInSec = timeInSec;
        m_rewardInGold = goldReward;
    }

    public int LevelNumber
    {
        get { return m_LevelNumber; }
    }

    public int TimeInSec
    {
        get { return m_timeInSec; }
    }

    public int GoldReward
    {
        get { return m_rewardInGold; }
    }
}
