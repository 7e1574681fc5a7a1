/*
 * Holds one achievement's name, three star thresholds and three star rewards, all fixed at
 * construction, plus a state that is the only value that can change. Assigning the state writes it
 * to CustomPlayerPref under "AchievementStatus_" followed by the name, so each achievement needs a
 * distinct name for its stored state to stay separate.
 */
using UnityEngine;

public class AchievementData {
    #region Private Variables
    private string m_strAchivementName;

    private int m_iOneStarCondition;
    private int m_iTwoStarCondition;
    private int m_iThreeStarCondition;

    private int m_iOneStarReward;
    private int m_iTwoStarReward;
    private int m_iThreeStarReward;

    private eAchievementState m_eAchievementState;
    #endregion

    #region Constructor
    /// <summary>
    /// Values are stored as given, with no check that the thresholds rise from one star to three,
    /// and the initial state is not written to storage here.
    /// </summary>
    public AchievementData(string achivementName, int oneStarCondition, int twoStarCondition, int threeStarCondition, int oneStarReward, int twoStarReward, int threeStarReward, eAchievementState achievementState) {
        m_strAchivementName = achivementName;
        m_iOneStarCondition = oneStarCondition;
        m_iTwoStarCondition = twoStarCondition;
        m_iThreeStarCondition = threeStarCondition;
        m_iOneStarReward = oneStarReward;
        m_iTwoStarReward = twoStarReward;
        m_iThreeStarReward = threeStarReward;
        m_eAchievementState = achievementState;
    }
    #endregion

    #region Properties
    public string AchivementName {
        get { return m_strAchivementName; }
    }

    public int OneStarCondition {
        get { return m_iOneStarCondition; }
    }

    public int TwoStarCondition {
        get { return m_iTwoStarCondition; }
    }

    public int ThreeStarCondition {
        get { return m_iThreeStarCondition; }
    }


    public int OneStarReward {
        get { return m_iOneStarReward; }
    }

    public int TwoStarReward {
        get { return m_iTwoStarReward; }
    }

    public int ThreeStarReward {
        get { return m_iThreeStarReward; }
    }

    public eAchievementState AchievementState {
        get { return m_eAchievementState; }
        set { 
            m_eAchievementState = value;
            // Every assignment is written out, even one that repeats the current value; the getter
            // never reads storage back.
            CustomPlayerPref.SetInt("AchievementStatus_" + m_strAchivementName, (int) m_eAchievementState);
        }
    }
    #endregion
}
