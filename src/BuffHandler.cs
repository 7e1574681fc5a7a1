/*
 * Mirrors the buff state held by BuffManager.Instance onto five buff slots (health, light attack,
 * heavy attack, ability and revenge) and turns taps on those slots into equip, unequip or a
 * request to buy. Awake caches every slot's widgets by hierarchy path and wires the five slot
 * buttons. SetBuffStatus then rereads each count and status and shows or hides that slot's buy,
 * equipped and count widgets. A tap first writes the slot's type into
 * BuffManager.Instance.BuffType, then either toggles equipment and refreshes the current popup
 * screen or, when none are owned, opens the buff popup. ButtonControl and HealthButtonControl lock
 * or unlock taps.
 */
using UnityEngine;

// it controls buff button

public class BuffHandler : MenuBaseScreen
{
    /// <summary>
    /// The five slot roots; these are the only buttons in this class that get a tap delegate, while
    /// the buy, equipped and count widgets below are only shown or hidden.
    /// </summary>
    private UIButton m_healthBuffButton; 
    private UIButton m_lightAttackBuffButton; 
    private UIButton m_heavyAttackBuffButton;
    private UIButton m_abilityBuffButton;
    private UIButton m_revengeBuffButton;

    /// <summary>
    /// Per-slot purchase indicator, active only while that slot's status is Buy.
    /// </summary>
    private UIButton m_buyHealthBuffButton; 
    private UIButton m_buyLightAttackBuffButton;
    private UIButton m_buyHeavyAttackBuffButton;
    private UIButton m_buyAbilityBuffButton;
    private UIButton m_buyRevengeBuffButton;

    /// <summary>
    /// Per-slot marker, active only while that slot's status is Equipped.
    /// </summary>
    private UIButton m_equippedHealthBuffButton;
    private UIButton m_equippedLightAttackBuffButton;
    private UIButton m_equippedHeavyAttackBuffButton;
    private UIButton m_equippedAbilityBuffButton;
    private UIButton m_equippedRevengeBuffButton;


    /// <summary>
    /// Per-slot holder of the owned-count label, active for Equipped and NotEquipped and hidden for
    /// Buy.
    /// </summary>
    private UIButton m_numHealthBuffButton;
    private UIButton m_numLightAttackBuffButton;
    private UIButton m_numHeavyAttackBuffButton;
    private UIButton m_numAbilityBuffButton;
    private UIButton m_numRevengeBuffButton;

    /// <summary>
    /// Count labels found under each holder; every SetBuffStatus call rewrites their text, even
    /// while the holder is hidden.
    /// </summary>
    private SpriteText m_numHealthBuff;
    private SpriteText m_numLightAttackBuff;
    private SpriteText m_numHeavyAttackBuff;
    private SpriteText m_numAbilityBuff;
    private SpriteText m_numRevengeBuff;

    /// <summary>
    /// Lookups and delegate wiring happen in Awake so the cached references are filled before this
    /// object's own Start and first update.
    /// </summary>
    private void Awake()
    {
        GetAllHandler();
    }

    private void Start()
    {

    }

