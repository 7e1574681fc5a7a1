/*
 * Drives the starter pack purchase popup: Awake resolves child widgets by path and wires the close
 * and buy buttons, Start fills in the pack contents once if the pack is not yet bought, and
 * ShowScreen refreshes the prices each time the popup opens. Every frame, Update checks the shared
 * StarterPackManager offer clock and ends the offer when time runs out. Pressing buy needs a
 * network connection, then starts a store purchase for the offer or the normal product. A
 * non-negative store result triggers BuyStarterPack, which selects the pack's robot, refreshes the
 * menu screens and posts gold and gem analytics.
 */
using UnityEngine;
using System;

public class StarterPackPopupScreen : PopupBase, IMenuScreen {

	// button
	private UIButton m_buyButton;
	/// <summary>
	/// Only its renderer material is used, to show the faction texture; no delegate is attached.
	/// </summary>
	private UIButton m_factionImage;
	private UIButton m_cancelButton;
	/// <summary>
	/// Only its renderer material is used, to show the robot logo and its alpha texture.
	/// </summary>
	private UIButton m_robotLogo;
	
	/// <summary>
	/// Parent of the offer percentage, countdown, old price and strike line; hiding it hides the
	/// whole offer block.
	/// </summary>
	private GameObject m_offerAvailableObject;
	/// <summary>
	/// Strike-through line over the old price; it is hidden when the old price is unknown.
	/// </summary>
	private GameObject m_cancelLineObject;

	private SpriteText m_offerPercentageSpriteText;
	private SpriteText m_offerTimeSpriteText;
	private SpriteText m_goldAmountSpriteText;
	private SpriteText m_gemsAmountSpriteText;
	private SpriteText m_sellingPriceSpriteText;
	private SpriteText m_oldPriceSpriteText;
	private SpriteText m_genSpriteText;
	private SpriteText m_ratingSpriteText;

	private void Awake() {
		base.Awake();
		// Widgets must be resolved here, before Start and Update read them.
		GetAllHandler();
	}

	// Use this for initialization
	private void Start () {
		base.Start();

		// Pack contents are filled in only once, at start, and only while the pack is unbought.
		if (StarterPackManager.Instance.IsStarterPackBought == false) {
			SetStarterPackInfo();
		}
	}
	
	// Update is called once per frame
	private void Update () {
		base.Update();

		// Only a running offer needs the countdown, so nothing happens here once the offer has
		// ended.
		if (StarterPackManager.Instance.IsOfferGoingOn == true) {
			TimeSpan timeLeft = new TimeSpan();
			// Despite its name this holds the time elapsed since the offer began, not the time
			// remaining.
			timeLeft = DateTime.Now - StarterPackManager.Instance.StarterPackOfferTiming;

			// When the offer expires, the flag is cleared on the shared manager and the price is
			// redrawn without the offer block. For example, with a 2 hour limit and 2 hours 5
			// minutes elapsed, the offer ends here.
			if (timeLeft >= StarterPackManager.Instance.MaxOfferTime) {
				StarterPackManager.Instance.IsOfferGoingOn = false;
				SetStarterPackPrice();
			} else {
				StarterPackManager.Instance.IsOfferGoingOn = true;
				// Remaining seconds are limit minus elapsed. For example, a 2 hour limit with 1
				// hour 30 minutes elapsed gives 1800 seconds for FormatTime.
				m_offerTimeSpriteText.Text = Utility.FormatTime((int)((StarterPackManager.Instance.MaxOfferTime - timeLeft).TotalSeconds));
			}
		}
	}

