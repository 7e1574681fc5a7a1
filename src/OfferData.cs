using UnityEngine;

public class OfferData
{
    #region data member
    // offer name
    private string m_strOfferName;
    
    // start date
    private System.DateTime m_offerStartDate;
    
    // end date
    private System.DateTime m_offerEndDate;
    
    // country currency code
    private string m_strCountryCurrencyCode;
    #endregion

    #region constructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="offerName">offer name</param>
    /// <param name="startDate">offer start date of eforamt: date-month-year 00:00:00</param>
    /// <param name="endDate">offer end date of eforamt: date-month-year 00:00:00</param>
    /// <param name="currencyCode">country currency code</param>
    public OfferData(string offerName, string startDate, string endDate, string currencyCode)
    {
        m_strOfferName = offerName;
        // TryParse results are ignored; an unparsable string leaves DateTime.MinValue and follows
        // current culture rules.
        System.DateTime.TryParse(startDate, out m_offerStartDate);
        System.DateTime.TryParse(endDate, out m_offerEndDate);
        m_strCountryCurrencyCode = currencyCode;
    }

    public OfferData(string offerName, System.DateTime startDate, System.DateTime endDate, string currencyCode)
    {
        m_strOfferName = offerName;
        m_offerStartDate = startDate;
        m_offerEndDate = endDate;
        m_strCountryCurrencyCode = currencyCode;
    }
    #endregion

    #region Properity
    public string OfferName
    {
        get
        {
            return m_strOfferName;
        }
    }

    public System.DateTime OfferStartDate
    {
        get
        {
            return m_offerStartDate;
        }
    }

    public System.DateTime OfferEndDate
    {
        get
        {
            return m_offerEndDate;
        }
    }

    public string CountryCurrencyCode
    {
        get
        {
            return m_strCountryCurrencyCode;
        }
    }
    #endregion
}
