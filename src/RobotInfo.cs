/*
 * Describes one robot by reading its line-based text file under data/robot/ and wrapping the
 * values in stats, price and ability objects. The file is read by fixed entry positions: name,
 * generation, faction, capsule radius and scale at 0–4; price and delivery time at 5–8; max energy
 * at 9; six stat lines at 10–15, which RobotStats handles; then state-manager data name, shadow
 * scale, unlock level, common ability, unique ability and the rating that unlocks it at 16–21.
 * Each constructor ends by comparing the stats' rating with that threshold, so upgrade stages and
 * card bonuses must be applied before that check for it to see them.
 */
using UnityEngine;


public class RobotInfo
{
    private const string Key_OwnedRobotCount = "OwnedRobotCount";

    private string m_strName;
    private string m_strFaction;
    private string m_strGeneration;

    private float m_fCapsuleRadius; //capsule collider radius
    private float m_fScaleMultipler; //the multiplier next to robot prefab scale
    private float m_factionAdvantage;

    private int m_unlockLevel;

    private string m_stateManagerDataName;
    private RobotStats m_stats;
    private GameCurrency m_price;
    private int m_iDeliveryDuration;
    private int m_instantBuyPrice;
    private int m_maxEnergy;
    private int m_currentEnergy;
    private RobotAbility m_commonAbility;
    private RobotAbility m_uniqueAbility;
    private int m_ratingToUnlockUniqueAbility;
    private float m_blobShadowScale;

    /// <summary>
    /// Reads every field through ReadRobotData, including price, delivery time and instant-buy
    /// cost, then runs the unique-ability check.
    /// </summary>
    public RobotInfo(string name)
    {
        name = name.Trim();

        TextAsset robotData = (TextAsset)Resources.Load("data/robot/" + name);

        ReadRobotData(robotData);

        ChangeAbilityStatus();
    }

