/*
 * Holds robot ability settings and a lazily loaded table of them read from data/robot_abilities.
 * Each table row becomes one RobotAbility with a cooldown, effect duration, effect count and
 * effect percentage, and it starts as Disable. Robots copy entries through the copy constructor,
 * so their status changes stay on their own instance. Setting the status to Active refills the
 * balance count from the effect count.
 */
using UnityEngine;
using System.Collections.Generic;



public class RobotAbility
{
    private eRobotAbility m_abilityType;
    private float m_coolDownDuration;
    private float m_effectDuration;
    private float m_effectPercentage;
    private int m_effectCount;
    private int m_balanceCount;
    private eAbilityStatus m_status;

    public RobotAbility()
    {
    }

    /// <summary>
    /// Copies field by field into a new object, so later status changes on the copy leave the table
    /// entry as it was.
    /// </summary>
    public RobotAbility(RobotAbility ra)
    {
        m_abilityType = ra.AbilityType;
        m_coolDownDuration = ra.m_coolDownDuration;
        m_effectDuration = ra.m_effectDuration;
        m_effectCount = ra.EffectCount;
        m_effectPercentage = ra.m_effectPercentage;
        m_status = ra.m_status;
    }

    public eRobotAbility AbilityType
    {
        get
        {
            return m_abilityType;
        }
        set
        {
            m_abilityType = value;
        }
    }

    public float CoolDownDuration
    {
        get
        {
            return m_coolDownDuration;
        }
        set
        {
            m_coolDownDuration = value;
        }
    }

    public float EffectDuration
    {
        get
        {
            return m_effectDuration;
        }
        set
        {
            m_effectDuration = value;
        }
    }

    public float EffectPercentage
    {
        get
        {
            return m_effectPercentage;
        }
        set
        {
            m_effectPercentage = value;
        }
    }

    public int EffectCount
    {
        get
        {
            return m_effectCount;
        }
        set
        {
            m_effectCount = value;
        }
    }

    public int BalanceCount
    {
        get
        {
            return m_balanceCount;
        }
        set
        {
            m_balanceCount = value;
        }
    }

    public eAbilityStatus Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;

            // Activation resets the remaining uses: with EffectCount 3, BalanceCount becomes 3
            // each time Status is set to Active.
            if (m_status == eAbilityStatus.Active)
            {
                m_balanceCount = m_effectCount;
            }
        }
    }
}

public class RobotAbilityList
{
    /// <summary>
    /// Null until AbilityList is first read. Row order must follow eRobotAbility, because RobotInfo
    /// indexes the list by the enum's integer value.
    /// </summary>
    private static List<RobotAbility> m_abilityList;

    private static void ReadAbilityData()
    {
        m_abilityList = new List<RobotAbility>();

        TextAsset loadedTextFile = (TextAsset)Resources.Load("data/robot_abilities", typeof(TextAsset));
        string[] strAbilityList = loadedTextFile.text.Split('\n');

        for (int index = 0; index < strAbilityList.Length; index++)
        {
            // Only lines that begin with a hash, with no leading spaces, are treated as comments
            // here.
            if (!string.IsNullOrEmpty(strAbilityList[index].Trim()) && !strAbilityList[index].StartsWith("#"))
            {
                string[] strSingleAbility = strAbilityList[index].Split(',');
                RobotAbility ra = new RobotAbility();

                // A type name that does not parse leaves AbilityType at its default, but the row
                // is still added, so later rows keep their positions.
                try
                {
                    ra.AbilityType = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), strSingleAbility[0]);
                }
                catch
                {
                }

                // The columns after the name are cooldown, effect duration, effect count and
                // effect percentage, with decimals read in invariant culture.
                ra.CoolDownDuration = System.Convert.ToSingle(strSingleAbility[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                ra.EffectDuration = System.Convert.ToSingle(strSingleAbility[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                ra.EffectCount = System.Convert.ToInt32(strSingleAbility[3].Trim());
                ra.EffectPercentage = System.Convert.ToSingle(strSingleAbility[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // Disable is set through the property, so the balance reset, which runs only for
                // Active, does not run.
                ra.Status = eAbilityStatus.Disable;

                m_abilityList.Add(ra);
            }
        }
    }

    public static List<RobotAbility> AbilityList
    {
        get
        {
            if (m_abilityList == null)
            {
                ReadAbilityData();
            }

            return m_abilityList;
        }
    }
}
