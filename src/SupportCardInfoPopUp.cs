/*
 * Shows the details of the support card currently selected in the support cards screen and runs
 * its purchase, delivery and activation flow. Awake resolves every child widget by hierarchy path,
 * loads the effect icons and wires the button delegates. ShowScreen reads the card through
 * SupportCardManager using SupportCardsScreen.SelectedCardName, fills the faction, generation and
 * effect texts, and then calls SetCardStatus. SetCardStatus picks one of five statuses and shows
 * only the button sections that status allows. Each purchase or activation handler changes the
 * manager and currency state, then calls SetCardStatus again so the popup reflects the new state.
 * Every handler reads cardData, so ShowScreen must run before any button can be pressed.
 */
using UnityEngine;
using System;

public class SupportCardInfoPopUp : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Root "CardInfo" transform; every other widget lookup in GetAllHandler is a path relative to
    /// it.
    /// </summary>
    private Transform panel;
    /// <summary>
    /// Same object as m_factionImage; it is shown only for cards tied to a faction, not to a
    /// generation or to all robots.
    /// </summary>
    private Transform m_factionObj;
    private UIButton m_factionImage;
    private SpriteText m_factionName;
    private SpriteText m_effectType;
    private SpriteText m_effectPercentage;
    private UIButton m_effectOnImage;
    private Transform m_buildBtnSection;
    private Transform m_delieverBtnSection;
    /// <summary>
    /// Visible only in the delivering state; SetTimer gives it the total duration, the target time
    /// and this popup as its UpdateScreen target.
    /// </summary>
    private TimeCountDown countDownTime;
    private Transform m_instantBtnSection;
    private Transform m_activateBtnSection;
    private SpriteText m_status;
    private UIButton m_buildButton;
    private SpriteText m_delieveryTime;
    private SpriteText m_buildAmount;
    private UIButton m_instantButton;
    private SpriteText m_instantAmount;
    private UIButton m_delieveryButton;
    private SpriteText m_delieveryAmount;
    private UIButton m_activateButton;
    /// <summary>
    /// Assigned in Start rather than Awake; the handlers use it to refresh the selected card's
    /// tile, and ActivateButtonDelegate also uses it to refresh the badge.
    /// </summary>
    private SupportCardsScreen supportCardsDrawer;
    /// <summary>
    /// Set by ShowScreen and null until then; every button handler dereferences it.
    /// </summary>
    private SupportCardData cardData;
    private SpriteText m_cardName;
    private SpriteText m_cardDesc;

    /// <summary>
    /// Prefix of the localisation key; the card name is appended, as in text_id_supportCardName +
    /// CardName.
    /// </summary>
    string text_id_supportCardName = "supportcard_name_";
    string text_id_gen = "generation_";
    string text_id_all = "card_usage_all";
    /// <summary>
    /// A suffix of "1", "2" or "3" is appended to pick the description template for the card's
    /// category.
    /// </summary>
    string text_id_msg = "support_card_message";
    string text_id_active = "activated_label";

    /// <summary>
    /// Recomputed from scratch on every SetCardStatus call, so it never carries over between cards.
    /// </summary>
    eCardStatus m_cardStatus = eCardStatus.NONE;

    private Texture2D m_energyTex;
    private Texture2D m_coinTex;
    private Texture2D m_healthTex;
    private Texture2D m_lightAttackTex;
    private Texture2D m_heavyAttackTex;
    private Texture2D m_revengeAttackTex;

    /// <summary>
    /// Found by name anywhere in the scene, not under this popup; it receives the status strings
    /// "SetActiveTrue", "SetActiveFalse" or "Completed".
    /// </summary>
    private RobotShopHologram m_researchingText;


    void Awake()
    {
        // The base setup runs first, then the lookups; GetAllHandler needs the "CardInfo"
        // hierarchy to exist at Awake time.
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        // The drawer is fetched in Start, after every Awake has run, so the menu controller's
        // reference is available by then.
        supportCardsDrawer = MenuControllerObject.ReserachCardsScreen;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Transform.Find returns null for a missing path, so a renamed child in the prefab makes the
    /// chained GetComponent call throw a NullReferenceException during Awake.
    /// </summary>
    public void GetAllHandler()
    {
        panel = transform.Find("CardInfo");

        m_factionObj = panel.Find("info_bar/faction_img");
        m_factionImage = panel.Find("info_bar/faction_img").GetComponent<UIButton>();
        m_factionName = panel.Find("info_bar/faction_img/faction_name").GetComponent<SpriteText>();
        m_effectType = panel.Find("info_bar/effect_type").GetComponent<SpriteText>();

        m_effectPercentage = panel.Find("effect_bar/effect_percentage").GetComponent<SpriteText>();
        m_effectOnImage = panel.Find("effect_bar/effect_on").GetComponent<UIButton>();

        m_buildBtnSection = panel.Find("upgrade_panel/build");
        m_delieverBtnSection = panel.Find("upgrade_panel/deliver");
        countDownTime = panel.Find("upgrade_panel/count_down_time").GetComponent<TimeCountDown>();
        m_instantBtnSection = panel.Find("upgrade_panel/instant_build");
        m_activateBtnSection = panel.Find("upgrade_panel/activate");
        m_status = panel.Find("upgrade_panel/status").GetComponent<SpriteText>();

        m_buildButton = m_buildBtnSection.Find("build_button").GetComponent<UIButton>();
        m_delieveryTime = m_buildBtnSection.Find("deliverytime").GetComponent<SpriteText>();
        m_buildAmount = m_buildBtnSection.Find("build_button/gold_amount").GetComponent<SpriteText>();

        m_instantButton = m_instantBtnSection.Find("instant_build_button").GetComponent<UIButton>();
        m_instantAmount = m_instantBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();

        m_delieveryButton = m_delieverBtnSection.Find("deliver_button").GetComponent<UIButton>();
        m_delieveryAmount = m_delieverBtnSection.Find("deliver_button/gems_amount").GetComponent<SpriteText>();

        m_activateButton = m_activateBtnSection.Find("activate_button").GetComponent<UIButton>();

        m_cardName = panel.Find("info_bar/card_name").GetComponent<SpriteText>();
        m_cardDesc = panel.Find("info_bar/card_desc").GetComponent<SpriteText>();

        // Resources.Load returns null for a missing asset, and the "as Texture2D" cast returns
        // null for an asset of another type; either case leaves that icon blank.
        m_healthTex = Resources.Load("support_card_effects/health") as Texture2D;
        m_heavyAttackTex = Resources.Load("support_card_effects/heavy_damage") as Texture2D;
        m_lightAttackTex = Resources.Load("support_card_effects/light_damage") as Texture2D;
        m_revengeAttackTex = Resources.Load("support_card_effects/revenge_damage") as Texture2D;
        m_coinTex = Resources.Load("support_card_effects/gold") as Texture2D;
        m_energyTex = Resources.Load("support_card_effects/energy") as Texture2D;

        // The delegates run on each tap; none of them check the sender, so they act only on the
        // stored cardData.
        m_buildButton.SetValueChangedDelegate(BuyButtonDelegate);
        m_instantButton.SetValueChangedDelegate(InstantBuyDelegate);
        m_delieveryButton.SetValueChangedDelegate(DeliveryButtonDelegate);
        m_activateButton.SetValueChangedDelegate(ActivateButtonDelegate);
        m_factionImage.SetValueChangedDelegate(FactionInfoClick);

        // GameObject.Find searches the whole scene and sees only active objects, so "ResearchText"
        // must be active when Awake runs.
        m_researchingText = GameObject.Find("ResearchText").GetComponent<RobotShopHologram>();
    }

    public void ShowScreen(bool immidiate = false)
    {
        // The card is looked up again on each show, so the popup always describes whichever card
        // the drawer has selected at that moment.
        cardData = SupportCardManager.Instance.GetCardDetails(SupportCardsScreen.SelectedCardName);
        string generation;

        // Targeting is chosen by priority: all-type first, then generation, then faction. A card
        // with CardAll set shows "all_label" and an empty generation string, even if it also has a
        // generation.
        if (cardData.CardAll != eAllType.NONE)
        {
            m_factionObj.gameObject.SetActive(false);
            m_effectType.Text = GetTextById("all_label");
            generation = string.Empty;
        }
        else
        {
            if (cardData.CardGeneration != eGenerationType.NONE)
            {
                m_factionObj.gameObject.SetActive(false);
                m_effectType.Text = GetTextById(cardData.CardGeneration.ToString());
                // The same localised generation name fills both the effect type label and the {2}
                // argument of the description template.
                generation = GetTextById(cardData.CardGeneration.ToString());
            }
            else
            {
                m_factionObj.gameObject.SetActive(true);
                // The faction icon path is built from the lowercased enum name under
                // "events_images/"; a faction with no matching texture shows no image.
                m_factionImage.SetTexture(Resources.Load("events_images/" + cardData.CardFaction.ToString().ToLower()) as Texture2D);
                m_factionName.Text = GetTextById("faction_" + cardData.CardFaction);
                m_effectType.Text = string.Empty;
                // For faction cards the effect type label is cleared, and the faction name instead
                // becomes the {2} argument of the description.
                generation = GetTextById("faction_" + cardData.CardFaction.ToString());
            }
        }

        // The category picks both the icon and the template. Health and the three damage kinds use
        // template 1, energy uses 2, and coins uses 3 with only two arguments. An unlisted
        // category leaves the icon and description from the previously shown card.
        switch (cardData.CardCatergory)
        {

            case eCardCategory.HEALTH:
                m_effectOnImage.SetTexture(m_healthTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "1"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory), generation);
                break;
            case eCardCategory.LIGHTDAMAGE:
                m_effectOnImage.SetTexture(m_lightAttackTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "1"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory), generation);
                break;
            case eCardCategory.HEAVYDAMAGE:
                m_effectOnImage.SetTexture(m_heavyAttackTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "1"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory), generation);
                break;
            case eCardCategory.REVENGEDAMAGE:
                m_effectOnImage.SetTexture(m_revengeAttackTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "1"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory), generation);
                break;
            case eCardCategory.ENERGY:
                m_effectOnImage.SetTexture(m_energyTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "2"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory), generation);
                break;
            case eCardCategory.COINS:
                m_effectOnImage.SetTexture(m_coinTex);
                m_cardDesc.Text = string.Format(GetTextById(text_id_msg + "3"), cardData.CardValue.ToString(), GetTextById("cardcategory_" + cardData.CardCatergory));
                break;
            default:
                break;
        }

        // Example: a CardValue of 15 gives "+15%".
        m_effectPercentage.Text = "+" + cardData.CardValue + "%";
        m_cardName.Text = GetTextById(text_id_supportCardName + cardData.CardName);

        // Runs last so the button sections reflect the ownership state of the card that was just
        // loaded.
        SetCardStatus();
    }

    /// <summary>
    /// Hides the research hologram and resets the projected XP bar to the no-card projection, which
    /// removes the preview that the BUY state may have set. It always returns true.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        m_researchingText.Status("SetActiveFalse");
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        return true;
    }

    /// <summary>
    /// Completing finished deliveries before recomputing the status is what lets a card move from
    /// DELIVERING to DELIVERED while the popup is open.
    /// </summary>
    public void UpdateScreen()
    {
        SupportCardManager.Instance.CompleteInProgressSupportCards();
        SetCardStatus();
    }

    /// <summary>
    /// An empty name is returned as the back target.
    /// </summary>
    public string BackScreenName()
    {
        return string.Empty;
    }

    private void BuyButtonDelegate(IUIObject obj)
    {
        BuyUsingGold();
    }

    /// <summary>
    /// Buys the card outright with gems. The &gt;= test means an exact balance is enough. On
    /// success the card is owned at once, so the SetCardStatus call that follows lands on OWNED.
    /// </summary>
    private void InstantBuyDelegate(IUIObject obj)
    {
        int cost = cardData.CardPrice.Gems;
        int balance = UserData.Instance.BalanceCurrency.Gems;

        if (balance >= cost)
        {
            // The Count check skips sound while the effects dictionary is still empty, so the key
            // lookup is not attempted on an empty dictionary.
            if(UISFXHelper.uiSfxDict.Count >0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

            SupportCardManager.Instance.OwnCardInRealMoney(cardData.CardName);
            UserData.Instance.BalanceCurrency.SubtractGems(cost);
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            SetCardStatus();
            supportCardsDrawer.SelectedCard.SetBoughtCardStatus();

            // The card is applied to the selected robot, and the PvP profile's robot is rebuilt
            // from its name so the profile picks up the new stats.
            UserData.Instance.SelectedRobot.ApplySupportCard();
            ServerCodeWrapper.Instance.MyPvPProfile.Robot = new PlayerRobot(ServerCodeWrapper.Instance.MyPvPProfile.RobotName, false);

            // AddCurrentXP returns true when the XP gain crosses a level, and that triggers the
            // level-up mini popup.
            if (XPManager.Instance.AddCurrentXP(cardData.CardName, true))
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();

			// Custom Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "Buy Research", cost);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", cost, "GEMS", "Buy Research");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "Research", cardData.CardName, "bought_by_gems", 0);
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");

            // When gems are short, a confirm popup is shown. Its callback records the purchase
            // reason for analytics and opens the shop on the gems tab.
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                                   GetTextById("buy_missing_gems_msg"),
                                   string.Empty,
                                   GetTextById("enter_shop_text"),
                                   GenericPopup.PopupType.Confirm,
                                   (string status) =>
                                   {
                                       if (UISFXHelper.uiSfxDict.Count > 0)
                                           AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                                       //analytics
                                       CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GEMS;
                                       CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;

                                       ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                                       MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                                   },
                                   false);
        }
    }

    /// <summary>
    /// Skips the rest of a delivery for gems. The cost comes from the remaining duration and is
    /// recomputed at tap time, so it can be lower than the amount shown when DelieverState last
    /// ran.
    /// </summary>
    private void DeliveryButtonDelegate(IUIObject obj)
    {
        int cost = Utility.ConvertTimeToGems(SupportCardManager.Instance.GetCardDeliveryDiffDuration(cardData.CardName));
        int balance = UserData.Instance.BalanceCurrency.Gems;

        if (balance >= cost)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol, false, "amtag_SFX");

            // After delivery SetCardStatus recomputes the state from the manager's lists; the card
            // is applied to the robot here rather than at the later activate step.
            SupportCardManager.Instance.DeliverCard(cardData.CardName);
            UserData.Instance.BalanceCurrency.SubtractGems(cost);
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            SetCardStatus();
            supportCardsDrawer.SelectedCard.SetBoughtCardStatus();

            UserData.Instance.SelectedRobot.ApplySupportCard();
            ServerCodeWrapper.Instance.MyPvPProfile.Robot = new PlayerRobot(ServerCodeWrapper.Instance.MyPvPProfile.RobotName, false);

			// Custom Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "Skip Research", cost);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", cost, "GEMS", "Skip Research");

        }
        else
        {
            // This branch plays "_UI_MENU" rather than the not-enough-resources clip used by the
            // other two purchase paths.
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                                   GetTextById("buy_missing_gems_msg"),
                                   string.Empty,
                                   GetTextById("enter_shop_text"),
                                   GenericPopup.PopupType.Confirm,
                                   (string status) =>
                                   {
                                       if (UISFXHelper.uiSfxDict.Count > 0)
                                           AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                                       //analytics
                                       CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_SUPPORTCARD_DELIVERY;
                                       CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;

                                       ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                                       MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                                   },
                                   false);
        }
    }

    /// <summary>
    /// Activation checks no cost or balance. It relies on SetCardStatus having shown the activate
    /// button only in the DELIVERED state.
    /// </summary>
    private void ActivateButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol, false, "amtag_SFX");

        SupportCardManager.Instance.ActivateCard(cardData.CardName);

        SetCardStatus();

        supportCardsDrawer.SelectedCard.SetBoughtCardStatus();

        UserData.Instance.SelectedRobot.ApplySupportCard();

        ServerCodeWrapper.Instance.MyPvPProfile.Robot = new PlayerRobot(ServerCodeWrapper.Instance.MyPvPProfile.RobotName, false);

        // The drawer badge is refreshed after activation so its count matches the manager's new
        // card lists.
        supportCardsDrawer.UpdateBadge();
    }

    /// <summary>
    /// The checks run in order: level lock, owned, in progress, completed, buy. The lock test comes
    /// first, so a card with UnlockLevel 10 shows LOCKED at level 8 even if it is already owned.
    /// </summary>
    private void SetCardStatus()
    {
        if (cardData.UnlockLevel > XPManager.Instance.CurrentLevel)
        {
            m_cardStatus = eCardStatus.LOCKED;
        }
        else if (SupportCardManager.Instance.OwnedCards.Contains(cardData.CardName))
        {
            m_cardStatus = eCardStatus.OWNED;
        }
        else if (SupportCardManager.Instance.IsCardInProgressList(cardData.CardName))
        {
            m_cardStatus = eCardStatus.DELIVERING;
        }
        else if (SupportCardManager.Instance.IsCardInCompletedList(cardData.CardName))
        {
            m_cardStatus = eCardStatus.DELIVERED;
        }
        else
        {
            m_cardStatus = eCardStatus.BUY;
        }

        // The XP bar is first reset to the no-card projection; only the BUY case then previews the
        // XP this card would add.
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));

        switch (m_cardStatus)
        {
            case eCardStatus.BUY:
                m_researchingText.Status("SetActiveFalse");
                MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(cardData.CardName));
                BuyState();
                break;
            case eCardStatus.OWNED:
                m_researchingText.Status("SetActiveFalse");
                OwnedState();
                break;
            case eCardStatus.DELIVERING:
                m_researchingText.Status("SetActiveTrue");
                DelieverState();
                break;
            case eCardStatus.DELIVERED:
                m_researchingText.Status("Completed");
                ActivateState();
                break;
            case eCardStatus.LOCKED:
                m_researchingText.Status("SetActiveFalse");
                LockedState();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// BuyState shows the gold build section and the gem instant section with their prices and the
    /// delivery time. The gold section is hidden when the gold price is zero or negative, which
    /// leaves only the gem purchase.
    /// </summary>
    private void BuyState()
    {
        m_buildBtnSection.gameObject.SetActive(true);
        m_instantBtnSection.gameObject.SetActive(true);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(false);

        m_instantAmount.Text = "‰ " + cardData.CardPrice.Gems;
        // The custom "###,###" format groups thousands, so 12500 becomes "12,500" with the
        // culture's separator; a zero price formats as empty, but that section is hidden in that
        // case anyway.
        m_buildAmount.Text = "∞ " + cardData.CardPrice.Gold.ToString("###,###");
        m_delieveryTime.Text = Utility.FormatTimeEx(cardData.DelieveryTime);

        if (cardData.CardPrice.Gold <= 0)
        {
            m_buildBtnSection.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every action section is hidden; only the status text shows, set to the activated label.
    /// </summary>
    private void OwnedState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = GetTextById(text_id_active);
        m_activateBtnSection.gameObject.SetActive(false);
    }

    /// <summary>
    /// DelieverState shows only the skip-delivery section and the countdown. Its gem label uses the
    /// same time-to-gems conversion as DeliveryButtonDelegate.
    /// </summary>
    private void DelieverState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(true);
        countDownTime.gameObject.SetActive(true);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(false);

        SetTimer();
        m_delieveryAmount.Text = "‰ " + Utility.ConvertTimeToGems(SupportCardManager.Instance.GetCardDeliveryDiffDuration(cardData.CardName));
    }

    /// <summary>
    /// ActivateState shows only the activate section and clears the status text.
    /// </summary>
    private void ActivateState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets MaxDuration to the card's full delivery time and TargetTime to the completion time
    /// stored by the manager. It also gives the countdown this popup as its UpdateScreen target.
    /// </summary>
    private void SetTimer()
    {
        countDownTime.MaxDuration = cardData.DelieveryTime;
        countDownTime.TargetTime = SupportCardManager.Instance.SupportCardDeliveryTime(cardData.CardName);
        countDownTime.UpdateScreen = this;
    }

    /// <summary>
    /// The "state_locked" template receives the unlock level as {0}.
    /// </summary>
    private void LockedState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Format(GetTextById("state_locked"), cardData.UnlockLevel);
        m_activateBtnSection.gameObject.SetActive(false);
    }

    /// <summary>
    /// Buys the card with gold, which starts a timed delivery. BuySupportCard returns the
    /// completion time, and a notification is scheduled only if that time is still in the future,
    /// so a card with no delivery time schedules none. Gold is subtracted after the purchase, and
    /// SetCardStatus then shows whichever state the manager now reports.
    /// </summary>
    void BuyUsingGold()
    {
        if (UserData.Instance.BalanceCurrency.Gold >= cardData.CardPrice.Gold)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

            DateTime researchfinished = SupportCardManager.Instance.BuySupportCard(cardData.CardName);
            if (researchfinished > DateTime.Now)
            {
                string msg = string.Format(MenuBaseScreen.GetTextByTextID("research_finished_building"), MenuBaseScreen.GetTextByTextID("supportcard_name_" + cardData.CardName));
                CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.support_card_delivering,
                                                                            msg,
                                                                            researchfinished,
                                                                            "ironkill_notification_sound",
                                                                            1,
                                                                            "noimage",
                                                                            true);
            }
            UserData.Instance.BalanceCurrency.SubtractGold(cardData.CardPrice.Gold);
            // Unlike the gem paths, this path does not refresh the drawer's selected card or apply
            // the card to the robot, because the card is not owned yet.
            SetCardStatus();
            
            if (XPManager.Instance.AddCurrentXP(cardData.CardName, true))
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();

			// Custom Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "Buy Research", cardData.CardPrice.Gold);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GOLD", cardData.CardPrice.Gold, "GOLD", "Buy Research");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "Buy Research", cardData.CardName, "bought_via_gold", 0);
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");

            // When gold is short, the confirm popup opens the shop on the gold tab and tags the
            // purchase reason with the gold support card reason.
            GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),
                                      GetTextById("buy_missing_gold_msg"),
                                      string.Empty,
                                      GetTextById("enter_shop_text"),
                                      GenericPopup.PopupType.Confirm,
                                      (string status)  =>
                                      {
                                          if (UISFXHelper.uiSfxDict.Count > 0)
                                              AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                                          //analytics
                                          CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GOLD;
                                          CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;

                                          ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GOLD;
                                          MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                                      },
                                      false);
        }
    }

    /// <summary>
    /// Shows a help bubble at the tapped faction icon, with the faction's localised name as the
    /// title and "faction_info" as the body.
    /// </summary>
    void FactionInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById("faction_" + cardData.CardFaction), GetTextById("faction_info"), 4);
    }
}