    /// <summary>
    /// Each slot is resolved by a fixed path under fightinfo/panel_2, with children buff_buy,
    /// buff_equipped and buff_num_holder, and the count label sits under the holder. If a path is
    /// missing, Find returns null and the chained GetComponent throws, so renaming a node in the
    /// hierarchy means changing the matching string here.
    /// </summary>
    private void GetAllHandler()
    {
        m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
        m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
        m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
        m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
        m_numHealthBuff = m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

        m_lightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack").GetComponent<UIButton>();
        m_buyLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_buy").GetComponent<UIButton>();
        m_equippedLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_equipped").GetComponent<UIButton>();
        m_numLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_num_holder").GetComponent<UIButton>();
        m_numLightAttackBuff = m_numLightAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

        m_heavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack").GetComponent<UIButton>();
        m_buyHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_buy").GetComponent<UIButton>();
        m_equippedHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_equipped").GetComponent<UIButton>();
        m_numHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_num_holder").GetComponent<UIButton>();
        m_numHeavyAttackBuff = m_numHeavyAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

        m_abilityBuffButton = transform.Find("fightinfo/panel_2/buff_ability").GetComponent<UIButton>();
        m_buyAbilityBuffButton = transform.Find("fightinfo/panel_2/buff_ability/buff_buy").GetComponent<UIButton>();
        m_equippedAbilityBuffButton = transform.Find("fightinfo/panel_2/buff_ability/buff_equipped").GetComponent<UIButton>();
        m_numAbilityBuffButton = transform.Find("fightinfo/panel_2/buff_ability/buff_num_holder").GetComponent<UIButton>();
        m_numAbilityBuff = m_numAbilityBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

        m_revengeBuffButton = transform.Find("fightinfo/panel_2/buff_revenge").GetComponent<UIButton>();
        m_buyRevengeBuffButton = transform.Find("fightinfo/panel_2/buff_revenge/buff_buy").GetComponent<UIButton>();
        m_equippedRevengeBuffButton = transform.Find("fightinfo/panel_2/buff_revenge/buff_equipped").GetComponent<UIButton>();
        m_numRevengeBuffButton = transform.Find("fightinfo/panel_2/buff_revenge/buff_num_holder").GetComponent<UIButton>();
        m_numRevengeBuff = m_numRevengeBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

        // Only the five slot roots get handlers, and each handler is bound to a single buff type,
        // so the order of these calls does not matter.
        m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
        m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
        m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
        m_abilityBuffButton.SetValueChangedDelegate(AbilityBuffButtonDelegate);
        m_revengeBuffButton.SetValueChangedDelegate(RevengeBuffButtonDelegate);
    }

