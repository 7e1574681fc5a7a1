/*
 * Shows a discounted one-time offer for the robot whose name is in
 * UserData.Instance.ClickedRobotName, priced at half its gem cost. Awake resolves every UI
 * reference under the screen and attaches the button callbacks once. ShowScreen then builds a
 * RobotInfo for the clicked name, fills in the stats, ability icons and energy meter, and spawns
 * the robot's 3D model under a transform in the shop scene. A successful deal purchase deducts the
 * gems and swaps the buy buttons for a select button, which makes the robot the selected one and
 * leaves the screen. HideScreen and the confirmed back popup both clear ClickedRobotName, so it
 * must be set again before the next ShowScreen.
 */
using UnityEngine;
using System;

public class OneTimeDealScreen : MenuBaseScreen, IMenuScreen
{
	/// <summary>
	/// Name of the menu screen to return to. Unity serializes public fields, so it is normally set
	/// in the inspector. BackScreenName returns it to the select and back handlers.
	/// </summary>
	public string BackScreen;
	
    private Transform panel;
	/// <summary>
	/// Rebuilt from ClickedRobotName on every ShowScreen. The price, stats and abilities shown, and
	/// the deal cost, are all read from it.
	/// </summary>
	private RobotInfo m_robotInfo;
	private UIButton robotLogo;
	private UIButton selectButton;
	private UIButton dealButton;
	private UIButton m_factionImage;
	private UIButton backButton;
	private UIButton robotDescButton;
	private UIButton robotImage;
	
	private SpriteText robotGen;
	private SpriteText robotGenOnBottom;
	private SpriteText rating;
    private SpriteText healthVal;
    private SpriteText lightVal; 
    private SpriteText heavyVal;
    private SpriteText criticalHitVal;
    private SpriteText speedVal; 
    private SpriteText revengeDamageVal;
	private SpriteText gemsAmount;
	private SpriteText robotDescription;
	private SpriteText instantGemsAmount;
	private SpriteText dealGemsAmount;
	private SpriteText offerText;
	
	/// <summary>
	/// Parent sections of the deal and instant-build buttons. ShowScreen shows them, and
	/// SetSelectRobotState hides them after a purchase.
	/// </summary>
	private Transform dealBtnSection;
	private Transform instantBuildBtnSection;
	
	private string text_id_robotName = "robot_name_";
	private string text_id_gen = "generation_";
	private string text_id_faction = "faction_";
	private string text_id_owned = "robot_info_owned";
	private string text_id_selected = "robot_info_selected";
    /// <summary>
    /// Cached copy of m_robotInfo.Name, set in ShowRobotInfo. The purchase, select and bonus
    /// lookups use it.
    /// </summary>
    private string m_robotName;
	
    private UIButton m_healthInfoButton;
    private UIButton m_lightDamageInfoButton; 
    private UIButton m_heavyDamageInfoButton;
    private UIButton m_criticalHitInfoButton;
    private UIButton m_speedInfoButton; 
    private UIButton m_revengeDamageInfoButton;

    private Transform m_robotParent;
    private UIProgressBar m_ratingBar;
    private EnergyMeter m_energyMeter;
	/// <summary>
	/// Hologram text in the shop scene. It is found by global object name rather than under this
	/// screen.
	/// </summary>
	private RobotShopHologram m_robotDeliveryText;
    

    void Awake()
    {
		base.Awake();
		GetAllHandler();
    }
	
