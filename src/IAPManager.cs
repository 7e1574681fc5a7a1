using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
public class IAPManager
{
    static IAPManager m_instance;
    #region BUY_CALLBACK

    Action<int> m_buyCallback;
    int m_valToReturn;

    #endregion BUY_CALLBACK

    #region BUNDLE_DATA
    /// <summary>
    /// Gems data list read data from gems bundle text file
    /// </summary>
    List<GemsData> m_gemsDataList;

    /// <summary>
    /// Gold data list read from gold bundle text file
    /// </summary>
    List<GoldData> m_goldDataList;

    #endregion BUNDLE_DATA

    #region RESTORE_CALLBACK

    Action m_restoreCallback;

    #endregion RESTORE_CALLBACK


    #region PURCHASE_SUCCESSFUL_POPUP

    bool m_isProductBuyCalled = false;

    #endregion


    bool m_isRestoreStart = false;

    List<string> m_restoringProductList;


    #region CONSTRUCTOR

    IAPManager()
    {
        ReadDataFromFile();
    }


    /// <summary>
    /// This method is used for reading data from text file 
    /// and create the list of gems,gold bundle
    /// </summary>
    void ReadDataFromFile()
    {
        //Reading the data from text file
        m_gemsDataList = new List<GemsData>();
        TextAsset textFile = (TextAsset)Resources.Load("data/GemsShop", typeof(TextAsset));
        string s = textFile.text;
        string[] delim = { "\n" };
        string[] tokens = s.Split(delim, StringSplitOptions.None);
        foreach (string str in tokens)
        {
            if (str.Contains("#") || string.IsNullOrEmpty(str)) continue;
            string[] dataTokens = str.Split(',');
            GemsData gemsData = new GemsData(dataTokens[0].ToString().Trim(), dataTokens[1].ToString().Trim(),
                                    int.Parse(dataTokens[2].Trim()), int.Parse(dataTokens[3].Trim()),
                                    int.Parse(dataTokens[4].Trim()), dataTokens[5].ToString().Trim(),
                                    int.Parse(dataTokens[6].Trim()));
            m_gemsDataList.Add(gemsData);
        }

        m_goldDataList = new List<GoldData>();
        textFile = (TextAsset)Resources.Load("data/GoldShop", typeof(TextAsset));
        s = textFile.text;
        delim = new string[] { "\n" };
        tokens = s.Split(delim, StringSplitOptions.None);
        foreach(string str in tokens)
        {
            if (str.Contains("#") || string.IsNullOrEmpty(str)) continue;
            string[] dataTokens = str.Split(',');
            GoldData goldData = new GoldData(dataTokens[0].ToString().Trim(), dataTokens[1].ToString().Trim(),
                                    int.Parse(dataTokens[2].Trim()), int.Parse(dataTokens[3].Trim()),
                                    int.Parse(dataTokens[4].Trim()), dataTokens[5].ToString().Trim(),
                                    int.Parse(dataTokens[6].Trim()));
            m_goldDataList.Add(goldData);
        }
    }

    #endregion CONSTRUCTOR

    /// <summary>
    /// Create instance of Gems bundle data
    /// </summary>
    public static IAPManager Instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = new IAPManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Return gems data list added from the gems data text file.
    /// </summary>
    public List<GemsData> GemsDataList
    {
        get { return m_gemsDataList; }
    }

    /// <summary>
    /// Return gold data list added from the gold data text file.
    /// </summary>
    public List<GoldData> GoldDataList
    {
        get { return m_goldDataList; }
    }

#region DEFN_METHODS_FOR_BUY_BUNDLE

    /// <summary>
    /// This function return reward multiplier randomly if player buys this from the list.
    /// </summary>
    /// <returns></returns>
    float GetRewardAmount()
    {
        int rewardRandom = UnityEngine.Random.Range(1, 101);
        if(rewardRandom <= 60)
        {
            return 1.5f;
        }
        else if(rewardRandom <= 80)
        {
            return 1.0f;
        }
        else if(rewardRandom <= 92)
        {
            return 2.0f;
        }
        else if(rewardRandom <= 98)
        {
            return 5.0f;
        }
        else
        {
            return 10.0f;
        }
    }
    /// <summary>
    /// This function adds the gems in the game bank from the data in the list.
    /// </summary>
    /// <param name="productId">The product Id which has to be purchased.</param>
    void BuyGemsBundle(string productId)
    {
        
        GemsData data = m_gemsDataList.Find(a => a.GemsProductID == productId);
        if (data == null)
        {
            data = m_gemsDataList.Find(a => a.GemsOfferProductID == productId);
        }

        m_valToReturn = data.TotalGems;
        if(data.GemsBundleName == "gemspack0" || data.GemsBundleName == "gemspack8")
        {
            m_valToReturn = (int)(m_valToReturn * GetRewardAmount());
        }
        UserData.Instance.BalanceCurrency.AddGemsUsingIAP(m_valToReturn);
    }

