/*
 * Holds one gem bundle's store entry: a name, a product ID for the regular purchase and one for an
 * offer, and base, bonus and percentage amounts plus an offer percentage. The constructor sets
 * every value once, and the getters only read them.
 */
using UnityEngine;

public class GemsData {

    private string m_sGemsBundleName;
    private string m_sGemsProductID;

    private int m_iGemsBaseValue;
    private int m_iGemsPercentageValue;
    private int m_iGemsBonusValue;

    private string m_sGemOfferProductID;
    private int m_iGemsOfferPercentageValue;

    /// <summary>
    /// Stores the arguments exactly as given, with no checks, so null IDs or negative amounts pass
    /// through unchanged.
    /// </summary>
    public GemsData(string name, string productID, int baseValue, int percentageValue, int bonusValue, string offerProductID, int offerPercentageValue)
    {
        m_sGemsBundleName = name;
        m_sGemsProductID = productID;

        m_iGemsBaseValue = baseValue;
        m_iGemsPercentageValue = percentageValue;
        m_iGemsBonusValue = bonusValue;
        m_sGemOfferProductID = offerProductID;
        m_iGemsOfferPercentageValue = offerPercentageValue;
    }

    /// <summary>
    /// Adds base and bonus, so base 100 with bonus 20 gives 120. The percentage fields play no part
    /// in it.
    /// </summary>
    public int TotalGems
    {
        get { return GemsBaseValue + GemsBonusValue; }
    }

    public string GemsBundleName
    {
        get { return m_sGemsBundleName; }
    }
    public string GemsProductID
    {
        get { return m_sGemsProductID; }
    }
    public int GemsBaseValue
    {
        get { return m_iGemsBaseValue; }
    }
    public int GemsPercentageValue
    {
        get { return m_iGemsPercentageValue; }
    }
    public int GemsBonusValue
    {
        get { return m_iGemsBonusValue; }
    }
    public string GemsOfferProductID
    {
        get { return m_sGemOfferProductID; }
    }
    public int GemsOfferPercentageValue
    {
        get { return m_iGemsOfferPercentageValue; }
    }
}