	// Use this for initialization
	void Start () {		
		base.Start();
    }
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}
	
    public void GetAllHandler()
    {		
        // GetHandler resolves most lookups relative to this panel, so it must be assigned before
        // GetHandler runs.
        panel = transform.Find("CR/RobotInfo"); 		
        GetHandler();
    }
	
	public void GetHandler()
	{		
		robotLogo = panel.Find("logo/robot_logo").GetComponent<UIButton>();
		// Some controls sit outside the CR/RobotInfo panel, so they are found from the screen root
		// rather than from panel.
		backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
		robotDescButton = transform.Find("CL/info_button").GetComponent<UIButton>();
		robotImage = transform.Find("BC/card/robot_image").GetComponent<UIButton>();

		robotGen = panel.Find("logo/stats/gen").GetComponent<SpriteText>();
		robotGenOnBottom = transform.Find("BC/bottom_bar/gen").GetComponent<SpriteText>();
		rating = panel.Find("logo/stats/rating").GetComponent<SpriteText>();
        healthVal = panel.Find("upgrade_panel/health/health_value").GetComponent<SpriteText>();
        lightVal =  panel.Find("upgrade_panel/light_damage/light_value").GetComponent<SpriteText>();
        heavyVal =  panel.Find("upgrade_panel/heavy_damage/heavy_value").GetComponent<SpriteText>();
        criticalHitVal =  panel.Find("upgrade_panel/critical_hit/critical_hit_value").GetComponent<SpriteText>();
        speedVal =  panel.Find("upgrade_panel/speed/speed_value").GetComponent<SpriteText>();
        revengeDamageVal = panel.Find("upgrade_panel/revenge_damage/revenge_damage_value").GetComponent<SpriteText>();
        offerText = panel.Find("deal/offer/offer_text").GetComponent<SpriteText>();
  
		instantBuildBtnSection = panel.Find("upgrade_panel/instant_build");
		instantGemsAmount = instantBuildBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();
		dealBtnSection = panel.Find("deal");
		dealButton = dealBtnSection.Find("deal_button").GetComponent<UIButton>();
		dealGemsAmount = dealBtnSection.Find("deal_button/gems_amount").GetComponent<SpriteText>();
		// Only the half-price deal button gets a purchase callback here. The instant-build section
		// is only filled with a price text.
		dealButton.SetValueChangedDelegate(DealOnInstantBuyRobotDelegate);
		
        selectButton = panel.Find("upgrade_panel/select/select_button").GetComponent<UIButton>();
        selectButton.SetValueChangedDelegate(SelectRobotDelegate);
		
        m_healthInfoButton = panel.Find("upgrade_panel/health/stats").GetComponent<UIButton>();
        m_lightDamageInfoButton = panel.Find("upgrade_panel/light_damage/stats").GetComponent<UIButton>();
        m_heavyDamageInfoButton = panel.Find("upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
        m_criticalHitInfoButton = panel.Find("upgrade_panel/critical_hit/stats").GetComponent<UIButton>();
        m_speedInfoButton = panel.Find("upgrade_panel/speed/stats").GetComponent<UIButton>();
        m_revengeDamageInfoButton = panel.Find("upgrade_panel/revenge_damage/stats").GetComponent<UIButton>();
        m_ratingBar = panel.Find("logo/stats/rating_bar").GetComponent<UIProgressBar>();
        m_energyMeter = panel.Find("logo/energy/energy_bg").GetComponent<EnergyMeter>();
		m_factionImage = panel.Find("logo/stats/faction_image").GetComponent<UIButton>();
		
        // The model parent lives in the shop scene, outside this screen's hierarchy. It must exist
        // when Awake runs, because GameObject.Find returns null otherwise.
        m_robotParent = GameObject.Find("shop/robot_shop/robot").transform;
		m_robotDeliveryText = GameObject.Find("RobotDeliveryText").GetComponent<RobotShopHologram>();
		
		backButton.SetValueChangedDelegate(BackButtonDelegate);
		robotDescButton.SetValueChangedDelegate(RobotDescriptionDelegate);
		
        m_healthInfoButton.SetValueChangedDelegate(HealthInfoClick);
        m_lightDamageInfoButton.SetValueChangedDelegate(LightDamageInfoClick); 
        m_heavyDamageInfoButton.SetValueChangedDelegate(HeavyDamageInfoClick);
        m_criticalHitInfoButton.SetValueChangedDelegate(CriticalHitInfoClick);
        m_speedInfoButton.SetValueChangedDelegate(SpeedInfoClick); 
        m_revengeDamageInfoButton.SetValueChangedDelegate(RevengeDamageInfoClick);
        // The description button is wired above but starts hidden, so its tap callback stays
        // inactive until it is activated.
        robotDescButton.gameObject.SetActive(false);
	}
	
    public void ShowScreen(bool immidiate=false)
    {		
        gameObject.SetActive(true);
        // The literal "50" fills the localized offer template's placeholder. The deal price
        // computed elsewhere in this class is half the robot's gem price.
        offerText.Text = string.Format( GetTextById("offer_text"), "50" );
        // The RobotInfo is created and the support card applied before anything is drawn, because
        // ShowRobotInfo and ShowRobotAbilities read only from m_robotInfo.
        m_robotInfo = new RobotInfo(UserData.Instance.ClickedRobotName);
        m_robotInfo.ApplySupportCard();
        ShowRobotInfo();
        ShowRobotAbilities();
        // The energy value is assigned first and UpdateRobotEnergy is called second, so the meter
        // redraws with this robot's energy.
        m_energyMeter.RobotCurrentEnergy = m_robotInfo.CurrentEnergy;
        m_energyMeter.UpdateRobotEnergy();
        LoadRobot();
		// These three lines undo SetSelectRobotState, so a screen that was left in the
		// post-purchase state opens again with the buy buttons.
		dealBtnSection.gameObject.SetActive(true);
		instantBuildBtnSection.gameObject.SetActive(true);
		selectButton.gameObject.SetActive(false);
    }
	
    public bool HideScreen(bool immidiate=false)
    {
        gameObject.SetActive(false);
        // Calls ProjectedXP with an empty string and passes the result to the XP bar, refreshing
        // the bar as the screen closes.
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        // Clearing the clicked name ends this offer. ShowRobotInfo returns early if the name is
        // empty.
        UserData.Instance.ClickedRobotName = string.Empty;
		return true;
    }
    
    public void UpdateScreen()
    {
		
    }
    
	public string BackScreenName()
	{
		return BackScreen;
	}
    
    /// <summary>
    /// Replaces the model under m_robotParent with the clicked robot's prefab, rotated to a fixed
    /// pose and playing a looping style animation.
    /// </summary>
    private void LoadRobot() {
        if (m_robotParent.childCount > 0) {
            // Only the first child is destroyed. Unity's Destroy takes effect at the end of the
            // frame, so the old model briefly stays alongside the new one.
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
        
        // Prefabs sit in a folder named after the robot. For a name X the path is "robots/X/X", or
        // "robots/X/X_lo" on devices flagged IsLDDevice.
        string path = "robots/" + UserData.Instance.ClickedRobotName + "/" + UserData.Instance.ClickedRobotName;
        if (Globals.IsLDDevice) {
            path += "_lo";
        }
		Transform newRobot = GameObject.Instantiate( CustomResources.Load(path, typeof(Transform), TorriMexAB.mainBundle) ) as Transform;
		// The whole hierarchy is moved to the RobotShop layer, presumably so that cameras
		// filtering on that layer render it.
		ChangeLayersRecursively(newRobot, "RobotShop");
        newRobot.name = UserData.Instance.ClickedRobotName;
        newRobot.parent = m_robotParent;
        newRobot.localPosition = Vector3.zero;
        // The model is placed at the parent origin with a 220 degree yaw. The RobotRotation found
        // on the parent chain is then reset, so earlier user rotation does not carry over.
        newRobot.localRotation = Quaternion.Euler(0, 220, 0);
		m_robotParent.GetComponentInParent<RobotRotation>().ResetRotation();
		

        string state = "stylepose";
        Animation anim = newRobot.GetComponent<Animation>();
        // Prefabs without an Animation component get one added, so the clip can always be attached
        // and played.
        if (anim == null) {
            anim = newRobot.gameObject.AddComponent<Animation>();
        }
        string animRobotName = UserData.Instance.ClickedRobotName;
        // Robots whose name contains "_se" reuse the animations of the name's first
        // underscore-separated part, for example "abc_se" loads clips from
        // "robots/abc/animation/abc@stylepose".
        if (animRobotName.Contains("_se")) {
            string[] splitStrings = UserData.Instance.ClickedRobotName.Split('_');
            animRobotName = splitStrings[0];
        }
        string animPath = "robots/" + animRobotName + "/animation/" + animRobotName + "@" + state;
        anim.AddClip(CustomResources.Load(animPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, state);
        anim.Play(state);
        // Every MeshRenderer in the spawned model is switched to use light probes.
        MeshRenderer[] meshes = newRobot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshes.Length; i++)
        {
            meshes[i].useLightProbes = true;
        }
        Utility.DisableObjectWithName(newRobot, "boss");
	}
	
	/// <summary>
	/// Fills the logo, card image, generation, faction, rating bar, stat texts and the two gem
	/// prices from m_robotInfo.
	/// </summary>
	private void ShowRobotInfo()
	{
        if (string.IsNullOrEmpty(UserData.Instance.ClickedRobotName))
        {
            return;
        }
        m_robotName = m_robotInfo.Name;
		// Logo textures are keyed by StateManagerDataName, while card textures are keyed by the
		// robot name. Each one also loads a matching "_Alpha" texture into the material's
		// _AlphaTex slot.
		robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName) as Texture;
		robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName + "_Alpha") as Texture);
		robotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + m_robotName) as Texture;
		robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_card/" + m_robotName + "_Alpha") as Texture);

        // Any name containing "_se" shows the pro_robot marker on the logo, and all other names
        // hide it.
        if(m_robotName.Contains("_se"))
        {
            robotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
        }
        else
        {
            robotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
        }
        
		// Generation is used as a text id, so the displayed generation is a localized string.
		robotGen.Text= GetTextById(m_robotInfo.Generation);
		robotGenOnBottom.Text = robotGen.Text;
        EnableRobotFaction(m_robotInfo.Faction);      
		rating.Text = "†" + m_robotInfo.Stats.Rating.ToString();
        m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;
		
        // Each bonus is the upgraded value times the support-card bonus for that category,
        // truncated by the int cast. For example, 250 × 0.15 = 37.5 becomes 37. Critical hit and
        // speed get no bonus.
        int healthBonus = (int)((float)m_robotInfo.Stats.Health.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH));
        int heavyDamageBonus = (int)((float)m_robotInfo.Stats.HeavyDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE));
        int lightDamageBonus = (int)((float)m_robotInfo.Stats.LightDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE));
        int revengeBonus = (int)((float)m_robotInfo.Stats.RevengeDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.REVENGEDAMAGE));
		
        // Each line shows the upgraded value, then the bonus after the ResearchBonusColor string,
        // for example "250" + color + " +~37".
        healthVal.Text= m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + healthBonus;
        lightVal.Text =  m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightDamageBonus;
        heavyVal.Text =  m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyDamageBonus;
        criticalHitVal.Text =  m_robotInfo.Stats.CriticalHit.UpgradedValue.ToString() + "%";
        speedVal.Text = m_robotInfo.Stats.Speed.UpgradedValue.ToString();
        revengeDamageVal.Text = m_robotInfo.Stats.RevengeDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + revengeBonus;
		// "###,###" adds culture group separators, so 12500 shows as "12,500". A price of 0 prints
		// nothing after the symbol, because '#' drops insignificant zeros.
		instantGemsAmount.Text = "‰ " + m_robotInfo.Price.Gems.ToString("###,###"); 
		// Integer division halves the price, so 12500 gives 6250 and 1999 gives 999.
		// DealOnInstantBuyRobotDelegate charges the same value.
		dealGemsAmount.Text = "‰ " + ( m_robotInfo.Price.Gems/2).ToString("###,###"); 	
	}
    
    private void EnableRobotFaction(string strFaction) 
	{   
        // Enum.Parse throws ArgumentException if the faction string matches no eFactionType name.
        // The image path uses the lowercased enum name.
        eFactionType type = (eFactionType)Enum.Parse(typeof(eFactionType), strFaction);
        m_factionImage.SetTexture( Resources.Load("events_images/" + type.ToString().ToLower()) as Texture2D );
    }
    
	/// <summary>
	/// Replaces the icons in the common and unique ability slots with button prefabs named after
	/// each ability type in lowercase, followed by "_button".
	/// </summary>
	private void ShowRobotAbilities()
	{
		Transform UIContainer = panel.Find("upgrade_panel/abilities/common");
		if(UIContainer.childCount>0)
		{
			// DestroyObject is deferred like Destroy, so the old icon lingers until the end of the
			// frame.
			DestroyObject(UIContainer.GetChild(0).gameObject);
		}
		string prefabName = m_robotInfo.CommonAbility.AbilityType.ToString().ToLower();	
		GameObject obj = Instantiate( Resources.Load("menu_prefabs/abilities/" + prefabName + "_button") ) as GameObject;
		obj.transform.parent = UIContainer;
		obj.transform.localPosition = new Vector3(0,0,1);
		obj.transform.localScale = new Vector3(0.8f,0.8f,1);
		// The icon's own collider is disabled so that taps reach the container's UIButton, which
		// carries the info callback.
		obj.GetComponent<Collider>().enabled = false;
		
		UIButton image = obj.GetComponent<UIButton>();
        UIContainer.GetComponent<UIButton>().SetValueChangedDelegate(CommonAbilityDelegate);

		UIContainer = panel.Find("upgrade_panel/abilities/unique");
		if(UIContainer.childCount>0)
		{
			DestroyObject(UIContainer.GetChild(0).gameObject);
		}
		prefabName = m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower();	
		obj = Instantiate( Resources.Load("menu_prefabs/abilities/" + prefabName + "_button") ) as GameObject;
		obj.transform.parent = UIContainer;
		obj.transform.localPosition = new Vector3(0,0,1);
		obj.transform.localScale = new Vector3(0.8f,0.8f,1);
		obj.GetComponent<Collider>().enabled = false;

		image = obj.GetComponent<UIButton>();
		// A locked unique ability has its icon's control disabled. Its tap still reaches the
		// container, where UniqueAbilityDelegate shows the unlock requirement.
		if( m_robotInfo.UniqueAbility.Status == eAbilityStatus.LOCKED )
		{
			image.controlIsEnabled = false;
		}
        UIContainer.GetComponent<UIButton>().SetValueChangedDelegate(UniqueAbilityDelegate);
	}
    
    /// <summary>
    /// Called only after a successful deal purchase. It replaces both buy sections with the select
    /// button and sends "SetActiveFalse" to the delivery hologram.
    /// </summary>
    private void SetSelectRobotState() 
	{      
        selectButton.gameObject.SetActive(true);
		dealBtnSection.gameObject.SetActive(false);
		instantBuildBtnSection.gameObject.SetActive(false);
		m_robotDeliveryText.Status("SetActiveFalse");
    }
    
    /// <summary>
    /// Depth-first walk that sets the layer on the given transform and on every descendant.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in trans) {
			ChangeLayersRecursively(child, layerName);
		}
	}
    
	#region delegate
    /// <summary>
    /// Uses m_robotName, which ShowRobotInfo set, to make the robot the selected one. It then
    /// removes the garage's current robot before returning to BackScreen.
    /// </summary>
    private void SelectRobotDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");									
		}
		
        UserData.Instance.SelectedRobotName = m_robotName;
		MenuControllerObject.GarageScreenObject.DeleteRobot();
        MenuControllerObject.HidePopupScreen();
        MenuControllerObject.ShowMenuScreen(BackScreenName());
    }
	
	private void DealOnInstantBuyRobotDelegate(IUIObject obj)
    {
		// Must stay equal to the halved price shown in dealGemsAmount. For example, a 12500 gem
		// robot costs 6250 here.
		int dealCost = m_robotInfo.Price.Gems/2;
		
        int balance_gems = UserData.Instance.BalanceCurrency.Gems;
        // An equal balance is enough. With a cost of 6250, a balance of 6250 buys the robot and
        // leaves 0 gems.
        if (balance_gems >= dealCost)
        {
            if(UISFXHelper.uiSfxDict.Count > 0)
	        {
		        AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");									
	        }
			
			// Ownership is granted and the gems deducted only after the balance check, within the
			// same branch.
			UserData.Instance.OwnRobotInRealMoney(m_robotName, false);
            UserData.Instance.BalanceCurrency.SubtractGems(dealCost);
            // The screen switches to the select state right after buying, so the deal button
            // cannot be pressed again on this showing.
            SetSelectRobotState();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_oneTimeDeal", 0);
		    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot_via_oneTimeDeal", dealCost);
            // A true result from AddCurrentXP opens the level-up mini popup. The user data bar is
            // refreshed afterwards in either case.
            if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true))
            {
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            }
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            if(UISFXHelper.uiSfxDict.Count > 0)
	        {
		        AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");									
	        }
            // Shortfall is cost minus balance, for example 6250 − 4000 = 2250.
            int amountNeeded = dealCost - balance_gems;
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
                                   string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm,
                                   (status) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }
                // The purchase-reason statics are set before the gem shop opens, with the shop
                // defaulting to its GEMS tab.
                CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_OneTimeDeal;
		        CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
                ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
            }, false);
        }
    }

    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Owned robots, including one just bought here, leave at once. Otherwise the player must
        // confirm a warning that the offer will be lost.
        if (UserData.Instance.OwnedRobots.Contains(UserData.Instance.ClickedRobotName))
        {
            MenuControllerObject.ShowMenuScreen(BackScreenName());
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("one_time_deal_warning_heading"), GetTextById("one_time_deal_warning"),
                                  string.Empty, GetTextById("leave_text"), GenericPopup.PopupType.Confirm,
                                  (status) =>
            {
                // In the confirm callback the screen returns first. Then a pending "robots"
                // new-content flag is cleared and the garage indicator refreshed, and finally the
                // clicked name is emptied.
                MenuControllerObject.ShowMenuScreen(BackScreenName());

                if (XPManager.Instance.NewContentUnlock == "robots")
                {
                    XPManager.Instance.NewContentUnlock = string.Empty;
                    MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
                }

                UserData.Instance.ClickedRobotName = string.Empty;
            }, false);
        }
    }

    private void RobotDescriptionDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		// The description text id is the clicked robot name followed by "_description". Its
		// duration value of 7.0 is larger than the stat bubbles' 4.2.
		HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomLeft, string.Empty, 
							  GetTextById(UserData.Instance.ClickedRobotName + "_description"), 7.0f);
	}
    
    /// <summary>
    /// Shows the shared faction info text at the tapped object's position, with the same tap sound
    /// guard as the other info handlers.
    /// </summary>
    private void FactionInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("faction_info"),
                              4.0f);
    }
    
    /// <summary>
    /// The stat info handlers below differ only in their text id. Each plays the tap sound when the
    /// effects dictionary is filled, then shows a bubble with no title and a 4.2 duration.
    /// </summary>
    private void HealthInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("health_info"),
                              4.2f);
    }
    
    private void LightDamageInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("light_damage_info"),
                              4.2f);
    }
    
    private void HeavyDamageInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("heavy_damage_info"),
                              4.2f);
    }
    
    private void CriticalHitInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("critical_hit_info"),
                              4.2f);
    }
    
    private void SpeedInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("speed_info"),
                              4.2f);
    }
    
    private void RevengeDamageInfoClick(IUIObject obj)  
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("revenge_damage_info"),
                              4.2f);
    }
    
    /// <summary>
    /// Shows the general abilities info text with a 4.0 duration.
    /// </summary>
    private void AbilitiesInfoClick(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              string.Empty,
                              GetTextById("abilities_info"),
                              4.0f);
    }
    
    /// <summary>
    /// The ability type name, lowercased, serves as the text id of the description, and with
    /// "_name" appended as the id of the title.
    /// </summary>
    private void CommonAbilityDelegate(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                              GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower() + "_name"),
                              GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower()),
                              4.0f);
    }
    
    private void UniqueAbilityDelegate(IUIObject obj) 
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // A locked unique ability shows the "locked_ability_text" template filled with
        // RatingToUnlcokUniqueAbility, instead of the ability's description.
        if (m_robotInfo.UniqueAbility.Status == eAbilityStatus.LOCKED)
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight,
                                  GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
                                  string.Format(GetTextById("locked_ability_text"), m_robotInfo.RatingToUnlcokUniqueAbility),
                                  4.0f);
        }
        else
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight,
                                  GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
                                  GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower()),
                                  4.0f);
        }
    }
	#endregion
}
