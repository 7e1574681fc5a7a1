/*
 * Shows a purchase-result popup whose title, message, button caption and pack artwork are filled
 * in by ShowPopup from the purchase type and pack id. Awake caches the UI parts, the pack image
 * children and the first child's starting position. ShowPopup then turns on one pack image and
 * restores that position. Both the close and confirm paths go through ClosePopop, which hides the
 * popup and tells the menu controller. Only the confirm path runs the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppSuccessPopup : PopupBase, IMenuScreen
{
    public enum ePurchaseType
    {
        None,
        Robot,
        Gems,
        Gold
    }

    UIButton m_trans;
    UIButton m_closeButton;
    SpriteText m_title, m_msg1, m_confirmText;
    UIButton m_confirmButton;

    //for in-app related items
    ePurchaseType m_purchaseType;
    System.Action<string> m_callback;
    GameObject m_gameObject;
    Vector3 m_childDefaultPos;
    GameObject m_gemsGroup, m_goldGroup;
    SpriteText m_gemsAmountText, m_goldAmountText;
    List<GameObject> m_gemsImgList = new List<GameObject>();
    List<GameObject> m_goldImgList = new List<GameObject>();

    /// <summary>
    /// Runs before ShowPopup can work, because ShowPopup returns early while m_gameObject is still
    /// null. Every child of gems/packs and gold/packs is collected, so a purchase id only matches
    /// an image when it equals a child's name.
    /// </summary>
    void Awake()
    {
        base.Awake();
        m_gameObject = this.gameObject;
        // Saved so each ShowPopup can put the first child back where it was laid out.
        m_childDefaultPos = m_gameObject.transform.GetChild(0).localPosition;
        m_trans = transform.Find("bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("bg/close_button").GetComponent<UIButton>();
        m_confirmButton = transform.Find("confirm_button").GetComponent<UIButton>();
        m_title = transform.Find("title").GetComponent<SpriteText>();
        m_msg1 = transform.Find("msg1").GetComponent<SpriteText>();
        m_confirmText = transform.Find("confirm_button/confirm_text").GetComponent<SpriteText>();

        m_confirmButton.SetValueChangedDelegate(ConfirmButtonDelegate);
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);

        //Gems packs
        m_gemsGroup = transform.Find("gems").gameObject;
        m_goldGroup = transform.Find("gold").gameObject;

        //gems pack handling
        Transform temp = transform.Find("gems/packs");
        foreach (Transform packGroup in temp)
        {
            m_gemsImgList.Add(packGroup.gameObject);
        }

        //gold imgs
        temp = transform.Find("gold/packs");
        foreach (Transform packGroup in temp)
        {
            m_goldImgList.Add(packGroup.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
    }

    public bool HideScreen(bool immidiate = false)
    {
        // Returns true whatever the base call does.
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    /// <summary>
    /// The background overlay and the close button share this handler. It closes without running
    /// the callback, so only confirming reports back to the caller.
    /// </summary>
    void CloseButtonDelegate(IUIObject obj)
    {
        // The exit sound only plays when the sound table has entries.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        this.ClosePopop();
    }

    /// <summary>
    /// Hides the buttons and the whole popup, then has the menu controller hide its mini popup.
    /// Used by close, confirm and HidePopup.
    /// </summary>
    void ClosePopop()
    {
        m_confirmButton.gameObject.SetActive(false);
        m_closeButton.gameObject.SetActive(false);
        m_gameObject.SetActive(false);
        MenuControllerObject.HideMiniPopupScreen();
    }
    void ConfirmButtonDelegate(IUIObject obj)
    {
        // The popup is closed before the callback runs, so the callback sees it already hidden and
        // always gets an empty string.
        this.ClosePopop();
        if (m_callback != null)
            m_callback(string.Empty);
    }

    /// <summary>
    /// Shows the gold group and hides the gems group. Only the pack image whose object name equals
    /// name stays active, so a name with no matching child leaves every gold image hidden.
    /// </summary>
    void ActivateGold(string name)
    {
        m_gemsGroup.SetActive(false);
        m_goldGroup.SetActive(true);
        for (int i = 0; i < m_goldImgList.Count; i++)
        {
            if (m_goldImgList[i].name == name)
            {
                m_goldImgList[i].SetActive(true);
            }
            else
            {
                m_goldImgList[i].SetActive(false);
            }
        }
    }

    void ActivateGems(string name)
    {
        m_goldGroup.SetActive(false);
        m_gemsGroup.SetActive(true);

        for (int i = 0; i < m_gemsImgList.Count; i++)
        {
            if (m_gemsImgList[i].name == name)
            {
                m_gemsImgList[i].SetActive(true);
            }
            else
            {
                m_gemsImgList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes any visible generic popup before this one opens. Example: purchaseType Gold with
    /// purchaseID goldpack8 and amount 500 sets goldpack8's gift_amount text to 500, then shows
    /// only that gold image.
    /// </summary>
    public void ShowPopup(string title, string msg1, string buttonCaption, ePurchaseType purchaseType, string purchaseID, int amount, System.Action<string> callback, bool showArrow = false)
    {
        if (GenericPopup.IsAnyPopupVisible)
        {
            GenericPopup.HidePopup();
        }

        if (m_gameObject == null)
        {
            return;
        }

        Vector3 vGameObjLoc = m_childDefaultPos;
        m_callback = callback;
        m_gameObject.SetActive(true);

        m_title.Text = title;
        m_msg1.Text = msg1;
        m_purchaseType = purchaseType;
        switch (m_purchaseType)
        {
            case ePurchaseType.Gems:
                // Only these two pack ids get their amount text rewritten. Other gem packs show
                // the amount already set in their artwork.
                if (purchaseID == "gemspack0" || purchaseID == "gemspack8")
                {
                    m_gemsAmountText = transform.Find("gems/packs/" + purchaseID + "/amount/gift_amount").GetComponent<SpriteText>();
                    m_gemsAmountText.Text = amount.ToString();
                }
                ActivateGems(purchaseID);
                break;
            case ePurchaseType.Gold:
                if (purchaseID == "goldpack0" || purchaseID == "goldpack8")
                {
                    m_goldAmountText = transform.Find("gold/packs/" + purchaseID + "/amount/gift_amount").GetComponent<SpriteText>();
                    m_goldAmountText.Text = amount.ToString();
                }
                ActivateGold(purchaseID);
                break;
            default:
                // The order matters: ActivateGold runs last, so the gold group ends up active and
                // the gems group hidden. With an empty name no pack image matches, so all images
                // are off.
                ActivateGems(string.Empty);
                ActivateGold(string.Empty);
                break;
        }

        m_confirmButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);
        m_confirmText.Text = buttonCaption;
        // Resets the first child to the position captured in Awake.
        m_gameObject.transform.GetChild(0).localPosition = vGameObjLoc;

    }

    public void HidePopup() { this.ClosePopop(); }
}
