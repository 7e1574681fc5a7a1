/*
 * Stores the player's progression level, cleared-boss count and per-level star and reward flags in
 * CustomPlayerPref, with one lazily created instance. The level read back is capped at 60, and
 * that cap limits the star totals and the tier.
 */
using UnityEngine;

public class PlayerProgression
{
    const string Key_PlayerProgrssionLevel = "PlayerProgressionLevel";
    /// <summary>
    /// Used as a prefix with the level number appended, for example "PlayerProgressionStar_7".
    /// </summary>
    const string Key_PlayerProgrssionStar = "PlayerProgressionStar_";
    const string Key_PlayerGotStarReward = "PlayerGotStarReward_";
    const string Key_ClearedBossCount = "ClearedBossCount";
    static PlayerProgression m_Instance;

    int m_iClearedBossCount = 0;
    int m_iCurrentProgressionLevel = 1;
    int m_iSelectedProgressionLevel = 1;

    PlayerProgression()
    {
        m_iCurrentProgressionLevel = CustomPlayerPref.GetInt(Key_PlayerProgrssionLevel, 1);
        m_iClearedBossCount = CustomPlayerPref.GetInt(Key_ClearedBossCount, 0);

        // The boss count is derived from the level as one boss per five levels: level 12 gives
        // (12-1)/5 = 2. The stored count is overwritten through the setter when it disagrees.
        int val = (m_iCurrentProgressionLevel - 1) / 5;
        if (val != ClearedBossCount)
            ClearedBossCount = val;
    }

    public static PlayerProgression Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new PlayerProgression();

            return m_Instance;
        }
    }

    public int CurrentProgressionLevel
    {
        get 
        {
            // A stored value of 63 reads back as 60, but the setter stores any value without
            // clamping.
            if (m_iCurrentProgressionLevel > 60)
            {
                return 60;
            }
                
            return m_iCurrentProgressionLevel; 
        }
        set
        {
            m_iCurrentProgressionLevel = value; 
            CustomPlayerPref.SetInt(Key_PlayerProgrssionLevel, m_iCurrentProgressionLevel);
        }
    }
    /// <summary>
    /// Held only in memory, so it resets to 1 each session.
    /// </summary>
    public int SelectedProgressionLevel
    {
        get { return m_iSelectedProgressionLevel; }
        set { m_iSelectedProgressionLevel = value; }
    }

    public int ClearedBossCount
    {
        get { return m_iClearedBossCount; }
        set
        {
            m_iClearedBossCount = value;
            CustomPlayerPref.SetInt(Key_ClearedBossCount, m_iClearedBossCount);
        }
    }

    public int GetStarCount(int levelNum)
    {
        return CustomPlayerPref.GetInt(Key_PlayerProgrssionStar + levelNum.ToString(), 0);
    }
    /// <summary>
    /// Saves under the selected level, not the current one, so SelectedProgressionLevel must be set
    /// before calling.
    /// </summary>
    public void SaveStarCount(int starCount)
    {
        CustomPlayerPref.SetInt(Key_PlayerProgrssionStar + SelectedProgressionLevel.ToString(), starCount);
    }
    public void DeleteStarCount(int level)
    {
        CustomPlayerPref.DeleteKey(Key_PlayerProgrssionStar + level.ToString());
    }

    /// <summary>
    /// A level with no stored flag reads as 0 and is cast to the enum value 0.
    /// </summary>
    public eGotFullStarReward GetStarReward(int levelNum)
    {
        int val = CustomPlayerPref.GetInt(Key_PlayerGotStarReward + levelNum.ToString(), 0);
        return (eGotFullStarReward)val;
    }
    public void SaveStarReward(int levelNum)
    {
        CustomPlayerPref.SetInt(Key_PlayerGotStarReward + levelNum.ToString(), (int)eGotFullStarReward.GOT_IT);
    }

    /// <summary>
    /// Sums stored stars from level 1 up to the capped current level; a level with no stars adds 0.
    /// </summary>
    public int PlayerTotalStarCount()
    {
        int count = 0;
        for (int i = 1; i <= CurrentProgressionLevel; i++)
        {
            count += GetStarCount(i);
        }

        return count;
    }

    /// <summary>
    /// Splits the capped level into bands of 15: level 31 is above 30 and at most 45, so it gives
    /// TIER_III.
    /// </summary>
    public eTierType GetPlayerTier
    {
        get 
        {
            if (CurrentProgressionLevel <= 15) return eTierType.TIER_I;
            else if (CurrentProgressionLevel <= 30) return eTierType.TIER_II;
            else if (CurrentProgressionLevel <= 45) return eTierType.TIER_III;
            else return eTierType.TIER_IV;
        }
    }

}
