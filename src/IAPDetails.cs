/*
 * Looks up a fixed USD price for an in-app product id in a static table that is filled on the
 * first lookup. The public GetPriceinUSD forwards to the private lookup, and ids not in the table
 * are priced at 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPDetails : MonoBehaviour
{

    /// <summary>
    /// Shared by every caller, and empty until the first price lookup fills it.
    /// </summary>
    static Dictionary<string, double> InAppItems = new Dictionary<string, double>();

    /// <summary>
    /// Every key must be unique, because Dictionary.Add throws on a duplicate. The entries added
    /// before that line would remain, so the count check would never retry the fill.
    /// </summary>
    static void PopulateDictionary()
    {
        InAppItems.Add("ironkill.gempack0", 1.99);
        InAppItems.Add("ironkill.gempack0offer", 0.99);
        InAppItems.Add("ironkill.gempack7", 1.99); //Reputation offer
        InAppItems.Add("ironkill.gempack7offer", 0.99);//Reputation offer
        InAppItems.Add("ironkill.gempack1", 4.99);
        InAppItems.Add("ironkill.gempack1offer", 1.99);
        InAppItems.Add("ironkill.gempack2", 9.99);
        InAppItems.Add("ironkill.gempack2offer", 4.99);
        InAppItems.Add("ironkill.gempack3", 19.99);
        InAppItems.Add("ironkill.gempack3offer", 9.99);
        InAppItems.Add("ironkill.gempack4", 49.99);
        InAppItems.Add("ironkill.gempack4vgp1", 24.99);
        InAppItems.Add("ironkill.gempack5", 99.99);
        InAppItems.Add("ironkill.gempack5offer", 49.99);
        InAppItems.Add("ironkill.girobotapack1", 9.99);
        InAppItems.Add("ironkill.girobotaofferpack", 2.99);
        InAppItems.Add("ironkill.goldpack0", 1.99);
        InAppItems.Add("ironkill.goldpack0offer", 0.99);
        InAppItems.Add("ironkill.goldpack7", 1.99); //Reputation offer
        InAppItems.Add("ironkill.goldpack7offer", 0.99); //Reputation offer
        InAppItems.Add("ironkill.goldpack1", 4.99);
        InAppItems.Add("ironkill.goldpack1offer", 1.99);
        InAppItems.Add("ironkill.goldpack2", 9.99);
        InAppItems.Add("ironkill.goldpack2offer", 4.99);
        InAppItems.Add("ironkill.goldpack3", 19.99);
        InAppItems.Add("ironkill.goldpack3offer", 9.99);
        InAppItems.Add("ironkill.goldpack4", 49.99);
        InAppItems.Add("ironkill.goldpack4offer", 24.99);
        InAppItems.Add("ironkill.goldpack5", 99.99);
        InAppItems.Add("ironkill.goldpack5offer", 49.99);
        InAppItems.Add("ironkill.starterpackconsumable", 9.99);
        InAppItems.Add("ironkill.starterpackofferconsumable", 3.99);
        InAppItems.Add("ironkill.goldpack8", 9.99); //Reputation offer
        InAppItems.Add("ironkill.goldpack8offer", 4.99); //Reputation offer
        InAppItems.Add("ironkill.gempack8", 9.99); //Reputation offer
        InAppItems.Add("ironkill.gempack8offer", 4.99); //Reputation offer
        InAppItems.Add("ironkill.dynamicrobotpack", 9.99);
        InAppItems.Add("ironkill.singledynamicrobotprice1", 0.99);
        InAppItems.Add("ironkill.singledynamicrobotprice2", 1.99);
        InAppItems.Add("ironkill.singledynamicrobotprice3", 2.99);
        InAppItems.Add("ironkill.singledynamicrobotprice4", 4.99);
    }

    private static double _GetPriceinUSD(string id)
    {
        // Fills the table only while it is empty, so it is built once; after that, every lookup is
        // a plain dictionary hit or miss.
        if (InAppItems.Count <= 0)
        {
            PopulateDictionary();
        }

        // Example: ironkill.gempack2 returns 9.99. An unknown id, including one that differs only
        // in letter case, returns 0.0.
        if (InAppItems.ContainsKey(id))
        {
            return InAppItems[id];
        }
        else
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Returns the IAP Price for a resource, Will return 0 if resource does not exist
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static double GetPriceinUSD(string id)
    {
        return _GetPriceinUSD(id);
    }
}
