/*----------------------------------------------------*/
/**
 * Buff consumables data structure class.
 * Data structure used for storing buff related values.
 * 
 * Date: 15 Dec 2014
 */
/*----------------------------------------------------*/


public struct BuffData
{
    /// <summary>
    /// One row of the buff data file: pack size, store product ID, gem price and effect.
    /// </summary>
    public eBuffType BuffType;
    public string    BuffProductID;
    public int       BuffCount;
    public int       BuffPriceInGems;
    public float     BuffEffectInPercentage;

    public BuffData(eBuffType buffType, string buffProductID, int buffCount, int buffPrice, float buffEffectInPercentage)
    {
        BuffType = buffType;
        BuffProductID = buffProductID;
        BuffCount = buffCount;
        BuffPriceInGems = buffPrice;
        // Stored as a fraction: "25" in the file becomes 0.25.
        BuffEffectInPercentage = buffEffectInPercentage / 100.0f;
    }
}