    /// <summary>
    /// This function adds the gold in the game bank from the data in the list.
    /// </summary>
    /// <param name="productId">The product Id which has to be purchased.</param>
    void BuyGoldBundle(string productId)
    {
        GoldData data = m_goldDataList.Find(a => a.GoldProductID == productId);
        if (data == null)
        {
            data = m_goldDataList.Find(a => a.GoldOfferProductID == productId);
        }

        m_valToReturn = data.TotalGold;
        if(data.GoldBundleName == "goldpack0" || data.GoldBundleName == "goldpack8")
        {
            m_valToReturn = (int)(m_valToReturn * GetRewardAmount());
        }

        UserData.Instance.BalanceCurrency.AddGoldUsingIAP(m_valToReturn);
    }


    void BuyRobotPack()
    {
    }


    /// <summary>
    /// This function purchase the start bundle pack. 
    /// </summary>
    void BuyStarterPack()
    {
        string robotName = StarterPackManager.Instance.STARTERPACK.RobotName;

        UserData.Instance.OwnRobotInRealMoney(robotName);

        //remove the levels from name (i.e. Core_1, we only need Core, so this code take out 1 from this name)
        string originalRobotName = robotName;
        if (originalRobotName.Contains("_"))
            originalRobotName = robotName.Substring(0, originalRobotName.IndexOf('_'));

        if (m_buyCallback == null)
        {
            XPManager.Instance.AddCurrentXP(originalRobotName, true);
            UserData.Instance.BalanceCurrency.AddGems(XPManager.Instance.CombineReward);
            XPManager.Instance.CombineReward = 0;
        }

        UserData.Instance.BalanceCurrency.AddGoldUsingIAP(StarterPackManager.Instance.STARTERPACK.Gold);

        UserData.Instance.BalanceCurrency.AddGemsUsingIAP(StarterPackManager.Instance.STARTERPACK.Gems);
    }


    void BuyChristmasPack()
    {
        if (!UserData.Instance.OwnedRobots.Contains(ChristmasPackManager.Instance.r1))
        {
            UserData.Instance.OwnRobotInRealMoney(ChristmasPackManager.Instance.r1);
            if (m_buyCallback == null)
            {
                XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r1, true);
            }
        }

        if (!UserData.Instance.OwnedRobots.Contains(ChristmasPackManager.Instance.r2))
        {
            UserData.Instance.OwnRobotInRealMoney(ChristmasPackManager.Instance.r2);
            if (m_buyCallback == null)
            {
                XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r2, true);
            }
        }

        if (m_buyCallback == null)
        {
            UserData.Instance.BalanceCurrency.AddGems(XPManager.Instance.CombineReward);
            XPManager.Instance.CombineReward = 0;
        }
    }

    void BuyDynamicRobotPack()
    {
        if(!UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotOne))
            UserData.Instance.OwnRobotInRealMoney(DynamicRobotPackManager.Instance.RobotOne);
        if (!UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotTwo))
            UserData.Instance.OwnRobotInRealMoney(DynamicRobotPackManager.Instance.RobotTwo);
    }

    void BuySingleDynamicRobot()
    {
        if (!UserData.Instance.OwnedRobots.Contains(SingleDynamicRobotManager.Instance.RobotOne))
            UserData.Instance.OwnRobotInRealMoney(SingleDynamicRobotManager.Instance.RobotOne);
    }
