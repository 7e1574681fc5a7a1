/*
 * Popup that sells a two-robot holiday pack through in-app purchase. ShowScreen fills each robot's
 * faction image, generation and rating from ChristmasPackManager's r1 and r2, then the prices from
 * IAPManager, then the offer percentage. Buy checks the network, shows a processing popup and buys
 * the offer product. The purchase callback adds XP for both robots, raises a level-up mini popup
 * if either call reported a level-up, refreshes the user data and garage screens, and hides this
 * popup only if it is still the current one.
 */
using UnityEngine;

public class ChristmasPackPopupScreen : PopupBase, IMenuScreen
{

	/// <summary>
	/// The full-price product is shown only as the crossed-out old price; the offer product is the
	/// one actually bought.
	/// </summary>
	const string christmasProductId = "ironkill.christmaspack2015";
	const string christmasOfferProductId = "ironkill.christmaspack2015offer";
	UIButton m_buyButton;
	UIButton m_cancelButton;
	GameObject m_cancelLineObject;
	UIButton m_robotLogo;
	SpriteText m_offerPercentageSpriteText;
	SpriteText m_sellingPriceSpriteText;
	SpriteText m_oldPriceSpriteText; 
	UIButton m_r1factionImage;
	SpriteText m_r1genSpriteText;
	SpriteText m_r1ratingSpriteText;
	
	UIButton m_r2factionImage;
	SpriteText m_r2genSpriteText;
	SpriteText m_r2ratingSpriteText;
	
	#region MonoBehaviour Methods
	
	void Awake()
	{
		base.Awake ();
		GetAllHandler();
	}

	// Use this for initialization
	void Start()
	{
		base.Start ();
	} // End of Start
	
	// Update is called once per frame
	void Update ()
	{
		base.Update ();
	} // End of Update
	#endregion
	
	#region Public Methods
	public void GetAllHandler()
	{	
		m_buyButton = this.transform.Find("christmaspack/buy_button").GetComponent<UIButton>(); 
		m_cancelButton = this.transform.Find("christmaspack/bg/close_button").GetComponent<UIButton>();
		m_offerPercentageSpriteText = this.transform.Find ("christmaspack/offer/offer_percentage").GetComponent<SpriteText>();
		m_cancelLineObject = this.transform.Find ("christmaspack/offer/cancel_image").gameObject;
		m_sellingPriceSpriteText = this.transform.Find ("christmaspack/selling_price").GetComponent<SpriteText>();
		m_oldPriceSpriteText = this.transform.Find ("christmaspack/offer/old_selling_price").GetComponent<SpriteText>();

		m_r1factionImage = this.transform.Find ("christmaspack/r1_info/event_img").GetComponent<UIButton> (); 
		m_r1genSpriteText = this.transform.Find ("christmaspack/r1_info/generation_val").GetComponent<SpriteText> ();
		m_r1ratingSpriteText = this.transform.Find ("christmaspack/r1_info/rating_val").GetComponent<SpriteText> ();
		
		m_r2factionImage = this.transform.Find ("christmaspack/r2_info/event_img").GetComponent<UIButton> (); 
		m_r2genSpriteText = this.transform.Find ("christmaspack/r2_info/generation_val").GetComponent<SpriteText> ();
		m_r2ratingSpriteText = this.transform.Find ("christmaspack/r2_info/rating_val").GetComponent<SpriteText> ();
		
		m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen (immidiate);
		SetChristmasPackInfo ();
		SetChristmasPackPrice ();
		// Runs after SetChristmasPackInfo, so this pack's percentage replaces the starter-pack
		// text written there.
		m_offerPercentageSpriteText.Text = string.Format(GetTextById("offer_text"), ChristmasPackManager.Instance.OfferPercentage);
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen (immidiate);
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen ();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	void BuyChristmasPack()
	{
		// Both XP calls always run, so each robot gets its XP even when the first one already
		// caused a level-up.
		bool isLevelUp = false;
		if (XPManager.Instance.AddCurrentXP (ChristmasPackManager.Instance.r1, true)) {
			isLevelUp = true;
		}
		
		if (XPManager.Instance.AddCurrentXP (ChristmasPackManager.Instance.r2, true)) {
			isLevelUp = true;
		}
		
		if(isLevelUp) {
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		// The purchase can finish after the player has left this popup, so it is closed only if it
		// is still on top.
		if(MenuControllerObject.CurrentPopUpScreen == this)
		{
			MenuControllerObject.HidePopupScreen();
		}
		MenuControllerObject.GarageScreenObject.UpdateScreen();
	}
	
	void SetChristmasPackInfo()
	{
		RobotInfo tempInfo = new RobotInfo(ChristmasPackManager.Instance.r1);
		// Faction image comes from events_images/ plus the lower-cased faction name.
		m_r1factionImage.GetComponent<Renderer> ().material.mainTexture = Resources.Load ("events_images/"+tempInfo.Faction.ToLower()) as Texture;
		m_r1genSpriteText.Text = GetTextById (tempInfo.Generation);
		m_r1ratingSpriteText.Text = "†" + tempInfo.Stats.Rating.ToString ();
		
		tempInfo = new RobotInfo(ChristmasPackManager.Instance.r2);
		m_r2factionImage.GetComponent<Renderer> ().material.mainTexture = Resources.Load ("events_images/"+tempInfo.Faction.ToLower()) as Texture;
		m_r2genSpriteText.Text = GetTextById (tempInfo.Generation);
		m_r2ratingSpriteText.Text = "†" + tempInfo.Stats.Rating.ToString ();
		
		m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), StarterPackManager.Instance.STARTERPACK.OfferPercentage.ToString());
	}

	void SetChristmasPackPrice()
	{
		string realPrice = string.Empty;
		string offerPrice = string.Empty;
		realPrice = IAPManager.Instance.GetProductPrice (christmasProductId);
		offerPrice = IAPManager.Instance.GetProductPrice (christmasOfferProductId);
		// The offer price is the selling price; the regular product's price fills the old-price
		// field.
		m_sellingPriceSpriteText.Text = offerPrice;
		m_oldPriceSpriteText.Text = realPrice;
		// An empty offer price hides the strike-through line.
		if (offerPrice == string.Empty) {
			m_cancelLineObject.SetActive (false);
		}
	}
	#endregion
	
	#region Private Methods
	
	private void CloseButtonDelegate(IUIObject obj)
	{
		// Clips are looked up only once the SFX dictionary has been filled.
		if(UISFXHelper.uiSfxDict.Count > ZERO_I)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.HidePopupScreen();
	}
	
	private void BuyButtonDelegate(IUIObject obj)
	{
		if( UISFXHelper.uiSfxDict.Count > ZERO_I)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		// When offline, shows a notice and returns before any store request is made.
		if (!Utility.NetworkAvailability) {
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
			{
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}}
			);
			return;
		}
		
		// Progress popup with no buttons and an empty callback, shown while the store call runs.
		GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"),GetTextById("processing_text"), string.Empty, string.Empty, GenericPopup.PopupType.None, (status) =>
		{
		});
		
		// Buys the offer product id; its completion callback applies the pack through
		// BuyChristmasPack.
		IAPManager.Instance.BuyProduct(christmasOfferProductId, (result) =>
		                               {
			BuyChristmasPack();
			}
		);
	}
	#endregion		
}
