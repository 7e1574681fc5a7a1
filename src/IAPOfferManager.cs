/*
 * Builds a lazily created singleton that parses gem and gold offers from two comma-separated text
 * resources and, once at construction, picks the offer that applies today for each list. Selection
 * first tries the row whose currency code equals the store currency reported by IAPManager and
 * whose start and end dates enclose today; failing that, it falls back to rows marked ALL. Callers
 * read the chosen offers and validity flags, and the end-date helpers turn a chosen offer into a
 * countdown target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IAPOfferManager 
{

    /// <summary>
    /// Shared instance, created on first access to Instance.
    /// </summary>
    static IAPOfferManager m_instance;

    List<OfferData> m_robotOfferList;

    /// <summary>
    /// The gem offer list which was created reading the gem_offer_list.txt data file
    /// </summary>
    List<OfferData> m_gemOfferList;

    /// <summary>
    /// The gold offerl ist which was created reading the gold_offer_list.txt data file
    /// </summary>
    List<OfferData> m_goldOfferList;

    bool m_isRobotOfferValid;

    /// <summary>
    /// The property to get the selected gem offer for today which gets updated when player login the game.
    /// </summary>
    public OfferData SelectedGemOfferData { get; set; }

    bool m_isGemOfferValid;

    bool m_isGoldOfferValid;

    /// <summary>
    /// Private, so instances come only from Instance; both files are read and today's offers chosen
    /// here, and no later call in this class reads them again, so the choice reflects the date and
    /// currency at first access.
    /// </summary>
    private IAPOfferManager()
    {
        ReadGemOfferTextFile();
        ReadGoldOfferTextFile();
    }

    #region Data Reading functions

    /// <summary>
    /// Fills m_gemOfferList, then sets SelectedGemOfferData and m_isGemOfferValid only when an
    /// offer covers today; otherwise they stay null and false.
    /// </summary>
    void ReadGemOfferTextFile()
    {
        m_gemOfferList = new List<OfferData>();

        //Reading the data from text file

        TextAsset textFile = (TextAsset)Resources.Load("data/gem_offer_list", typeof(TextAsset));
        string s = textFile.text;
        string[] delim = { "\n" };
        string[] tokens = s.Split(delim, StringSplitOptions.None);
        foreach (string str in tokens)
        {
            // Trimming first makes lines that end in a carriage return or hold only whitespace
            // count as blank; any line containing # anywhere is skipped as a comment.
            if (str.Trim().Contains("#") || string.IsNullOrEmpty(str.Trim())) continue;
            // Each row needs at least four fields (start date, end date, enabled flag, currency
            // code); fewer throw an index exception out of the constructor.
            string[] dataTokens = str.Split(',');
            string offerStartDate = dataTokens[0].Trim();
            string offerEndDate = dataTokens[1].Trim();
            string isEnabled = dataTokens[2].Trim();
            string contryCurrencyCode = dataTokens[3].Trim();
            OfferData gemIAPOffer = new OfferData(offerStartDate, offerEndDate, isEnabled, contryCurrencyCode);
            m_gemOfferList.Add(gemIAPOffer);
        }

        //Try to find the Offer for player's country
        OfferData todayOffer = null;
        // Reading IAPManager.Instance creates that singleton if needed, which loads its own shop
        // files. Find returns only the first row with a matching code, so a later row for the same
        // currency is not checked.
        todayOffer = m_gemOfferList.Find(d => d.CountryCurrencyCode == IAPManager.Instance.GetCurrencyCode());
        if (todayOffer != null)
        {
            // Both bounds are inclusive, so an offer starting and ending on the same day holds for
            // that whole day. The early return skips the ALL fallback.
            if (DateTime.Now.Date >= todayOffer.OfferStartDate)
            {
                if (DateTime.Now.Date <= todayOffer.OfferEndDate)
                {
                    //Go with this offer
                    SelectedGemOfferData = todayOffer;
                    m_isGemOfferValid = true;
                    return;
                }
            }
        }

        // The fallback loop has no break, so when several ALL rows cover today the last one in
        // file order wins.
        for (int i = 0; i < m_gemOfferList.Count; i++)
        {
            if (m_gemOfferList[i].CountryCurrencyCode == "ALL")
            {
                if (DateTime.Now.Date >= m_gemOfferList[i].OfferStartDate)
                {
                    if (DateTime.Now.Date <= m_gemOfferList[i].OfferEndDate)
                    {
                        //Go with this offer
                        SelectedGemOfferData = m_gemOfferList[i];
                        m_isGemOfferValid = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same parsing and selection as the gem reader, applied to gold_offer_list and the gold
    /// selection fields.
    /// </summary>
    void ReadGoldOfferTextFile()
    {
        m_goldOfferList = new List<OfferData>();

        //Reading the data from text file

        TextAsset textFile = (TextAsset)Resources.Load("data/gold_offer_list", typeof(TextAsset));
        string s = textFile.text;
        string[] delim = { "\n" };
        string[] tokens = s.Split(delim, StringSplitOptions.None);
        foreach (string str in tokens)
        {
            if (str.Trim().Contains("#") || string.IsNullOrEmpty(str.Trim())) continue;
            string[] dataTokens = str.Split(',');
            string offerStartDate = dataTokens[0].Trim();
            string offerEndDate = dataTokens[1].Trim();
            string isEnabled = dataTokens[2].Trim();
            string contryCurrencyCode = dataTokens[3].Trim();
            OfferData gemIAPOffer = new OfferData(offerStartDate, offerEndDate, isEnabled, contryCurrencyCode);
            m_goldOfferList.Add(gemIAPOffer);
        }

        //Try to find the Offer for player's country
        OfferData todayOffer = null;
        todayOffer = m_goldOfferList.Find(d => d.CountryCurrencyCode == IAPManager.Instance.GetCurrencyCode());
        if (todayOffer != null)
        {
            if (DateTime.Now.Date >= todayOffer.OfferStartDate)
            {
                if (DateTime.Now.Date <= todayOffer.OfferEndDate)
                {
                    //Go with this offer
                    SelectedGoldOfferData = todayOffer;
                    m_isGoldOfferValid = true;
                    return;
                }
            }
        }

        for (int i = 0; i < m_goldOfferList.Count; i++)
        {
            if (m_goldOfferList[i].CountryCurrencyCode == "ALL")
            {
                if (DateTime.Now.Date >= m_goldOfferList[i].OfferStartDate)
                {
                    if (DateTime.Now.Date <= m_goldOfferList[i].OfferEndDate)
                    {
                        //Go with this offer
                        SelectedGoldOfferData = m_goldOfferList[i];
                        m_isGoldOfferValid = true;
                    }
                }
            }
        }
    }
    #endregion Data Reading functions

    /// <summary>
    /// Create instance of IAP Offer Manager
    /// </summary>
    public static IAPOfferManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new IAPOfferManager();
            }
            return m_instance;
        }
    }

    #region Robot offer
    public List<OfferData> RobotOfferList
    {
        get { return m_robotOfferList; }
    }

    public OfferData SelectedRobotOfferData { get; set; }

    #endregion Robot offer

    #region Gem offer

    public List<OfferData> GemOfferList
    {
        get { return m_gemOfferList; }
    }

    #endregion Gem offer

    #region Gold offer
    public List<OfferData> GoldOfferList
    {
        get { return m_goldOfferList; }
    }

    public OfferData SelectedGoldOfferData { get; set; }

    #endregion Gold offer

    #region Common functions

    public bool IsRobotOfferValidToday
    {
        get { return m_isRobotOfferValid; }
        set { m_isRobotOfferValid = value; }
    }

    public bool IsGemOfferValidToday
    {
        get { return m_isGemOfferValid; }
        set { m_isGemOfferValid = false; }
    }

    public bool IsGoldOfferValidToday
    {
        get { return m_isGoldOfferValid; }
        set { m_isGoldOfferValid = value; }
    }

    //Timer
    public DateTime GetRobotOfferEndDateTime()
    {
        // Adding a day turns the inclusive end date into the expiry moment: an end date at
        // midnight of day D gives a countdown target at midnight starting day D+1. Throws if no
        // offer has been selected.
        return SelectedRobotOfferData.OfferEndDate.AddDays(1);
    }

    /// <summary>
    /// Same one-day extension for the selected gem offer.
    /// </summary>
    public DateTime GetGemOfferEndDateTime()
    {
        return SelectedGemOfferData.OfferEndDate.AddDays(1);
    }

    public DateTime GetGoldOfferEndDateTime()
    {
        return SelectedGoldOfferData.OfferEndDate.AddDays(1);
    }
    #endregion Common functions
}