#endregion DEFN_METHODS_FOR_BUY_BUNDLE

    /// <summary>
    /// Init of all the product Id.This function ask the platform for all the products to display on the buy gems,gold screen.
    /// </summary>
	public void Init()
    {
#if UNITY_ANDROID || UNITY_IPHONE
        InAppPurchaseUnityNative.Instance.Init();
#endif
    }

    /// <summary>
    /// Returns the product price from the available products in the store.
    /// </summary>
    /// <param name="productID">The product Id</param>
    /// <returns></returns>
    public string GetProductPrice(string productID)
    {
        string productPrice = string.Empty;
#if UNITY_ANDROID || UNITY_IPHONE
        productPrice = InAppPurchaseUnityNative.Instance.GetProductPrice(productID);
#endif

        return productPrice;
    }

    /// <summary>
    /// Call the platform specific plugin to buy the product.
    /// </summary>
    /// <param name="productID">The product Id which has to be purchased.</param>
    /// <param name="callabck">The call back delegate which add the game currency in the game bank after the product is purchased.</param>
    public void BuyProduct(string productID,  Action<int> callabck)
    {
        m_buyCallback = callabck;
        m_isProductBuyCalled = true;
#if UNITY_ANDROID || UNITY_IPHONE
        InAppPurchaseUnityNative.Instance.BuyProduct(productID);
#endif
    }

    /// <summary>
    /// Restore is required only for the IOS platform when the user change his device and want to restore his purchase. 
    /// </summary>
    /// <param name="callback">The callback is needed to be called to request for other game data after the purchase has been restored.</param>
    public void RestorePurchases(Action callback)
    {
        m_restoreCallback = callback;
#if UNITY_ANDROID ||  UNITY_IPHONE
        InAppPurchaseUnityNative.Instance.RestorePurchases();
#endif

    }

    public string GetCurrencyCode()
    {
        string currency = string.Empty;
#if UNITY_ANDROID || UNITY_IPHONE
        currency = InAppPurchaseUnityNative.Instance.GetCurrencyCode();
#endif
        return currency;
    }

    public void PurchaseSuccessfulEditor(String productId, Action<int> callabck)
    {
        m_buyCallback = callabck;
        m_isProductBuyCalled = true;
        PurchaseSuccessful(productId);
    }

    /// <summary>
    /// Is called from platform specific plugin class when purchase is successful.
    /// </summary>
    /// <param name="productId">The purchased product Id.</param>
    public void PurchaseSuccessful(string productId)
    {
        if (productId.Contains("gempack")) // Buy Gems
        {
            string temp = productId;
            if(temp.Contains("vgp"))
            {
                temp = temp.Remove(temp.Length - 4, 4);
            }
            BuyGemsBundle(temp);
        }
        else if(productId.Contains("goldpack")) // Buy Gold
        {
            BuyGoldBundle(productId);
        }
        else if (productId.Contains("starterpack"))//Buy Starter pack
        {
            BuyStarterPack();
        }
        else if(productId.Contains("dynamicrobotpack")) // Buy Dynamic bundle/bank pack
        {
            BuyDynamicRobotPack();
        }
        else if (productId.Contains("dynamicrobotprice1") || productId.Contains("dynamicrobotprice2") || productId.Contains("dynamicrobotprice3") || productId.Contains("dynamicrobotprice4"))
        {
            BuySingleDynamicRobot();
        }

        if (m_isProductBuyCalled)
        {
            GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("iap_purchase_successful"), MenuBaseScreen.GetTextByTextID("iap_purchase_successful"), string.Empty,
                                   MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, (string status2) =>
                                   {
                                       if (UISFXHelper.uiSfxDict.Count > 0)
                                       {
                                           AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                       }
                                   }, false);
            m_isProductBuyCalled = false;
        }

        if (m_buyCallback != null)
        {
            m_buyCallback(m_valToReturn);
            m_valToReturn = 0;
            m_buyCallback = null;
        }


        #region Event Publish
        if (!CustomPlayerPref.HasKey("_kFirstPurchaseDone_timeEvent"))
        {
            CustomPlayerPref.SetInt("_kFirstPurchaseDone_timeEvent", 1);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_purchase_time_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId, 0);
        }
        else
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("repeat_purchase_time_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId, 0);
        }

        if (!CustomPlayerPref.HasKey("_kFirstPurchaseDone_reasonEvent"))
        {
            if (CustomAnalytics.PURCHASE_REASON_ST2 != string.Empty && CustomAnalytics.PURCHASE_REASON_ST3 != string.Empty)
            {
                CustomPlayerPref.SetInt("_kFirstPurchaseDone_reasonEvent", 1);
                CustomAnalytics.PURCHASE_REASON_ST1 = "first_purchase_reason_v2";
                CustomAnalytics.PURCHASE_REASON_N = productId;
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(CustomAnalytics.PURCHASE_REASON_ST1, CustomAnalytics.PURCHASE_REASON_ST2, CustomAnalytics.PURCHASE_REASON_ST3, CustomAnalytics.PURCHASE_REASON_N, 0);
                CustomAnalytics.PURCHASE_REASON_ST2 = string.Empty;
                CustomAnalytics.PURCHASE_REASON_ST3 = string.Empty;
            }
        }
        else
        {
            if (CustomAnalytics.PURCHASE_REASON_ST2 != string.Empty && CustomAnalytics.PURCHASE_REASON_ST3 != string.Empty)
            {
                CustomAnalytics.PURCHASE_REASON_ST1 = "repeat_purchase_reason_v2";
                CustomAnalytics.PURCHASE_REASON_N = productId;
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(CustomAnalytics.PURCHASE_REASON_ST1, CustomAnalytics.PURCHASE_REASON_ST2, CustomAnalytics.PURCHASE_REASON_ST3, CustomAnalytics.PURCHASE_REASON_N, 0);
                CustomAnalytics.PURCHASE_REASON_ST2 = string.Empty;
                CustomAnalytics.PURCHASE_REASON_ST3 = string.Empty;
            }
        }
        if (productId.Contains("gempack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "gempacks_click_distribution", "gempack_bought", productId, 0);
        }
        else if (productId.Contains("goldpack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "goldpacks_click_distribution", "goldpack_bought", productId, 0);
        }
        else if (productId.Contains("starterpack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "starterpack_click_distribution", "starterpack_bought", productId, 0);
        }
        #endregion
    }

    /// <summary>
    /// Is called from platform specific plugin class when registered for restore callback is called to give UI callback for after purchases are restored.
    /// </summary>
    public void RestoreSuccessful()
    {
        if (m_restoreCallback != null)
        {
            m_restoreCallback();
            m_restoreCallback = null;
        }
    }
}
