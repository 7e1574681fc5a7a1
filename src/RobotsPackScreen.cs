/*
 * Shop screen listing every robot pack. Start builds one list item per entry of
 * RobotPacksManager.Instance.RobotPacksList, in list order, so each scroll item's index equals its
 * pack index; SetRobotPackPrice and BuyRobotPack rely on this. ShowScreen sets the holiday banner
 * and each item's offer state, then caches and displays prices. While the robot offer is valid and
 * the banner is visible, Update counts down to the offer's end date and ends the offer when time
 * runs out.
 */
using System;
using System.Xml.XPath;
using UnityEngine;


public class RobotsPackScreen : MenuBaseScreen, IMenuScreen
{
    private UIButton m_cancelButton;
    private UIScrollList m_robotPacksScrollList;
    private GameObject m_robotPackPrefab;
    private GameObject m_holidayBanner;
    private SpriteText m_holidayTitle;
    private SpriteText m_holidayTime;

    void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    void Start()
    {
        base.Start();
        MakeShopList();
    }

    void Update()
    {
        base.Update();
        if (IAPOfferManager.Instance.IsRobotOfferValidToday && m_holidayBanner.activeSelf)
        {
            // Counts down to midnight at the start of the end date, not to its time of day. An end
            // at 18:00 on some day therefore expires at 00:00 that day.
            TimeSpan ts = IAPOfferManager.Instance.GetRobotOfferEndDateTime().Date - DateTime.Now;
            m_holidayTime.Text = string.Format(GetTextById("enegy_refill_time"), Utility.FormatTime((int)ts.TotalSeconds));
            // Once the countdown reaches zero or passes it, EndOFferDay clears the valid flag, so
            // this block stops running on later frames.
            if (ts.TotalSeconds <= 0)
            {
                EndOFferDay();
            }
        }            
    }

    public void GetAllHandler()
    {
        m_cancelButton = transform.Find("TC/bg_dark/close_button").GetComponent<UIButton>();
        m_robotPacksScrollList = transform.Find("TC/robot_shop_list").GetComponent<UIScrollList>();
        // The pack prefab is loaded once here and instantiated once per pack in MakeShopList.
        m_robotPackPrefab = Resources.Load("menu_prefabs/RobotPackContainer") as GameObject;
        m_holidayBanner = transform.Find("TC/bg_dark/holiday_sale_bg").gameObject;
        m_holidayTitle = m_holidayBanner.transform.Find("holiday_sale_title").GetComponent<SpriteText>();
        m_holidayTime = m_holidayBanner.transform.Find("time_left").GetComponent<SpriteText>();
       
        m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
    }
    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);
        CheckOffer();
        // Offer state is set before prices, and SetRobotPackPrice then overwrites the price labels
        // through ShowPrice or HidePrice.
        SetRobotPackPrice();
    }

    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        return true;
    }

    public void UpdateScreen()
    {

    }
    public string BackScreenName()
    {
        // Same screen that the close button opens.
        return "GarageScreen";
    }

    private void MakeShopList()
    {
        for (int i = 0; i < RobotPacksManager.Instance.RobotPacksList.Count; i++)
        {
            GameObject tempRobotPack = UnityEngine.Object.Instantiate(m_robotPackPrefab) as GameObject;
            // The loop index becomes the item's bundle ID.
            tempRobotPack.transform.Find("pack").gameObject.GetComponent<RobotPackInfo>().SetPackBasicInfo(i);
            m_robotPacksScrollList.AddItem(tempRobotPack);
            m_robotPacksScrollList.PositionItems();
        }        
    }
    
    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }
    private void CheckOffer()
    {
        if (IAPOfferManager.Instance.IsRobotOfferValidToday)
        {
            m_holidayBanner.SetActive(true);
            m_holidayTitle.Text = GetTextById("holiday_name_" + IAPOfferManager.Instance.SelectedRobotOfferData.OfferName);
            for (int i = 0; i < m_robotPacksScrollList.Count; i++)
            {
                m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().ShowOffer();
            }
        }
        else
        {
            m_holidayBanner.SetActive(false);
            for (int i = 0; i < m_robotPacksScrollList.Count; i++)
            {
                m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().HideOffer();
            }
        }
    }
    private void EndOFferDay()
    {
        m_holidayBanner.SetActive(false);
        for (int i = 0; i < m_robotPacksScrollList.Count; i++)
        {
            m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().HideOffer();
        }
        // Clearing the flag on the shared offer manager also makes ChangePrice and later purchase
        // analytics treat the offer as over.
        IAPOfferManager.Instance.IsRobotOfferValidToday = false;
    }
    public void ChangePrice()
    {
        if (IAPOfferManager.Instance.IsRobotOfferValidToday)
        {
            for (int i = 0; i < m_robotPacksScrollList.Count; i++)
            {
                m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().ShowPrice();
            }
        }
        else
        {
            for (int i = 0; i < m_robotPacksScrollList.Count; i++)
            {
                m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().HidePrice();
            }
        }
    }
    /// <summary>
    /// Each item gets its own index as the pack index, matching the order in which MakeShopList
    /// added the items.
    /// </summary>
    public void SetRobotPackPrice()
    {
        for (int i = 0; i < m_robotPacksScrollList.Count; i++)
        {
            m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().SetRobotPackActualPrice(i);
            m_robotPacksScrollList.GetItem(i).transform.Find("pack").GetComponent<RobotPackInfo>().SetRobotPackOfferPrice(i);
        }
        ChangePrice();
    }
    /// <summary>
    /// Runs the purchase on the manager, then updates the item at RobotPackIndexToBuy, the index
    /// that item's buy handler stored. A pending level-up shows its popup once, and the flag is
    /// then cleared.
    /// </summary>
    public void BuyRobotPack()
    {
        RobotPacksManager.Instance.BuyRobotPack();        
        m_robotPacksScrollList.GetItem(RobotPacksManager.Instance.RobotPackIndexToBuy).transform.Find("pack").GetComponent<RobotPackInfo>().AfterPurchaseDisplay();
        if (RobotPacksManager.Instance.IsLevelUp == true)
        {
            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            RobotPacksManager.Instance.IsLevelUp = false;
        }
    }
}