    /// <summary>
    /// Builds a robot whose six base stats come from the arguments rather than the file. From the
    /// file it takes identity, the critical-hit and speed ranges, and the ability data. Price, max
    /// energy, delivery duration and instant-buy price are not assigned, so they keep their
    /// defaults: a null price and zeros.
    /// </summary>
    public RobotInfo(string name, float health, float lightDamage, float heavyDamage, float criticalHit, float speed, float revengeDamage)
    {
        m_strName = name.Trim();

        // The trimmed name is used for the resource path, as in the other constructors.
        TextAsset robotData = (TextAsset)Resources.Load("data/robot/" + m_strName);
        string[] str = robotData.text.Split('\n');

        int i = 0;
        // Replaces the trimmed argument with the name stored in the file's first entry.
        m_strName = str[i].Trim(); i++;
        m_strGeneration = str[i].Trim(); i++;
        m_strFaction = str[i].Trim(); i++;
        m_fCapsuleRadius = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_fScaleMultipler = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;

        float criticalHitStart = 0;
        float criticalHitIncrementPerUpgrade = 0;
        float criticalHitEnd = 0;
        float speedStart = 0;
        float speedIncrementPerUpgrade = 0;
        float speedEnd = 0;

        // Entries 10–15 are comma-separated, and only the second field of each is used.
        i = 10;
        string[] strPrice = str[i].Trim().Split(','); criticalHitStart =  System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        strPrice = str[i].Trim().Split(','); criticalHitIncrementPerUpgrade = System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        strPrice = str[i].Trim().Split(','); criticalHitEnd = System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        // Entry 13 holds the speed end and entry 14 the speed start, so these reads do not follow
        // the order of the locals declared above.
        strPrice = str[i].Trim().Split(','); speedEnd = System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        strPrice = str[i].Trim().Split(','); speedStart = System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        strPrice = str[i].Trim().Split(','); speedIncrementPerUpgrade = System.Convert.ToSingle(strPrice[1].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        
        m_stats = new RobotStats(health,lightDamage,heavyDamage,criticalHit,speed,revengeDamage,criticalHitStart, criticalHitIncrementPerUpgrade, criticalHitEnd, speedStart, speedIncrementPerUpgrade, speedEnd);

        // Jumps to entry 16 explicitly, because the stat entries are skipped by position rather
        // than by counting.
        i = 16;
        m_stateManagerDataName = str[i].Trim(); i++;
        m_blobShadowScale = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_unlockLevel = System.Convert.ToInt32(str[i].Trim()); i++;

        //ability
        eRobotAbility ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        // Copying keeps this robot's status changes off the shared table entry. The parsed enum
        // value must be a valid index into AbilityList.
        m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        // The common ability starts Inactive. The unique one keeps its copied status, Disable as
        // loaded, until ChangeAbilityStatus lifts it.
        m_commonAbility.Status = eAbilityStatus.Inactive;

        ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_ratingToUnlockUniqueAbility = System.Convert.ToInt32(str[i].Trim()); i++;

        ChangeAbilityStatus();
    }

    /// <summary>
    /// Loads like ReadRobotData but sets a zero price and a zero instant-buy cost, and reads max
    /// energy directly from entry 9, skipping the price and delivery entries. The bool argument is
    /// not read.
    /// </summary>
    protected RobotInfo(string name, bool drived)
    {
        name = name.Trim();

        TextAsset robotData = (TextAsset)Resources.Load("data/robot/" + name);
        string[] str = robotData.text.Split('\n');

        int i = 0;
        m_strName = str[i].Trim(); i++;
        m_strGeneration = str[i].Trim(); i++;
        m_strFaction = str[i].Trim(); i++;
        m_fCapsuleRadius = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_fScaleMultipler = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;

        // price
        m_price = new GameCurrency(0, 0, 0);
        m_instantBuyPrice = 0;
        
        i = 9;
        m_maxEnergy = System.Convert.ToInt32(str[i].Trim());
        
        // RobotStats reads the stat entries itself from the same text asset.
        m_stats = new RobotStats(robotData);

        i = 16;
        m_stateManagerDataName = str[i].Trim(); i++;
        m_blobShadowScale = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_unlockLevel = System.Convert.ToInt32(str[i].Trim()); i++;

        //ability
        eRobotAbility ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_commonAbility.Status = eAbilityStatus.Inactive;

        ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_ratingToUnlockUniqueAbility = System.Convert.ToInt32(str[i].Trim()); i++;

        ChangeAbilityStatus();
    }

    /// <summary>
    /// Loads the robot like the protected constructor, then applies saved upgrade stages and card
    /// bonuses. The ability check runs after these are applied, so it uses the rating after
    /// upgrades.
    /// </summary>
    public RobotInfo(string name, int healthUpgradeStage, int lightDamageUpgradeStage, int heavyDamageUpgradeStage, int criticalHitUpgradeStage, int speedUpgradeStage, int revengeDamageUpgradeStage,
        float healthCardBonus, float lightDamageCardBonus, float heavyDamageCardBonus, float criticalHitCardBonus, float speedCardBonus, float revengeDamageCardBonus)
    {
        name = name.Trim();

        TextAsset robotData = (TextAsset)Resources.Load("data/robot/" + name);
        string[] str = robotData.text.Split('\n');

        int i = 0;
        m_strName = str[i].Trim(); i++;
        m_strGeneration = str[i].Trim(); i++;
        m_strFaction = str[i].Trim(); i++;
        m_fCapsuleRadius = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_fScaleMultipler = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;

        // price
        m_price = new GameCurrency(0, 0, 0);
        m_instantBuyPrice = 0;

        i = 9;
        m_maxEnergy = System.Convert.ToInt32(str[i].Trim());

        m_stats = new RobotStats(robotData);

        i = 16;
        m_stateManagerDataName = str[i].Trim(); i++;
        m_blobShadowScale = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_unlockLevel = System.Convert.ToInt32(str[i].Trim()); i++;

        //ability
        eRobotAbility ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_commonAbility.Status = eAbilityStatus.Inactive;

        ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_ratingToUnlockUniqueAbility = System.Convert.ToInt32(str[i].Trim()); i++;

        // Stages are set before card bonuses, and both are set before ChangeAbilityStatus, so the
        // rating it compares includes the upgrades.
        m_stats.Health.UpgradeStage = healthUpgradeStage;
        m_stats.LightDamage.UpgradeStage = lightDamageUpgradeStage;
        m_stats.HeavyDamage.UpgradeStage = heavyDamageUpgradeStage;
        m_stats.CriticalHit.UpgradeStage = criticalHitUpgradeStage;
        m_stats.Speed.UpgradeStage = speedUpgradeStage;
        m_stats.RevengeDamage.UpgradeStage = revengeDamageUpgradeStage;

        m_stats.Health.SetCardBonusPercentage(healthCardBonus);
        m_stats.LightDamage.SetCardBonusPercentage(lightDamageCardBonus);
        m_stats.HeavyDamage.SetCardBonusPercentage(heavyDamageCardBonus);
        m_stats.CriticalHit.SetCardBonusPercentage(criticalHitCardBonus);
        m_stats.Speed.SetCardBonusPercentage(speedCardBonus);
        m_stats.RevengeDamage.SetCardBonusPercentage(revengeDamageCardBonus);

        ChangeAbilityStatus();
    }

    protected void ChangeAbilityStatus()
    {
        // Only ever moves the unique ability to Inactive and never sets it back. Example: with a
        // threshold of 40, a rating of 45 makes it Inactive, and a rating of 30 leaves the copied
        // status.
        if (m_stats.Rating >= m_ratingToUnlockUniqueAbility)
        {
            m_uniqueAbility.Status = eAbilityStatus.Inactive;
        }
    }

    private void ReadRobotData(TextAsset robotData)
    {
        string[] str = robotData.text.Split('\n');

        // Reads the identity entries 0–4 in the same order as the constructors.
        int i = 0;
        m_strName = str[i].Trim(); i++;
        m_strGeneration = str[i].Trim(); i++;
        m_strFaction = str[i].Trim(); i++;
        m_fCapsuleRadius = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_fScaleMultipler = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        int gold = 0;
        int gems = 0;
        int equipment = 0;

        // A parse failure stops at the failing entry, leaving the remaining values at 0 and i
        // pointing at that entry. When all four parse, i ends at 9, the entry the other
        // constructors use for max energy.
        try
        {
            // The file gives gems before gold, while GameCurrency below takes gold first.
            gems = System.Convert.ToInt32(str[i].Trim()); i++;
            gold = System.Convert.ToInt32(str[i].Trim()); i++;
            equipment = System.Convert.ToInt32(str[i].Trim()); i++;
            m_iDeliveryDuration = System.Convert.ToInt32(str[i].Trim()); i++;
        }
        catch
        {
            // until equipment and delivery duration is set doing try catch
        }

        m_price = new GameCurrency(gold, gems, equipment);
        // Adds the result of Utility.ConvertGoldToGems on the gems value to the result of
        // Utility.ConvertTimeToGems on the delivery duration.
        m_instantBuyPrice = Utility.ConvertGoldToGems(gems);
        m_instantBuyPrice += Utility.ConvertTimeToGems(m_iDeliveryDuration);
        // Max energy is read from whichever entry i points to after the price block.
        m_maxEnergy = System.Convert.ToInt32(str[i].Trim()); i++;
        m_stats = new RobotStats(robotData);

        i = 16;
        m_stateManagerDataName = str[i].Trim(); i++;
        m_blobShadowScale = System.Convert.ToSingle(str[i].Trim(), System.Globalization.CultureInfo.InvariantCulture); i++;
        m_unlockLevel = System.Convert.ToInt32(str[i].Trim()); i++;

        //ability
        eRobotAbility ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_commonAbility.Status = eAbilityStatus.Inactive;

        ability = (eRobotAbility)System.Enum.Parse(typeof(eRobotAbility), str[i].Trim()); i++;
        m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)ability]);
        m_ratingToUnlockUniqueAbility = System.Convert.ToInt32(str[i].Trim()); i++;
    }

    //*******************************************************************public properties*******************************************************************************
    public string Name
    {
        get
        {
            return m_strName;
        }
    }

    public string Generation
    {
        get
        {
            return m_strGeneration;
        }
    }

    /// <summary>
    /// Upper-cases the stored generation and parses it on every read. Enum.Parse throws if the
    /// result names no eGenerationType member.
    /// </summary>
    public eGenerationType GenerationType
    {
        get
        {
            return (eGenerationType)System.Enum.Parse(typeof(eGenerationType), m_strGeneration.ToUpper());
        }
    }

    public string Faction
    {
        get
        {
            return m_strFaction;
        }
    }


    public float CapsuleRadius
    {
        get
        {
            return m_fCapsuleRadius;
        }
    }

    public float ScaleMultipler
    {
        get { return m_fScaleMultipler; }
    }

    public RobotStats Stats
    {
        get
        {
            return m_stats;
        }
    }

    public GameCurrency Price
    {
        get
        {
            return m_price;
        }
    }

    public int InstantBuyPrice
    {
        get
        {
            return m_instantBuyPrice;
        }
    }

    public int DeliveryDuration
    {
        get
        {
            return m_iDeliveryDuration;
        }
    }

    /// <summary>
    /// Adds the gem price of every remaining upgrade step for the six stats, from each stat's
    /// current stage up to its MAX_UPGRADE. Example: remaining steps costing 10, 20 and 30 give 60;
    /// a fully upgraded robot gives 0.
    /// </summary>
    public  int FullyUpgradePrice
    {
        get
        {
            int upgradeCount = 0;
            int gems = 0;
            
            for (int index = m_stats.Health.UpgradeStage; index < m_stats.Health.MAX_UPGRADE; index++)
            {
                gems += m_stats.Health.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            for (int index = m_stats.LightDamage.UpgradeStage; index < m_stats.LightDamage.MAX_UPGRADE; index++)
            {
                gems += m_stats.LightDamage.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            for (int index = m_stats.HeavyDamage.UpgradeStage; index < m_stats.HeavyDamage.MAX_UPGRADE; index++)
            {
                gems += m_stats.HeavyDamage.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            for (int index = m_stats.CriticalHit.UpgradeStage; index < m_stats.CriticalHit.MAX_UPGRADE; index++)
            {
                gems += m_stats.CriticalHit.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            for (int index = m_stats.Speed.UpgradeStage; index < m_stats.Speed.MAX_UPGRADE; index++)
            {
                gems += m_stats.Speed.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            for (int index = m_stats.RevengeDamage.UpgradeStage; index < m_stats.RevengeDamage.MAX_UPGRADE; index++)
            {
                gems += m_stats.RevengeDamage.UpgradeStaticDataList[index].Price.Gems;
                upgradeCount++;
            }

            // More than one remaining step earns a 20% discount, and the cast truncates: 60
            // becomes 48 and 17 becomes 13, while a single step costing 25 stays 25.
            if (upgradeCount > 1)
                gems = (int)(gems * 0.8f);

            return gems;
        }
    }

    public int UnlockLevel
    {
        get
        {
            return m_unlockLevel;
        }
    }

    public RobotAbility CommonAbility
    {
        get
        {
            return m_commonAbility;
        }
    }

    public RobotAbility UniqueAbility
    {
        get
        {
            return m_uniqueAbility;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return m_maxEnergy;
        }
    }

    public int RatingToUnlcokUniqueAbility
    {
        get
        {
            return m_ratingToUnlockUniqueAbility;
        }
    }

    /// <summary>
    /// Returns max energy; because the property is virtual, a derived class can report a different
    /// value.
    /// </summary>
    public virtual int CurrentEnergy
    {
        get
        {
            return m_maxEnergy;
        }
    }

    public string StateManagerDataName
    {
        get
        {
            return m_stateManagerDataName;
        }
    }

    public float BlobShadowScale
    {
        get
        {
            return m_blobShadowScale;
        }
    }

    //*******************************************************************public methods*******************************************************************************
    public void ApplySupportCard()
    {
        // Card bonuses for this robot's name are fetched from SupportCardManager for health,
        // light, heavy and revenge damage only.
        m_stats.Health.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.HEALTH));
        m_stats.LightDamage.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.LIGHTDAMAGE));
        m_stats.HeavyDamage.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.HEAVYDAMAGE));
        m_stats.RevengeDamage.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.REVENGEDAMAGE));

        // Reruns the unique-ability check, so a rating raised by the cards can unlock the unique
        // ability.
        ChangeAbilityStatus();
    }



}
