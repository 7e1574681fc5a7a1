/*
 * Models robot stats that grow through upgrade stages and a card bonus, and builds them from a
 * fixed-layout text asset. UpgradeData holds one stage's stat increment, its price, its delivery
 * time and a gem price for instant delivery. Stat adds the increments of the stages already
 * reached to a base value and scales the result by the card bonus; the stage setter and the bonus
 * setter both recompute from the base. RobotStats owns six Stats and combines their current or
 * maximum values, each scaled by its multiply factor, into ratings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UpgradeData
{
    private float m_upgradeValue;
    private GameCurrency m_price;
    private int m_instantPrice;
    private int m_deliveryDuration;

    /// <summary>
    /// Instant price is the gem equivalent of the gold cost plus the gem equivalent of the delivery
    /// duration. When the gold price is zero or negative, the instant price is 0 whatever the
    /// duration.
    /// </summary>
    public UpgradeData(float val, int gemPrice, int goldPrice, int socialCurrency, int duration)
    {
        m_upgradeValue = val;
        // The gem, gold and social amounts are passed to GameCurrency in that order, which differs
        // from this constructor's own parameter order.
        m_price = new GameCurrency(gemPrice, goldPrice, socialCurrency);
        m_deliveryDuration = duration;

        if (goldPrice > 0)
        {
            m_instantPrice = Utility.ConvertGoldToGems(goldPrice);
            m_instantPrice += Utility.ConvertTimeToGems(duration);
        }
        else
            m_instantPrice = 0;
    }

    public float UpgradeValue
    {
        get { return m_upgradeValue; }
    }

    public GameCurrency Price
    {
        get { return m_price; }
    }

    public int InstantPrice
    {
        get { return m_instantPrice; }
    }

    public int DeliveryDuration
    {
        get { return m_deliveryDuration; }
    }
}

/// <summary>
/// One upgradable stat; its base, upgraded and current values follow the rule described above
/// BaseValue.
/// </summary>
public class Stat
{
    float m_fBaseValue;
    float m_fUpgradedValue; //eg. min-max is 3-8,
    float m_fCurrentValue;
    /// <summary>
    /// Not used in any calculation inside Stat; RobotStats multiplies current or maximum values by
    /// it.
    /// </summary>
    float m_fMultiplyFactor;
    int m_upgradeStage;
    /// <summary>
    /// A fraction, not a percent: 0.1 scales values by 1.1.
    /// </summary>
    float m_cardBonusPercentage;
    /// <summary>
    /// MaxValue and FullUpgradeDiffValue sum the first MAX_UPGRADE entries of the upgrade list, so
    /// the list must hold at least that many (5 by default) or they throw.
    /// </summary>
    public float MAX_UPGRADE = 5;
    /// <summary>
    /// The entry at index n describes the upgrade from stage n to n+1: stage n sums entries 0 to
    /// n-1, and UpgradeStaticData returns entry n. Stats built by the numeric RobotStats
    /// constructors leave this list empty.
    /// </summary>
    List<UpgradeData> m_upgradeStaticDataList = new List<UpgradeData>();

    /// <summary>
    /// Starts at stage 0 with no card bonus, so upgraded and current values both equal the base.
    /// </summary>
    public Stat(float baseVal, float multiplyFactor = 1)
    {
        m_fBaseValue = baseVal;
        m_fUpgradedValue = m_fBaseValue;
        m_fCurrentValue = m_fUpgradedValue;
        m_upgradeStage = 0;
        m_fMultiplyFactor = multiplyFactor;
    }

    //eg. min-max is 3-8,
    //base value is min value, i.e., value during stage 0.
    //upgraded value is the value obtained after upgrade
    //current value is upgraded value with the card bonus
    public float BaseValue
    {
        get { return m_fBaseValue; }
    }

    public float MultiplyFactor
    {
        get { return m_fMultiplyFactor; }
    }

    public float UpgradedValue
    {
        get { return m_fUpgradedValue; }
    }

    public float CurrentValue
    {
        get { return m_fCurrentValue; }
    }

    /// <summary>
    /// Example: base 3, first five increments of 1 each and a bonus of 0.2 give (3 + 5) * 1.2 =
    /// 9.6. MultiplyFactor is not applied here; RobotStats applies it.
    /// </summary>
    public float MaxValue
    {
        get
        {
            float potValue = m_fBaseValue;
            //plus all upgrade
            for (int i = 0; i < MAX_UPGRADE; i++)
            {
                potValue += m_upgradeStaticDataList[i].UpgradeValue;
            }

            //multiply card percentage
            potValue = potValue * (1 + m_cardBonusPercentage);
            return potValue;
        }
    }

    /// <summary>
    /// The increment still left to reach the MAX_UPGRADE total, without card bonus. Example: base
    /// 3, five increments of 1 and an upgraded value of 5 at stage 2 give 8 - 5 = 3.
    /// </summary>
    public float FullUpgradeDiffValue
    {
        get 
        {
            float diffValue = m_fBaseValue;
            //plus all upgrade
            for (int i = 0; i < MAX_UPGRADE; i++)
            {
                diffValue += m_upgradeStaticDataList[i].UpgradeValue;
            }
            diffValue = diffValue - m_fUpgradedValue;
            return diffValue;
        }
    }
    

    public int UpgradeStage
    {
        get { return m_upgradeStage; }
        // Ignored entirely while the upgrade list is empty. Otherwise it recomputes from the base
        // by summing the first value entries, so value must not exceed the list count. Example:
        // base 3, increments 1 and 2, value 2 and bonus 0.1 give upgraded 6 and current 6.6.
        set
        {
            if (m_upgradeStaticDataList.Count > 0)
            {
                m_upgradeStage = value;
                m_fUpgradedValue = m_fBaseValue;
                for (int i = 0; i < m_upgradeStage; i++)
                {
                    m_fUpgradedValue += m_upgradeStaticDataList[i].UpgradeValue;
                }
                m_fCurrentValue = m_fUpgradedValue * (1 + m_cardBonusPercentage);
            }
        }
    }

    public List<UpgradeData> UpgradeStaticDataList
    {
        get { return m_upgradeStaticDataList; }
    }

    /// <summary>
    /// Returns the entry for the next upgrade from the current stage, or null when no upgrade data
    /// is loaded.
    /// </summary>
    public UpgradeData UpgradeStaticData
    {
        get
        {
            if (m_upgradeStaticDataList.Count > 0)
                return m_upgradeStaticDataList[m_upgradeStage];
            else
                return null;
        }
    }

    public float CardBonusPercentage
    {
        get { return m_cardBonusPercentage; }
    }

    /// <summary>
    /// Uses the same arithmetic as the UpgradeStage setter but also runs with an empty list, where
    /// the current value becomes base * (1 + val).
    /// </summary>
    public void SetCardBonusPercentage(float val)
    {
        m_cardBonusPercentage = val;

        //compute to update the new Upgradeded Value
        m_fUpgradedValue = m_fBaseValue;
        if (m_upgradeStaticDataList.Count > 0)
        {
            for (int i = 0; i < m_upgradeStage; i++)
            {
                m_fUpgradedValue += m_upgradeStaticDataList[i].UpgradeValue;
            }
        }

        m_fCurrentValue = m_fUpgradedValue * (1 + m_cardBonusPercentage);
    }

}

/// <summary>
/// The two numeric constructors create six Stats without upgrade data, so only the text-asset
/// constructor yields stats whose stage can change.
/// </summary>
public class RobotStats {

    Stat m_health;
    Stat m_lightDamage;
    Stat m_heavyDamage;
    Stat m_criticalHit;
    Stat m_speed;
    Stat m_revengeDamage;

    public RobotStats(float health, float lightDamage, float heavyDamage, float criticalHit, float speed, float revengeDamage)
    {
        m_health = new Stat(health, 1);
        m_lightDamage = new Stat(lightDamage, 1);
        m_heavyDamage = new Stat(heavyDamage, 1);
        m_criticalHit = new Stat(criticalHit, 1);
        m_speed = new Stat(speed, 1);
        m_revengeDamage = new Stat(revengeDamage, 1);
    }

    public RobotStats(float health, float lightDamage, float heavyDamage, float criticalHit, float speed, float revengeDamage,
        float healthMultiplier, float lightDamageMultiplier, float heavyDamageMultiplier, float criticalHitMultiplier, float speedMultiplier, float revengeDamageMultiplier)
    {
        m_health = new Stat(health, healthMultiplier);
        m_lightDamage = new Stat(lightDamage, lightDamageMultiplier);
        m_heavyDamage = new Stat(heavyDamage, heavyDamageMultiplier);
        m_criticalHit = new Stat(criticalHit, criticalHitMultiplier);
        m_speed = new Stat(speed, speedMultiplier);
        m_revengeDamage = new Stat(revengeDamage, revengeDamageMultiplier);
    }

    public RobotStats(TextAsset dataAssets)
    {
        string[] lines = dataAssets.text.Split('\n');

        //read base data 
        float healthBase = 0f, lightBase = 0f, heavyBase = 0f, speedBase = 0f;
        float revengeDamageBase = 0f, criticalHitBase = 0f;
        float healthMultiply = 1f, lightMultiply = 1f, heavyMultiply = 1f, speedMultiply = 1f;
        float revengeMultiply = 1f, criticalMultiply = 1f;
            
        // Shared cursor across all reads; it is reset to 22 before the upgrade rows.
        int couter = 10;
        string[] splitProcess = lines[couter].Trim().Split(',');		//health
        healthBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        healthMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        ++couter;
        splitProcess = lines[couter].Trim().Split(',');		//light damage
        lightBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        lightMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        ++couter;
        splitProcess = lines[couter].Trim().Split(',');		//heavy damage
        heavyBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        heavyMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        ++couter;
        splitProcess = lines[couter].Trim().Split(',');		//revenge damage
        revengeDamageBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        revengeMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        ++couter;
        splitProcess = lines[couter].Trim().Split(',');		//critical hit
        criticalHitBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        criticalMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        ++couter;
        splitProcess = lines[couter].Trim().Split(',');		//speed
        speedBase = Convert.ToSingle(splitProcess[0].Trim(), CultureInfo.InvariantCulture);
        speedMultiply = Convert.ToSingle(splitProcess[1].Trim(), CultureInfo.InvariantCulture);

        //read upgrade data

        int i = 0;
        float upgradeVal = 0;
        int durationVal = 0, goldAmount = 0, robotCurrencyAmount = 0;

        //health upgrade value
        couter = 22;
        // From index 22 come seven upgrade rows per stat, in the same order as the base rows
        // except that critical hit is built before revenge damage here; that is 42 lines in all,
        // ending at index 63.
        m_health = new Stat(healthBase, healthMultiply);
        for (i = 0; i < 7; ++i)
        {
            // Upgrade rows are not trimmed, unlike the base rows. Their columns are increment,
            // gold, duration and robot currency.
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            // Robot currency goes into the gem price slot and social currency is always 0, so
            // InstantPrice comes from the gold and duration columns only.
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);
            m_health.UpgradeStaticDataList.Add(data);
            ++couter;
        }

        //light damage upgrade value
        m_lightDamage = new Stat(lightBase, lightMultiply);
        for (i = 0; i < 7; ++i)
        {
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);
            m_lightDamage.UpgradeStaticDataList.Add(data);
            ++couter;
        }

        //heavy damage upgrade value
        m_heavyDamage = new Stat(heavyBase, heavyMultiply);
        for (i = 0; i < 7; ++i)
        {
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);
            m_heavyDamage.UpgradeStaticDataList.Add(data);
            ++couter;
        }


        //revenge damage upgrade value
        m_revengeDamage = new Stat(revengeDamageBase, revengeMultiply);
        for (i = 0; i < 7; ++i)
        {
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);
            m_revengeDamage.UpgradeStaticDataList.Add(data);
            ++couter;
        }

        //critical hit upgrade value
        m_criticalHit = new Stat(criticalHitBase, criticalMultiply);
        for (i = 0; i < 7; ++i)
        {
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);

            m_criticalHit.UpgradeStaticDataList.Add(data);

            ++couter;
        }


        //speed upgrade value
        m_speed = new Stat(speedBase, speedMultiply);
        for (i = 0; i < 7; ++i)
        {
            splitProcess = lines[couter].Split(',');

            upgradeVal = System.Convert.ToSingle(splitProcess[0], CultureInfo.InvariantCulture);
            goldAmount = System.Convert.ToInt32(splitProcess[1]);
            durationVal = System.Convert.ToInt32(splitProcess[2]);
            robotCurrencyAmount = System.Convert.ToInt32(splitProcess[3]);
            UpgradeData data = new UpgradeData(upgradeVal, robotCurrencyAmount, goldAmount, 0, durationVal);
            m_speed.UpgradeStaticDataList.Add(data);
            ++couter;
        }
        
    }

	public Stat Health
    {
        get { return m_health; }
    }

    public Stat LightDamage
    {
        get { return m_lightDamage; }
    }

    public Stat HeavyDamage
    {
        get { return m_heavyDamage; }
    }

    public Stat CriticalHit
    {
        get { return m_criticalHit; }
    }

    public Stat Speed
    {
        get { return m_speed; }
    }

    public Stat RevengeDamage
    {
        get { return m_revengeDamage; }
    }

    /// <summary>
    /// CurrentValue already includes the card bonus; only the multiply factor is applied here.
    /// </summary>
    public float HealthWithMultiplier
    {
        get
        {
            return m_health.CurrentValue * m_health.MultiplyFactor;
        }
    }

    public float LightDamageWithMultiplier
    {
        get
        {
            return m_lightDamage.CurrentValue * m_lightDamage.MultiplyFactor;
        }
    }

    public float HeavyDamageWithMultiplier
    {
        get
        {

            return m_heavyDamage.CurrentValue * m_heavyDamage.MultiplyFactor;
        }
    }

    /// <summary>
    /// Rounded sum of all six current values, each times its factor. Example: a weighted total of
    /// 120.5 becomes 120, since Mathf.Round rounds halves to the even number.
    /// </summary>
    public float Rating
    {
        get
        {
            float rating = Mathf.Round(m_health.CurrentValue * m_health.MultiplyFactor
                + m_lightDamage.CurrentValue * m_lightDamage.MultiplyFactor
                + m_heavyDamage.CurrentValue * m_heavyDamage.MultiplyFactor
                + m_revengeDamage.CurrentValue * m_revengeDamage.MultiplyFactor 
                + m_criticalHit.CurrentValue * m_criticalHit.MultiplyFactor
                + m_speed.CurrentValue * m_speed.MultiplyFactor);
            return rating;
        }
    }

    /// <summary>
    /// Total stages reached across all six stats, returned as a float; it is 0 for stats built
    /// without upgrade data.
    /// </summary>
    public float UpgradeCount
    {
        get
        {
            return (m_health.UpgradeStage + m_lightDamage.UpgradeStage + m_heavyDamage.UpgradeStage
                + m_revengeDamage.UpgradeStage + m_criticalHit.UpgradeStage + m_speed.UpgradeStage);
        }
    }

    /// <summary>
    /// The same sum as Rating but using each MaxValue, so it needs every stat to hold at least
    /// MAX_UPGRADE upgrade entries, as only the text-asset constructor provides.
    /// </summary>
    public float MaxRating
    {
        get
        {
            return Mathf.Round(
                m_health.MaxValue * m_health.MultiplyFactor
                + m_lightDamage.MaxValue * m_lightDamage.MultiplyFactor
                + m_heavyDamage.MaxValue * m_heavyDamage.MultiplyFactor
                + m_revengeDamage.MaxValue * m_revengeDamage.MultiplyFactor 
                + m_criticalHit.MaxValue * m_criticalHit.MultiplyFactor
                + m_speed.MaxValue * m_speed.MultiplyFactor);
        }
    }



}