    /// <summary>
    /// Writes the owned count first, then sets visibility from the status: Buy shows only the buy
    /// indicator, Equipped shows the marker and the count, and NotEquipped shows only the count. A
    /// status outside these three cases leaves the widgets as they were. The other four Set*Status
    /// methods follow the same table for their own slot.
    /// </summary>
    private void SetHealthStatus()
    {
        m_numHealthBuff.Text = BuffManager.Instance.NumberHealthBuff.ToString();

        switch (BuffManager.Instance.HealthBuffStatus)
        {
            case eBuffStatus.Buy:
                m_buyHealthBuffButton.gameObject.SetActive(true);
                m_equippedHealthBuffButton.gameObject.SetActive(false);
                m_numHealthBuffButton.gameObject.SetActive(false);
                break;

            case eBuffStatus.Equipped:
                m_buyHealthBuffButton.gameObject.SetActive(false);
                m_equippedHealthBuffButton.gameObject.SetActive(true);
                m_numHealthBuffButton.gameObject.SetActive(true);
                break;

            case eBuffStatus.NotEquipped:
                m_buyHealthBuffButton.gameObject.SetActive(false);
                m_equippedHealthBuffButton.gameObject.SetActive(false);
                m_numHealthBuffButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Same visibility table as the health slot, driven by the light attack count and status.
    /// </summary>
    private void SetLightAttackStatus()
    {
        m_numLightAttackBuff.Text = BuffManager.Instance.NumberLightAttackBuff.ToString();

        switch (BuffManager.Instance.LightAttackBuffStatus)
        {
            case eBuffStatus.Buy:
                m_buyLightAttackBuffButton.gameObject.SetActive(true);
                m_equippedLightAttackBuffButton.gameObject.SetActive(false);
                m_numLightAttackBuffButton.gameObject.SetActive(false);
                break;

            case eBuffStatus.Equipped:
                m_buyLightAttackBuffButton.gameObject.SetActive(false);
                m_equippedLightAttackBuffButton.gameObject.SetActive(true);
                m_numLightAttackBuffButton.gameObject.SetActive(true);
                break;

            case eBuffStatus.NotEquipped:
                m_buyLightAttackBuffButton.gameObject.SetActive(false);
                m_equippedLightAttackBuffButton.gameObject.SetActive(false);
                m_numLightAttackBuffButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Same visibility table as the health slot, driven by the heavy attack count and status.
    /// </summary>
    private void SetHeavyAttackStatus()
    {
        m_numHeavyAttackBuff.Text = BuffManager.Instance.NumberHeavyAttackBuff.ToString();

        switch (BuffManager.Instance.HeavyAttackBuffStatus)
        {
            case eBuffStatus.Buy:
                m_buyHeavyAttackBuffButton.gameObject.SetActive(true);
                m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
                m_numHeavyAttackBuffButton.gameObject.SetActive(false);
                break;

            case eBuffStatus.Equipped:
                m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
                m_equippedHeavyAttackBuffButton.gameObject.SetActive(true);
                m_numHeavyAttackBuffButton.gameObject.SetActive(true);
                break;

            case eBuffStatus.NotEquipped:
                m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
                m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
                m_numHeavyAttackBuffButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Same visibility table as the health slot, driven by the ability count and status.
    /// </summary>
    private void SetAbilityStatus()
    {
        m_numAbilityBuff.Text = BuffManager.Instance.NumberAbilityBuff.ToString();

        switch (BuffManager.Instance.AbilityBuffStatus)
        {
            case eBuffStatus.Buy:
                m_buyAbilityBuffButton.gameObject.SetActive(true);
                m_equippedAbilityBuffButton.gameObject.SetActive(false);
                m_numAbilityBuffButton.gameObject.SetActive(false);
                break;

            case eBuffStatus.Equipped:
                m_buyAbilityBuffButton.gameObject.SetActive(false);
                m_equippedAbilityBuffButton.gameObject.SetActive(true);
                m_numAbilityBuffButton.gameObject.SetActive(true);
                break;

            case eBuffStatus.NotEquipped:
                m_buyAbilityBuffButton.gameObject.SetActive(false);
                m_equippedAbilityBuffButton.gameObject.SetActive(false);
                m_numAbilityBuffButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Same visibility table as the health slot, driven by the revenge count and status.
    /// </summary>
    private void SetRevengeStatus()
    {
        m_numRevengeBuff.Text = BuffManager.Instance.NumberRevengeBuff.ToString();

        switch (BuffManager.Instance.RevengeBuffStatus)
        {
            case eBuffStatus.Buy:
                m_buyRevengeBuffButton.gameObject.SetActive(true);
                m_equippedRevengeBuffButton.gameObject.SetActive(false);
                m_numRevengeBuffButton.gameObject.SetActive(false);
                break;

            case eBuffStatus.Equipped:
                m_buyRevengeBuffButton.gameObject.SetActive(false);
                m_equippedRevengeBuffButton.gameObject.SetActive(true);
                m_numRevengeBuffButton.gameObject.SetActive(true);
                break;

            case eBuffStatus.NotEquipped:
                m_buyRevengeBuffButton.gameObject.SetActive(false);
                m_equippedRevengeBuffButton.gameObject.SetActive(false);
                m_numRevengeBuffButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Tap handler for the health slot; the four handlers below differ only in the type they set
    /// and the count and status they read. The menu sound plays only when the effect dictionary has
    /// entries, and it is looked up by a fixed key.
    /// </summary>
    private void HealthBuffButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        // BuffType is written before anything else because EquipBuff, UnEquipBuff and the popup
        // branch take no type argument. This assignment is the only place here that tells
        // BuffManager which slot was tapped, and it is also what BuffPopupScreen.ShowScreen
        // switches on.
        BuffManager.Instance.BuffType = eBuffType.Health;

        // A count above zero makes the tap a toggle: Equipped is unequipped and NotEquipped is
        // equipped. With a count above zero but status Buy, neither call runs and only the refresh
        // happens. A count of zero or lower falls through to the popup branch instead.
        if (BuffManager.Instance.NumberHealthBuff > 0)
        {
            if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
            {
                BuffManager.Instance.UnEquipBuff();
            }

            else if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.NotEquipped)
            {
                BuffManager.Instance.EquipBuff();
            }

            // The refresh goes through the menu's current popup screen rather than SetBuffStatus,
            // so the slot widgets change only if that screen redraws them.
            UpdateScreen();
        }

        else
        {
            // Opens the buy popup by name and posts a view event tagged with the chosen type and a
            // value of 0.
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
        }
    }

    /// <summary>
    /// Light attack slot: same sound, type, toggle and popup flow as the health handler.
    /// </summary>
    private void LightAttackBuffButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        BuffManager.Instance.BuffType = eBuffType.LightAttack;

        if (BuffManager.Instance.NumberLightAttackBuff > 0)
        {
            if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
            {
                BuffManager.Instance.UnEquipBuff();
            }

            else if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.NotEquipped)
            {
                BuffManager.Instance.EquipBuff();
            }

            UpdateScreen();
        }

        else
        {
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
        }
    }

    /// <summary>
    /// Heavy attack slot: same sound, type, toggle and popup flow as the health handler.
    /// </summary>
    private void HeavyAttackBuffButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        BuffManager.Instance.BuffType = eBuffType.HeavyAttack;

        if (BuffManager.Instance.NumberHeavyAttackBuff > 0)
        {
            if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
            {
                BuffManager.Instance.UnEquipBuff();
            }

            else if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.NotEquipped)
            {
                BuffManager.Instance.EquipBuff();
            }

            UpdateScreen();
        }

        else
        {
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
        }
    }

    /// <summary>
    /// Ability slot: same sound, type, toggle and popup flow as the health handler.
    /// </summary>
    private void AbilityBuffButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        BuffManager.Instance.BuffType = eBuffType.Ability;

        if (BuffManager.Instance.NumberAbilityBuff > 0)
        {
            if (BuffManager.Instance.AbilityBuffStatus == eBuffStatus.Equipped)
            {
                BuffManager.Instance.UnEquipBuff();
            }

            else if (BuffManager.Instance.AbilityBuffStatus == eBuffStatus.NotEquipped)
            {
                BuffManager.Instance.EquipBuff();
            }

            UpdateScreen();
        }

        else
        {
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
        }
    }

    /// <summary>
    /// Revenge slot: same sound, type, toggle and popup flow as the health handler.
    /// </summary>
    private void RevengeBuffButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

        BuffManager.Instance.BuffType = eBuffType.Revenge;

        if (BuffManager.Instance.NumberRevengeBuff > 0)
        {
            if (BuffManager.Instance.RevengeBuffStatus == eBuffStatus.Equipped)
            {
                BuffManager.Instance.UnEquipBuff();
            }

            else if (BuffManager.Instance.RevengeBuffStatus == eBuffStatus.NotEquipped)
            {
                BuffManager.Instance.EquipBuff();
            }

            UpdateScreen();
        }

        else
        {
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
        }
    }

    /// <summary>
    /// Shared refresh used by all five tap handlers after an owned buff is equipped or unequipped.
    /// </summary>
    private void UpdateScreen()
    {
        MenuControllerObject.CurrentPopUpScreen.UpdateScreen();
    }

    /// <summary>
    /// Public entry that resyncs all five slots from BuffManager.Instance. Within this class it is
    /// the only code that changes slot widget visibility or count text, so it has to be called
    /// after counts or statuses change.
    /// </summary>
    public void SetBuffStatus()
    {
        SetHealthStatus();
        SetLightAttackStatus();
        SetHeavyAttackStatus();
        SetAbilityStatus();
        SetRevengeStatus();
    }

    /// <summary>
    /// Sets controlIsEnabled on the five slot roots together and leaves the buy, equipped and count
    /// widgets untouched.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_healthBuffButton.controlIsEnabled = enable;
        m_lightAttackBuffButton.controlIsEnabled = enable;
        m_heavyAttackBuffButton.controlIsEnabled = enable;
        m_abilityBuffButton.controlIsEnabled = enable;
        m_revengeBuffButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Changes only the health slot, leaving the other four as ButtonControl last set them.
    /// </summary>
    public void HealthButtonControl(bool enable)
    {
        m_healthBuffButton.controlIsEnabled = enable;
    }
}
