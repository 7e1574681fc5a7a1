/*
 * Keeps the player's stock of five buff kinds, each with an owned count and an equip status, on
 * top of a catalog loaded from the "data/buff" text resource. The constructor fills the catalog
 * first and then restores counts, statuses and the intro flag through CustomPlayerPref, and every
 * property setter writes its new value back at once. Shop and loadout code select a kind through
 * BuffType and then call BuyBuff, EquipBuff or UnEquipBuff, which act on that kind only.
 * ResetAllBuffs spends one charge of each equipped buff, and the Get lookups read catalog rows by
 * kind.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
public class BuffManager
{
    /// <summary>
    /// Saved-state keys for how many charges of each buff kind the player owns.
    /// </summary>
    const string Key_NumberHealthBuff       = "NumberHealthBuff";
    const string Key_NumberLightAttackBuff  = "NumberLightAttackBuff";
    const string Key_NumberHeavyAttackBuff  = "NumberHeavyAttackBuff";
    const string Key_NumberAbilityBuff      = "NumberAbilityBuff";
    const string Key_NumberRevengeBuff      = "NumberRevengeBuff";

    /// <summary>
    /// Saved-state keys for each kind's eBuffStatus, stored as its int value.
    /// </summary>
    const string Key_HealthBuffStatus       = "HealthBuffStatus";
    const string Key_LightAttackBuffStatus  = "LightAttackBuffStatus";
    const string Key_HeavyAttackBuffStatus  = "HeavyAttackBuffStatus";
    const string Key_AbilityBuffStatus      = "AbilityBuffStatus";
    const string Key_RevengeBuffStatus      = "RevengeBuffStatus";

    /// <summary>
    /// Created on the first read of Instance and kept for the rest of the run.
    /// </summary>
    private static BuffManager m_instance;

    private int m_numHealthBuff;
    private int m_numLightAttackBuff;
    private int m_numHeavyAttackBuff;
    private int m_numAbilityBuff;
    private int m_numRevengeBuff;

    private eBuffStatus m_healthBuffStatus;
    private eBuffStatus m_lightAttackBuffStatus;
    private eBuffStatus m_heavyAttackBuffStatus;
    private eBuffStatus m_abilityBuffStatus;
    private eBuffStatus m_revengeBuffStatus;

    /// <summary>
    /// Catalog rows in file order; the Get lookups and BuyBuff take the first row whose BuffType
    /// matches, so a later duplicate row for a kind is never read.
    /// </summary>
    private List<BuffData> m_buffData;
    /// <summary>
    /// The kind that BuyBuff, EquipBuff and UnEquipBuff act on; callers must set it before each
    /// call, since those methods read it instead of taking a parameter.
    /// </summary>
    private eBuffType m_buffType;
    /// <summary>
    /// Persisted as 0 or 1 under the key "BuffPurchasedTut".
    /// </summary>
    private bool m_bIsBuffIntroduced = false;
    
    private BuffManager()
    {
        ReadTextFile();
        ReadBuffData();
    }

    private void ReadTextFile()
    {
        // Built fresh here, so the list holds only the rows from this one load.
        m_buffData = new List<BuffData>();

        TextAsset bindata = (TextAsset)Resources.Load("data/buff");
        // Splitting on '\n' alone leaves any '\r' at line ends; the Trim on each field strips it.
        string[] data = bindata.text.Split(new char[] { '\n' });


        foreach (string line in data)
        {
            // Ignore comment lines
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }
            // Each row needs at least five comma-separated fields (kind name, product id, count,
            // gem price, effect percent); fewer throws IndexOutOfRangeException.
            string[] trimLine = line.Split(new char[] { ',' });

            // The first field must be an eBuffType member name or number; Enum.Parse throws on
            // anything else, so one bad row stops the whole load.
            eBuffType buffType = (eBuffType)(int)System.Enum.Parse(typeof(eBuffType), trimLine[0].Trim());

            string buffProductID    = trimLine[1].Trim();
            int buffCount           = int.Parse(trimLine[2].Trim());
            int buffPriceInGems     = int.Parse(trimLine[3].Trim());
            // Parsed with the invariant culture so "12.5" reads the same on every device locale;
            // the int fields above use the current culture.
            float buffEffectInPerc  = float.Parse(trimLine[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);

            // BuffData divides the percent by 100, so a file value of 25 is stored as 0.25.
            BuffData buffData = new BuffData(buffType, buffProductID, buffCount,buffPriceInGems, buffEffectInPerc);
            m_buffData.Add(buffData); 
        }
    }

    private void ReadBuffData()
    {
        // A key found in no store falls back to 0 charges and to status value 0.
        m_numHealthBuff         = CustomPlayerPref.GetInt(Key_NumberHealthBuff, 0);
        m_numLightAttackBuff    = CustomPlayerPref.GetInt(Key_NumberLightAttackBuff, 0);
        m_numHeavyAttackBuff    = CustomPlayerPref.GetInt(Key_NumberHeavyAttackBuff, 0);
        m_numAbilityBuff        = CustomPlayerPref.GetInt(Key_NumberAbilityBuff, 0);
        m_numRevengeBuff        = CustomPlayerPref.GetInt(Key_NumberRevengeBuff, 0);

        m_healthBuffStatus      = (eBuffStatus)CustomPlayerPref.GetInt(Key_HealthBuffStatus, 0);
        m_lightAttackBuffStatus = (eBuffStatus)CustomPlayerPref.GetInt(Key_LightAttackBuffStatus, 0);
        m_heavyAttackBuffStatus = (eBuffStatus)CustomPlayerPref.GetInt(Key_HeavyAttackBuffStatus, 0);
        m_abilityBuffStatus     = (eBuffStatus)CustomPlayerPref.GetInt(Key_AbilityBuffStatus, 0);
        m_revengeBuffStatus     = (eBuffStatus)CustomPlayerPref.GetInt(Key_RevengeBuffStatus, 0);
        
        // The field's current value, false, is the fallback, so a fresh install reads 0 and the
        // flag stays false.
        int storedBuffIntroduced = CustomPlayerPref.GetInt("BuffPurchasedTut", Convert.ToInt32(m_bIsBuffIntroduced));
        m_bIsBuffIntroduced = Convert.ToBoolean(storedBuffIntroduced);
    }

    /// <summary>
    /// Builds the manager lazily, so the catalog and saved state are loaded on the first access
    /// only.
    /// </summary>
    public static BuffManager Instance
    {
        get
        {
          if (m_instance == null)
          {
            m_instance = new BuffManager();
          }

          return m_instance;
        }
    }

    /// <summary>
    /// The setter saves right away, so the flag survives restarts.
    /// </summary>
    public bool IsBuffIntroduced
    {
        get { return m_bIsBuffIntroduced; }
        set 
        { 
            m_bIsBuffIntroduced = value;
            CustomPlayerPref.SetInt("BuffPurchasedTut", Convert.ToInt32(m_bIsBuffIntroduced));
        }
    }

    /// <summary>
    /// The setter persists the raw value with no clamping; ResetAllBuffs is where a count is
    /// floored at 0.
    /// </summary>
    public int NumberHealthBuff
    {
        get { return m_numHealthBuff; }
        set 
        {
            m_numHealthBuff = value;
            CustomPlayerPref.SetInt(Key_NumberHealthBuff, m_numHealthBuff);
        }
    }

    public int NumberLightAttackBuff
    {
        get { return m_numLightAttackBuff; }
        set 
        {
            m_numLightAttackBuff = value;
            CustomPlayerPref.SetInt(Key_NumberLightAttackBuff, m_numLightAttackBuff);
        }
    }

    public int NumberHeavyAttackBuff
    {
        get { return m_numHeavyAttackBuff; }
        set 
        {
            m_numHeavyAttackBuff = value;
            CustomPlayerPref.SetInt(Key_NumberHeavyAttackBuff, m_numHeavyAttackBuff);
        }
    }

    public int NumberAbilityBuff
    {
        get { return m_numAbilityBuff; }
        set 
        {
            m_numAbilityBuff = value;
            CustomPlayerPref.SetInt(Key_NumberAbilityBuff, m_numAbilityBuff);
        }
    }

    public int NumberRevengeBuff
    {
        get { return m_numRevengeBuff; }
        set 
        {
            m_numRevengeBuff = value;
            CustomPlayerPref.SetInt(Key_NumberRevengeBuff, m_numRevengeBuff);
        }
    }


    /// <summary>
    /// Status setters save the enum as an int under the matching key, and ReadBuffData casts it
    /// back the same way.
    /// </summary>
    public eBuffStatus HealthBuffStatus
    {
        get { return m_healthBuffStatus; }
        set 
        {
            m_healthBuffStatus = value; 
            CustomPlayerPref.SetInt(Key_HealthBuffStatus, (int)m_healthBuffStatus);
        }
    }

    public eBuffStatus LightAttackBuffStatus
    {
        get { return m_lightAttackBuffStatus; }
        set 
        {
            m_lightAttackBuffStatus = value;
            CustomPlayerPref.SetInt(Key_LightAttackBuffStatus, (int)m_lightAttackBuffStatus);
        }
    }

    public eBuffStatus HeavyAttackBuffStatus
    {
        get { return m_heavyAttackBuffStatus; }
        set 
        {
            m_heavyAttackBuffStatus = value;
            CustomPlayerPref.SetInt(Key_HeavyAttackBuffStatus, (int)m_heavyAttackBuffStatus);
        }
    }

    public eBuffStatus AbilityBuffStatus
    {
        get { return m_abilityBuffStatus; }
        set 
        {
            m_abilityBuffStatus = value;
            CustomPlayerPref.SetInt(Key_AbilityBuffStatus, (int)m_abilityBuffStatus);
        }
    }

    public eBuffStatus RevengeBuffStatus
    {
        get { return m_revengeBuffStatus; }
        set 
        {
            m_revengeBuffStatus = value;
            CustomPlayerPref.SetInt(Key_RevengeBuffStatus, (int)m_revengeBuffStatus);
        }
    }

    /// <summary>
    /// For each kind marked Equipped, spends one charge; kinds not equipped are untouched. Example:
    /// 3 charges equipped become 2 charges NotEquipped, and 1 charge becomes 0 with status Buy. An
    /// equipped count of 0 drops to -1 and is then set back to 0 with status Buy. Every step goes
    /// through the setters, so each intermediate value is also saved.
    /// </summary>
    public void ResetAllBuffs()
    {
        if (HealthBuffStatus == eBuffStatus.Equipped)
        {
            NumberHealthBuff--;
            // A count that was already 0 or below also lands here, so no count stays negative
            // after this method.
            if (NumberHealthBuff <= 0)
            {
                NumberHealthBuff = 0;
                HealthBuffStatus = eBuffStatus.Buy;
            }
            else
            {
                HealthBuffStatus = eBuffStatus.NotEquipped;
            }
        }

        if (LightAttackBuffStatus == eBuffStatus.Equipped)
        {
            NumberLightAttackBuff--;
            if (NumberLightAttackBuff <= 0)
            {
                NumberLightAttackBuff = 0;
                LightAttackBuffStatus = eBuffStatus.Buy;
            }
            else
            {
                LightAttackBuffStatus = eBuffStatus.NotEquipped;
            }
        }

        if (HeavyAttackBuffStatus == eBuffStatus.Equipped)
        {
            NumberHeavyAttackBuff--;
            if (NumberHeavyAttackBuff <= 0)
            {
                NumberHeavyAttackBuff = 0;
                HeavyAttackBuffStatus = eBuffStatus.Buy;
            }
            else
            {
                HeavyAttackBuffStatus = eBuffStatus.NotEquipped;
            }
        }

        if (AbilityBuffStatus == eBuffStatus.Equipped)
        {
            NumberAbilityBuff--;
            if (NumberAbilityBuff <= 0)
            {
                NumberAbilityBuff = 0;
                AbilityBuffStatus = eBuffStatus.Buy;
            }
            else
            {
                AbilityBuffStatus = eBuffStatus.NotEquipped;
            }
        }

        if (RevengeBuffStatus == eBuffStatus.Equipped)
        {
            NumberRevengeBuff--;
            if (NumberRevengeBuff <= 0)
            {
                NumberRevengeBuff = 0;
                RevengeBuffStatus = eBuffStatus.Buy;
            }
            else
            {
                RevengeBuffStatus = eBuffStatus.NotEquipped;
            }
        }
    }


    /// <summary>
    /// Plain field access with no saving, so the selection is not kept across restarts and starts
    /// at the enum's zero value.
    /// </summary>
    public eBuffType BuffType
    {
        get { return m_buffType; }
        set { m_buffType = value; }
    }

    public List<BuffData> BuffDataList
    {
        get { return m_buffData; }
    }

    /// <summary>
    /// Adds one catalog pack (the row's BuffCount) to the selected kind's owned charges and marks
    /// it Equipped; for example, owning 2 with a pack size of 3 leaves 5. No gem price is taken
    /// here. A kind missing from the catalog makes FindIndex return -1 and the indexer throw before
    /// anything changes, and a BuffType matching no case does nothing.
    /// </summary>
    public void BuyBuff()
    {
        int i = 0;
        switch(BuffType)
        {
            case eBuffType.Health:
                i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == eBuffType.Health; });
                NumberHealthBuff += BuffDataList[i].BuffCount;
                HealthBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.LightAttack:
                i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == eBuffType.LightAttack; });
                NumberLightAttackBuff += BuffDataList[i].BuffCount;
                LightAttackBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.HeavyAttack:
                i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == eBuffType.HeavyAttack; });
                NumberHeavyAttackBuff += BuffDataList[i].BuffCount;
                HeavyAttackBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.Ability:
                i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == eBuffType.Ability; });
                NumberAbilityBuff += BuffDataList[i].BuffCount;
                AbilityBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.Revenge:
                i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == eBuffType.Revenge; });
                NumberRevengeBuff += BuffDataList[i].BuffCount;
                RevengeBuffStatus = eBuffStatus.Equipped;
                break;
        }
    }

    /// <summary>
    /// Only the status changes; the owned count is neither checked nor changed.
    /// </summary>
    public void EquipBuff()
    {
        switch (BuffType)
        {
            case eBuffType.Health:
                HealthBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.LightAttack:
                LightAttackBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.HeavyAttack:
                HeavyAttackBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.Ability:
                AbilityBuffStatus = eBuffStatus.Equipped;
                break;

            case eBuffType.Revenge:
                RevengeBuffStatus = eBuffStatus.Equipped;
                break;
        }
    }

    /// <summary>
    /// Sets NotEquipped and leaves the charges as they are, whatever the count.
    /// </summary>
    public void UnEquipBuff()
    {
        switch (BuffType)
        {
            case eBuffType.Health:
                HealthBuffStatus = eBuffStatus.NotEquipped;
                break;

            case eBuffType.LightAttack:
                LightAttackBuffStatus = eBuffStatus.NotEquipped;
                break;

            case eBuffType.HeavyAttack:
                HeavyAttackBuffStatus = eBuffStatus.NotEquipped;
                break;

            case eBuffType.Ability:
                AbilityBuffStatus = eBuffStatus.NotEquipped;
                break;

            case eBuffType.Revenge:
                RevengeBuffStatus = eBuffStatus.NotEquipped;
                break;
        }
    }

    /// <summary>
    /// Returns the catalog pack size for the kind, not how many charges the player owns; those come
    /// from the Number properties.
    /// </summary>
    public int GetNumberBuff(eBuffType buffType)
    {
        int i = 0;
        // FindIndex returns -1 when no row has this kind, and indexing with -1 throws
        // ArgumentOutOfRangeException; the same holds for the three lookups below.
        i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == buffType; });

        return BuffDataList[i].BuffCount;
    }

    public string GetProductID(eBuffType buffType)
    {
        int i =  BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == buffType; });
        return BuffDataList[i].BuffProductID;
    }

    public int GetBuffPrice(eBuffType buffType)
    {
        int i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == buffType; });

        return BuffDataList[i].BuffPriceInGems;
    }

    /// <summary>
    /// The value is already a fraction, for example 0.25 for a file entry of 25.
    /// </summary>
    public float GetBuffEffectValue(eBuffType buffType)
    {
        int i = BuffDataList.FindIndex(delegate(BuffData a) { return a.BuffType == buffType; });

        return BuffDataList[i].BuffEffectInPercentage;
    }


}
