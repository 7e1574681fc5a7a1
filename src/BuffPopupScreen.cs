/*
 * Shows a popup describing the single buff type stored in BuffManager.Instance.BuffType: icon,
 * title, message, multiplier and gem price. Its buy button either spends the gems and records the
 * purchase, or offers to open the shop's gems tab. ShowScreen has to run before BuyBuff because
 * the Show*Info method it picks sets m_iBuffPriceInGems, which BuyBuff checks and subtracts. Until
 * BuffManager.Instance.IsBuffIntroduced is true, the popup runs a first-purchase flow: dismissal
 * is disabled, an arrow is shown and the health buff is free. The first purchase sets
 * IsBuffIntroduced to true.
 */
using UnityEngine;

public class BuffPopupScreen : PopupBase, IMenuScreen
{
    /// <summary>
    /// m_trans and the close button share CloseButtonDelegate, so either one hides the popup.
    /// </summary>
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_healthBuffButton;
    private UIButton m_lightAttackBuffButton;
    private UIButton m_heavyAttackBuffButton;
    private UIButton m_abilityBuffButton;
    private UIButton m_revengeBuffButton;
    private UIButton m_buyButton;
    private SpriteText m_buffTitle;
    private SpriteText m_buffStatus;
    private SpriteText m_buffMsg;
    private SpriteText m_buffPrice;
    /// <summary>
    /// Arrow used only in the first-purchase flow; ShowScreen hides it and CallBuffTutorial shows
    /// it again.
    /// </summary>
    private GameObject m_buffBuyArrow;

    /// <summary>
    /// Price of the buff currently shown, as set by the last Show*Info call; it is 0 for the health
    /// buff while IsBuffIntroduced is false.
    /// </summary>
    private int m_iBuffPriceInGems;

