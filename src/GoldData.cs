/*
 * Holds one gold bundle's store entry: a name, a product ID for the regular purchase and one for
 * an offer, and base, bonus and percentage amounts plus an offer percentage. The constructor sets
 * every value once, and the getters only read them.
 */
using UnityEngine;

public class GoldData {

    private string m_sGoldBundleName;
    private string m_sGoldProductID;

    private int m_iGoldBaseValue;
    private int m_iGoldPercentageValue;
    private int m_iGoldBonusValue;

    private string m_sGoldOfferProductID;
    private int m_iGoldOfferPercentageValue;

    /// <summary>
    /// Stores the arguments exactly as given, with no checks, so null IDs or negative amounts pass
    /// through unchanged.
    /// </summary>
    public GoldData(string name, string productID, int baseValue, int percentageValue, int bonusValue, string offerProductID, int offerPercentageValue)
    {
        m_sGoldBundleName = name;
        m_sGoldProductID = productID;

        m_iGoldBaseValue = baseValue;
        m_iGoldPercentageValue = percentageValue;
        m_iGoldBonusValue = bonusValue;
        m_sGoldOfferProductID = offerProductID;
        m_iGoldOfferPercentageValue = offerPercentageValue;
    }

    /// <summary>
    /// Adds base and bonus, so base 500 with bonus 50 gives 550. The percentage fields play no part
    /// in it.
    /// </summary>
    public int TotalGold
    {
        get { return GoldBaseValue + GoldBonusValue; }
    }

    public string GoldBundleName
    {
        get { return m_sGoldBundleName; }
    }
    public string GoldProductID
    {
        get { return m_sGoldProductID; }
    }
    public int GoldBaseValue
    {
        get { return m_iGoldBaseValue; }
    }
    public int GoldPercentageValue
    {
        get { return m_iGoldPercentageValue; }
    }
    public int GoldBonusValue
    {
        get { return m_iGoldBonusValue; }
    }
    public string GoldOfferProductID
    {
        get { return m_sGoldOfferProductID; }
    }
    public int GoldOfferPercentageValue
    {
        get { return m_iGoldOfferPercentageValue; }
    }
}
