/*
 * Drives one robot-pack entry in the shop list. SetPackBasicInfo binds the entry to an index into
 * RobotPacksManager.Instance.RobotPacksList, fills the title and the three robot slots, and hooks
 * the entry's button to the purchase handler. The two SetRobotPack*Price methods cache store
 * prices as strings. The Show/Hide Offer and Price methods later copy those strings into the
 * labels, or show the bought text when the manager reports the pack as bought. Parts are shown and
 * hidden by moving their subtrees between the GUI and HideGUI layers, not by deactivating them.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

public class RobotPackInfo : MenuBaseScreen
{
    /// <summary>
    /// Index into RobotPacksList set by SetPackBasicInfo. Every later method reads the pack data
    /// through it, so SetPackBasicInfo must run first.
    /// </summary>
    public int m_iBundleID;
    
    private Transform m_RobotOne;
    private Transform m_RobotTwo;
    private Transform m_RobotThree;
    private UIButton m_packButton;

    private SpriteText m_packPrice;
    private SpriteText m_robotPackTitle;
    private SpriteText m_discountTitle;
    private SpriteText m_offerPrice;
    private GameObject m_discountObject;
    private Transform m_cancelImage;
    private Transform m_buyButton;
    /// <summary>
    /// Cached store prices, empty until the price setters fill them. An empty actual price keeps
    /// cancel_image hidden in ShowOffer.
    /// </summary>
    private string m_strPackActualPrice = string.Empty;
    private string m_strPackDiscountPrice = string.Empty;

    void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    void Start()
    {
        base.Start();
    }

    void Update()
    {
        base.Update();
    }

    private void GetAllHandler()
    {
        m_RobotOne      = transform.Find("robot_1");
        m_RobotTwo      = transform.Find("robot_2");
        m_RobotThree    = transform.Find("robot_3");
        m_discountObject = transform.Find("discount_bg").gameObject;
        m_cancelImage    = transform.Find("pack_price/cancel_image");
        m_packPrice = transform.Find("pack_price").GetComponent<SpriteText>();
        m_robotPackTitle = transform.Find("robot_pack_name").GetComponent<SpriteText>();
        m_discountTitle = transform.Find("discount_bg/robots_pack_discount_title").GetComponent<SpriteText>();
        m_offerPrice = transform.Find("offer_price").GetComponent<SpriteText>();
        m_buyButton = transform.Find("buy_button");
        m_packButton = GetComponent<UIButton>();
    }
    public void SetPackBasicInfo(int index)
    {
        m_iBundleID = index;
        // Clears any earlier offer price; the actual price is left as it was.
        m_strPackDiscountPrice = string.Empty;
        string robotBundleName = RobotPacksManager.Instance.RobotPacksList[index].RobotsBundleName;
        // The title object is renamed to its text key, and its text is the localized string for
        // that key. For example, bundle "starter" gives the key robotpack_title_starter.
        m_robotPackTitle.name = "robotpack_title_"+robotBundleName;
        m_robotPackTitle.Text = GetTextById("robotpack_title_" + robotBundleName);
        m_packButton.SetValueChangedDelegate(BuyRobotPackDelegate);

        string robotName = RobotPacksManager.Instance.RobotPacksList[index].RobotName1;
        GetRobotInfo(robotName, m_RobotOne);

        robotName = RobotPacksManager.Instance.RobotPacksList[index].RobotName2;
        GetRobotInfo(robotName, m_RobotTwo);

        robotName = RobotPacksManager.Instance.RobotPacksList[index].RobotName3;
        GetRobotInfo(robotName, m_RobotThree);
    }
    private void GetRobotInfo(string robotName,Transform robot)
    {
        SpriteText robotNameText = robot.Find("name").GetComponent<SpriteText>();
        SpriteText robotRating = robot.Find("rating").GetComponent<SpriteText>();
        // A RobotInfo is built from the name only to read its rating.
        RobotInfo tempRobotInfo = new RobotInfo(robotName);
                
        robotNameText.Text = GetTextById("robot_name_"+robotName).ToUpper();
        // The rating is shown after a fixed symbol character.
        robotRating.Text = "\u2020" + tempRobotInfo.Stats.Rating.ToString();
    }
    private void BuyRobotPackDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Without a network only a confirm popup appears, and nothing about the purchase is
        // recorded.
        if (!Utility.NetworkAvailability)
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
            string.Empty,
            GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
            status2 =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            });

        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"),
                    string.Empty,
                    string.Empty, GenericPopup.PopupType.None,
                    status => { });

            // The index is stored on the manager so RobotsPackScreen.BuyRobotPack can read it back
            // and update this entry after the purchase.
            RobotPacksManager.Instance.RobotPackIndexToBuy = m_iBundleID;
            // The analytics event carries RobotsProductID when the robot offer is valid today and
            // RobotsOfferProductID otherwise.
            if (IAPOfferManager.Instance.IsRobotOfferValidToday)
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "robotpacks_click_distribution", "robotpack_purchase_initiated", RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsProductID,0);

            }
            else
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "robotpacks_click_distribution", "robotpack_purchase_initiated", RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsOfferProductID, 0);
            }
        }     
    }
    /// <summary>
    /// Sets the layer on this transform and, depth-first, on every descendant, so a whole subtree
    /// shows or hides with one layer name.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach(Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
    public void ShowOffer()
    {
        // Bought packs hide the discount, cancel image and buy button, disable the button and show
        // the bought text. Other packs show the offer with both cached prices.
        if(RobotPacksManager.Instance.IsRobotPackBought(RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsBundleName) == eRobotPackBought.YES)
        {
            ChangeLayersRecursively(m_discountObject.transform, "HideGUI");
            ChangeLayersRecursively(m_cancelImage, "HideGUI");
            ChangeLayersRecursively(m_buyButton, "HideGUI");
            m_packButton.controlIsEnabled = false;
            m_packPrice.Text = GetTextById("bought_text");
            m_offerPrice.Text = string.Empty;
        }
        else
        {
            ChangeLayersRecursively(m_discountObject.transform, "GUI");
            ChangeLayersRecursively(m_buyButton, "GUI");
            // The localized format string receives the percentage with a percent sign:
            // OfferPercentage 30 fills it with "30%".
            m_discountTitle.Text = string.Format(GetTextById("robot_pack_discount"), RobotPacksManager.Instance.RobotPacksList[m_iBundleID].OfferPercentage.ToString() + "%");
            m_offerPrice.Text = m_strPackDiscountPrice;
            m_packPrice.Text = m_strPackActualPrice;
            // cancel_image is shown only when an actual price was cached, so it never appears over
            // an empty price label.
            if (string.IsNullOrEmpty(m_strPackActualPrice))
            {
                ChangeLayersRecursively(m_cancelImage, "HideGUI");
            }
            else
            {
                ChangeLayersRecursively(m_cancelImage, "GUI");
            }
        }
    }
    public void HideOffer()
    {
        // The discount and cancel image are hidden in both branches; only the buy button and the
        // labels depend on whether the pack is bought.
        ChangeLayersRecursively(m_discountObject.transform, "HideGUI");
        ChangeLayersRecursively(m_cancelImage, "HideGUI");
        if (RobotPacksManager.Instance.IsRobotPackBought(RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsBundleName) == eRobotPackBought.YES)
        {
            m_packButton.controlIsEnabled = false;
            m_packPrice.Text = GetTextById("bought_text");
            m_offerPrice.Text = string.Empty;
            ChangeLayersRecursively(m_buyButton, "HideGUI");
        }
        else
        {
            m_offerPrice.Text = string.Empty;
            m_packPrice.Text = m_strPackActualPrice;
            ChangeLayersRecursively(m_buyButton, "GUI");
        }
    }
    public void SetRobotPackActualPrice(int index)
    {
        // Stores the IAPManager price for the regular product ID exactly as returned. The index
        // must match the list index this entry was built with.
        m_strPackActualPrice = IAPManager.Instance.GetProductPrice(RobotPacksManager.Instance.RobotPacksList[index].RobotsProductID);          
    }
    public void SetRobotPackOfferPrice(int index)
    {
        string tempPrice = string.Empty;
        tempPrice = IAPManager.Instance.GetProductPrice(RobotPacksManager.Instance.RobotPacksList[index].RobotsOfferProductID);
        // An empty result leaves the previous offer price in place instead of blanking it.
        if (!string.IsNullOrEmpty(tempPrice))
        {
            m_strPackDiscountPrice = tempPrice;
        }
    }
    public void ShowPrice()
    {
        // Only the NO state shows prices; any other state shows the bought text. Unlike HidePrice,
        // this method never hides cancel_image.
        if(RobotPacksManager.Instance.IsRobotPackBought(RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsBundleName) == eRobotPackBought.NO)
        {
            m_packPrice.Text = m_strPackActualPrice;
            m_offerPrice.Text = m_strPackDiscountPrice;
            if (!string.IsNullOrEmpty(m_strPackActualPrice))
            {
                ChangeLayersRecursively(m_cancelImage, "GUI");
            }
        }
        else
        {
            m_packPrice.Text = GetTextById("bought_text");
        }
    }
    public void HidePrice()
    {
        if (RobotPacksManager.Instance.IsRobotPackBought(RobotPacksManager.Instance.RobotPacksList[m_iBundleID].RobotsBundleName) == eRobotPackBought.NO)
        {
            m_packPrice.Text = m_strPackActualPrice;
            m_offerPrice.Text = string.Empty;
            ChangeLayersRecursively(m_cancelImage, "HideGUI");
        }
        else
        {
            m_packPrice.Text = GetTextById("bought_text");
        }
    }
    /// <summary>
    /// Hides the offer parts and the buy button, shows the bought text and disables the button,
    /// without asking the manager whether the pack is bought.
    /// </summary>
    public void AfterPurchaseDisplay()
    {
        ChangeLayersRecursively(m_cancelImage, "HideGUI");
        ChangeLayersRecursively(m_buyButton, "HideGUI");
        ChangeLayersRecursively(m_discountObject.transform, "HideGUI");
        m_packPrice.Text = GetTextById("bought_text");
        m_offerPrice.Text = string.Empty;
        m_packButton.controlIsEnabled = false;
    }
}