    // find every label and buttons' handler
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();

    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Calls the base lookup first, then resolves widgets by fixed paths under buff; the price
    /// label sits under the buy button. A missing node makes the chained GetComponent throw.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_trans = transform.Find("buff/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("buff/bg/close_button").GetComponent<UIButton>();
        m_buyButton = transform.Find("buff/buy_button").GetComponent<UIButton>();
        m_healthBuffButton = transform.Find("buff/buff_health_image").GetComponent<UIButton>();
        m_lightAttackBuffButton = transform.Find("buff/buff_lightattack_image").GetComponent<UIButton>();
        m_heavyAttackBuffButton = transform.Find("buff/buff_heavyattack_image").GetComponent<UIButton>();
        m_abilityBuffButton = transform.Find("buff/buff_ability_image").GetComponent<UIButton>();
        m_revengeBuffButton = transform.Find("buff/buff_revenge_image").GetComponent<UIButton>();
        m_buffTitle = transform.Find("buff/buff_title").GetComponent<SpriteText>();
        m_buffStatus = transform.Find("buff/buff_status").GetComponent<SpriteText>();
        m_buffMsg = transform.Find("buff/buff_msg").GetComponent<SpriteText>();
        m_buffPrice = transform.Find("buff/buy_button/buy_text").GetComponent<SpriteText>();
        m_buffBuyArrow = transform.Find("buff/arrow").gameObject;

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
    }

    /// <summary>
    /// Picks the content from BuffManager.Instance.BuffType, so the caller must set it before
    /// showing. A type outside the five cases leaves the texts, icons and price from the previous
    /// showing.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        switch (BuffManager.Instance.BuffType)
        {
            case eBuffType.Health:
                ShowHealthBuffInfo();
                break;

            case eBuffType.LightAttack:
                ShowLightAttackBuffInfo();
                break;

            case eBuffType.HeavyAttack:
                ShowHeavyAttackBuffInfo();
                break;

            case eBuffType.Ability:
                ShowAbilityBuffInfo();
                break;

            case eBuffType.Revenge:
                ShowRevengeBuffInfo();
                break;
        }
        
        // The arrow is reset to hidden on every showing, and CallBuffTutorial turns it back on
        // only before the first purchase.
        m_buffBuyArrow.SetActive(false);
        CallBuffTutorial();
    }
    /// <summary>
    /// Before the first purchase, disables both dismiss controls and shows the arrow. The buy
    /// button stays enabled, so buying is the only way out using the popup's own controls.
    /// </summary>
    public void CallBuffTutorial()
    {
        if (!BuffManager.Instance.IsBuffIntroduced)
        {
            ButtonControl(false);
            m_buffBuyArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Covers only the two dismiss controls, not the buy button or the five icons.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_trans.controlIsEnabled = enable;
        m_closeButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Always reports true, whatever the base call does.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// Always returns string.Empty; the base call's result is not used.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        MenuControllerObject.HideMiniPopupScreen();
    }

    private void BuyButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        BuyBuff();
    }

    /// <summary>
    /// Affordability is gems &gt;= price, so a price of 0 passes for any balance that is not
    /// negative. For example, 120 gems against a price of 100 goes ahead and leaves 20.
    /// </summary>
    public void BuyBuff()
    {
        int gems = UserData.Instance.BalanceCurrency.Gems;

        if (gems >= m_iBuffPriceInGems)
        {
            // First-purchase path: hides the arrow, marks the intro as done and re-enables
            // dismissal before BuffManager.BuyBuff runs, then asks the league fight info popup to
            // continue its FTUE.
            if (!BuffManager.Instance.IsBuffIntroduced)
            {
                m_buffBuyArrow.SetActive(false);
                BuffManager.Instance.IsBuffIntroduced = true;
                ButtonControl(true);
                MenuControllerObject.LeagueFightInfoPopUp.CallFTUE();
            }

            // Order of steps: record the buff, subtract the gems, refresh the currency display,
            // refresh the current popup if there is one, then hide this mini popup.
            BuffManager.Instance.BuyBuff();
            UserData.Instance.BalanceCurrency.SubtractGems(m_iBuffPriceInGems);
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if (MenuControllerObject.CurrentPopUpScreen != null)
            {
                MenuControllerObject.CurrentPopUpScreen.UpdateScreen();
            }

            MenuControllerObject.HideMiniPopupScreen();

            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BOOST_EQUIP"], Globals.SFXVol, false, "amtag_SFX");

            // Analytics and the GameAnalytics sink event are skipped for a zero price, so the free
            // first health buff is not logged as gem spending.
            if (m_iBuffPriceInGems != 0)
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "buff", m_iBuffPriceInGems);
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", BuffManager.Instance.BuffType.ToString(), Globals.FightCategory.ToString(), "buy buff", m_iBuffPriceInGems);
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "bought", 0);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", m_iBuffPriceInGems, "GEMS", BuffManager.Instance.BuffType.ToString());
            }
        }

        else
        {
            // Not enough gems: shows a confirm popup. Its callback does not read status; when
            // invoked, it opens the shop on the gems tab and stores the buy-buff purchase reason
            // together with the buff type.
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                GetTextById("buy_missing_gems_msg"),
                string.Empty, GetTextById("enter_shop_text"),
                GenericPopup.PopupType.Confirm, (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                    ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                    MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_BUFF;
                    CustomAnalytics.PURCHASE_REASON_ST3 = BuffManager.Instance.BuffType.ToString();
                }, false);
        }
    }

    /// <summary>
    /// Shows only the health icon. Before the intro is done, the multiplier shows 1 and the real
    /// price is read and then overwritten with 0 and the free text, so BuyBuff charges nothing.
    /// </summary>
    private void ShowHealthBuffInfo()
    {
        m_buffTitle.Text = GetTextById("health_boost_title");
        m_buffMsg.Text = GetTextById("health_boost_msg");
        m_healthBuffButton.gameObject.SetActive(true);
        m_lightAttackBuffButton.gameObject.SetActive(false);
        m_heavyAttackBuffButton.gameObject.SetActive(false);
        m_abilityBuffButton.gameObject.SetActive(false);
        m_revengeBuffButton.gameObject.SetActive(false);
        if (!BuffManager.Instance.IsBuffIntroduced)
            m_buffStatus.Text = GetTextById("boost_multiplier_text") + "1";
        else
            m_buffStatus.Text = GetTextById("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.Health);
        m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.Health);
        m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();

        if (!BuffManager.Instance.IsBuffIntroduced)
        {
            m_iBuffPriceInGems = 0;
            m_buffPrice.Text = GetTextById("free_text");
        }
    }

    /// <summary>
    /// Shows only the light attack icon. This type has no intro case, so it shows the GetNumberBuff
    /// count and the full price even before the first purchase.
    /// </summary>
    private void ShowLightAttackBuffInfo()
    {
        m_buffTitle.Text = GetTextById("lightattack_boost_title");
        m_buffMsg.Text = GetTextById("lightattack_boost_msg");
        m_healthBuffButton.gameObject.SetActive(false);
        m_lightAttackBuffButton.gameObject.SetActive(true);
        m_heavyAttackBuffButton.gameObject.SetActive(false);
        m_abilityBuffButton.gameObject.SetActive(false);
        m_revengeBuffButton.gameObject.SetActive(false);
        m_buffStatus.Text = GetTextById("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.LightAttack);
        m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.LightAttack);
        m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
    }

    /// <summary>
    /// Shows only the heavy attack icon, with its count and full price and no intro case.
    /// </summary>
    private void ShowHeavyAttackBuffInfo()
    {
        m_buffTitle.Text = GetTextById("heavyattack_boost_title");
        m_buffMsg.Text = GetTextById("heavyattack_boost_msg");
        m_healthBuffButton.gameObject.SetActive(false);
        m_lightAttackBuffButton.gameObject.SetActive(false);
        m_heavyAttackBuffButton.gameObject.SetActive(true);
        m_abilityBuffButton.gameObject.SetActive(false);
        m_revengeBuffButton.gameObject.SetActive(false);
        m_buffStatus.Text = GetTextById("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.HeavyAttack);

        m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.HeavyAttack);
        m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
    }

    /// <summary>
    /// Shows only the ability icon, with its count and full price and no intro case.
    /// </summary>
    private void ShowAbilityBuffInfo()
    {
        m_buffTitle.Text = GetTextById("ability_boost_title");
        m_buffMsg.Text = GetTextById("ability_boost_msg");
        m_healthBuffButton.gameObject.SetActive(false);
        m_lightAttackBuffButton.gameObject.SetActive(false);
        m_heavyAttackBuffButton.gameObject.SetActive(false);
        m_abilityBuffButton.gameObject.SetActive(true);
        m_revengeBuffButton.gameObject.SetActive(false);
        m_buffStatus.Text = GetTextById("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.Ability);

        m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.Ability);
        m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
    }

    /// <summary>
    /// Shows only the revenge icon, with its count and full price and no intro case.
    /// </summary>
    private void ShowRevengeBuffInfo()
    {
        m_buffTitle.Text = GetTextById("revenge_boost_title");
        m_buffMsg.Text = GetTextById("revenge_boost_msg");
        m_healthBuffButton.gameObject.SetActive(false);
        m_lightAttackBuffButton.gameObject.SetActive(false);
        m_heavyAttackBuffButton.gameObject.SetActive(false);
        m_abilityBuffButton.gameObject.SetActive(false);
        m_revengeBuffButton.gameObject.SetActive(true);
        m_buffStatus.Text = GetTextById("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.Revenge);
        m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.Revenge);
        m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();

    }
}