	public void GetAllHandler() {
		// Every path is relative to this popup's transform; a renamed child makes Find return null
		// and this method throw.
		m_buyButton = transform.Find("starterpack/buy_button").GetComponent<UIButton>();
		m_cancelButton = transform.Find("starterpack/bg/close_button").GetComponent<UIButton>();
		m_factionImage = transform.Find("starterpack/robot_info/event_img").GetComponent<UIButton>();
		m_robotLogo = transform.Find("starterpack/robot_info/robot_logo").GetComponent<UIButton>();

		m_offerAvailableObject = transform.Find("starterpack/offer").gameObject;
		m_cancelLineObject = m_offerAvailableObject.transform.Find("cancel_image").gameObject;
		m_offerPercentageSpriteText = transform.Find("starterpack/offer/offer_percentage").GetComponent<SpriteText>();
		m_offerTimeSpriteText = transform.Find("starterpack/offer/offer_time").GetComponent<SpriteText>();
		m_goldAmountSpriteText = transform.Find("starterpack/pack_contain/gold_amount").GetComponent<SpriteText>();
		m_gemsAmountSpriteText = transform.Find("starterpack/pack_contain/gems_amount").GetComponent<SpriteText>();
		m_sellingPriceSpriteText = transform.Find("starterpack/selling_price").GetComponent<SpriteText>();
		m_oldPriceSpriteText = transform.Find("starterpack/offer/old_selling_price").GetComponent<SpriteText>();
		m_genSpriteText = transform.Find("starterpack/robot_info/generation_val").GetComponent<SpriteText>();
		m_ratingSpriteText = transform.Find("starterpack/robot_info/rating_val").GetComponent<SpriteText>();

		// set button delegate
		m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
	}

	public void ShowScreen(bool immidiate = false) {
		base.ShowScreen(immidiate);

		// Prices are re-read from the store on every show, because they or the offer state may
		// have changed since Start.
		SetStarterPackPrice();
		m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), StarterPackManager.Instance.STARTERPACK.OfferPercentage.ToString());
	}

	/// <summary>
	/// These members hide the base versions with new and mostly just forward to the base screen.
	/// </summary>
	public new bool HideScreen(bool immidiate = false) {
		// disable the current screen
		base.HideScreen(immidiate);
		return true;
	}

	public new void UpdateScreen() {
		base.UpdateScreen();
	}

	public new string BackScreenName() {
		base.BackScreenName();

		// This popup has no back screen.
		return string.Empty;
	}

	/// <summary>
	/// Grants the bought pack locally once the store reports success: it adds XP, selects the
	/// robot, refreshes the garage and user data screens, closes this popup and logs the gold and
	/// gems.
	/// </summary>
	private void BuyStarterPack() {
		string robotName = StarterPackManager.Instance.STARTERPACK.RobotName;

		// for level up
		string nameForLevelUp = robotName;
		// XP is keyed by the robot name up to its first underscore. For example, "abc_2" becomes
		// "abc", while a name with no underscore is used as it is.
		if (nameForLevelUp.Contains("_")) {
			nameForLevelUp = robotName.Substring(0, nameForLevelUp.IndexOf('_'));
		}
		// A true result means a level up happened, so the level-up mini popup is shown.
		if (XPManager.Instance.AddCurrentXP(nameForLevelUp, true)) {
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}

		// set robot
		UserData.Instance.SelectedRobotName = robotName;
		// The garage robot is deleted after the selected name changes, and the garage is updated
		// after the popup closes.
		MenuControllerObject.GarageScreenObject.DeleteRobot();
		MenuControllerObject.UserDataScreenObject.UpdateScreen();

		// The popup is only hidden if it is still the current one, so another popup opened
		// meanwhile stays up.
		if (MenuControllerObject.CurrentPopUpScreen == this) {
			MenuControllerObject.HidePopupScreen();
		}
		MenuControllerObject.GarageScreenObject.UpdateScreen();

		string iapName = string.Empty;
		// The product id is picked the same way as in BuyButtonDelegate, so the analytics name the
		// product that was bought when the offer flag has not changed since.
		if (StarterPackManager.Instance.IsOfferGoingOn == true) {
			iapName = StarterPackManager.Instance.STARTERPACK.OfferProductID;
		} else {
			iapName = StarterPackManager.Instance.STARTERPACK.ProductID;
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", iapName, StarterPackManager.Instance.STARTERPACK.Gold);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
			GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink,
			"GOLD",
			StarterPackManager.Instance.STARTERPACK.Gold,
			"GOLD",
			iapName);

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", iapName, StarterPackManager.Instance.STARTERPACK.Gems);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
			GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink,
			"GEMS",
			StarterPackManager.Instance.STARTERPACK.Gems,
			"GEMS",
			iapName);
	}

	private void SetStarterPackInfo() {
		// set gold and gems info
		m_goldAmountSpriteText.Text = StarterPackManager.Instance.STARTERPACK.Gold.ToString();
		m_gemsAmountSpriteText.Text = StarterPackManager.Instance.STARTERPACK.Gems.ToString();

		// A RobotInfo built from the pack's robot name supplies the texture names, faction,
		// generation and rating.
		RobotInfo tempRInfo = new RobotInfo(StarterPackManager.Instance.STARTERPACK.RobotName);

		// Need to to this way till the time all robot images comes with alpha channel
		m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + tempRInfo.StateManagerDataName) as Texture;
		// Logo colour and alpha come from two textures: the name, and the name plus "_Alpha".
		m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + tempRInfo.StateManagerDataName + "_Alpha") as Texture);

		m_factionImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("events_images/" + tempRInfo.Faction.ToLower()) as Texture;
		m_genSpriteText.Text = GetTextById(tempRInfo.Generation);
		m_ratingSpriteText.Text = "†" + tempRInfo.Stats.Rating;

		m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), StarterPackManager.Instance.STARTERPACK.OfferPercentage.ToString());
	}

	/// <summary>
	/// Both store prices are fetched. A missing or empty price leaves its label blank instead of
	/// showing stale text.
	/// </summary>
	private void SetStarterPackPrice() {
		string normalPrice = string.Empty;
		string offerPrice = string.Empty;

		normalPrice = IAPManager.Instance.GetProductPrice(StarterPackManager.Instance.STARTERPACK.ProductID);
		offerPrice = IAPManager.Instance.GetProductPrice(StarterPackManager.Instance.STARTERPACK.OfferProductID);

		if (StarterPackManager.Instance.IsOfferGoingOn == true) {
			m_offerAvailableObject.SetActive(true);
			// During an offer the offer price is the selling price and the normal price is shown
			// crossed out as the old price.
			m_cancelLineObject.SetActive(true);

			if (string.IsNullOrEmpty(offerPrice) == false) {
				m_sellingPriceSpriteText.Text = offerPrice;
			} else {
				m_sellingPriceSpriteText.Text = string.Empty;
			}

			if (string.IsNullOrEmpty(normalPrice) == false) {
				m_oldPriceSpriteText.Text = normalPrice;
			} else {
				m_oldPriceSpriteText.Text = string.Empty;
				m_cancelLineObject.SetActive(false);
			}
		} else {
			m_offerAvailableObject.SetActive(false);
			if (string.IsNullOrEmpty(normalPrice) == false) {
				m_sellingPriceSpriteText.Text = normalPrice;
			} else {
				m_sellingPriceSpriteText.Text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Sound effects are skipped while the sound dictionary is empty.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj) {
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		// close the popup
		MenuControllerObject.HidePopupScreen();
	}
	
	private void BuyButtonDelegate(IUIObject obj) {
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		// Without network access the purchase is not started; an OK-only popup explains why.
		if (Utility.NetworkAvailability == false) {
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
			                       (status2) => {
				if(UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
			});
			return;
		}

		// Refreshing first makes the shown price match the offer state used just below to choose
		// the product.
		SetStarterPackPrice();

		// This processing popup has no buttons and an empty callback.
		GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty, string.Empty, GenericPopup.PopupType.None, (status) => { });

		string iapName = string.Empty;
		if (StarterPackManager.Instance.IsOfferGoingOn == true) {
			iapName = StarterPackManager.Instance.STARTERPACK.OfferProductID;
		} else {
			iapName = StarterPackManager.Instance.STARTERPACK.ProductID;
		}

		IAPManager.Instance.BuyProduct(iapName, (result) => {
			// Only a non-negative result grants the pack; negative results do nothing here.
			if (result >= 0) {
				BuyStarterPack();
			}
		});

		// This event is posted as soon as the purchase is requested, before the store result
		// arrives.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "starterpack_click_districbution", "starterpack_purchase_initiated", iapName, 0);
	}
}
