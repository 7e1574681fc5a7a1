/*
 * Runs the shop popup: two tabbed scroll lists, one of gem bundles and one of gold bundles, each
 * headed by an offer banner. Awake finds the child UI objects and wires the buttons. Start
 * collects the bundle cards from every list item after the banner and binds their buy handlers; a
 * deferred SetData then names each card after its product ID and fills its texts from the IAP data
 * list at the same index. Each ShowScreen picks the tab, refreshes store prices, applies or hides
 * offers and picks close or back behaviour. A card tap looks up its bundle by the card name and
 * starts a store purchase, and Update counts down the offer timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides banners, sale signs and offer icons by moving whole subtrees between the GUI and
/// HideGUI layers with ChangeLayersRecursively; those objects stay active.
/// </summary>
public class ShopPopupScreen : PopupBase, IMenuScreen
{
	/// <summary>
	/// Assigned in Awake, so other code can reach this screen only after its Awake has run; a
	/// second instance would overwrite it.
	/// </summary>
	public static ShopPopupScreen Instance;
	
	/// <summary>
	/// Rebuilt in Start from the scene, so anything assigned here in the inspector is replaced.
	/// Card i is paired with IAPManager.Instance.GemsDataList[i] everywhere in this class, so card
	/// order must match the data list order.
	/// </summary>
	public List<GameObject> gemsCardList;
	/// <summary>
	/// Rebuilt in Start the same way; card i is paired with IAPManager.Instance.GoldDataList[i].
	/// </summary>
	public List<GameObject> goldCardList;
	
	private UIScrollList m_gemsScrollList;
	private UIScrollList m_goldScrollList;
	/// <summary>
	/// Background button: it closes the popup, or goes back when BackToPopupName is set, as chosen
	/// in ShowScreen.
	/// </summary>
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_backButton;
	
	/// <summary>
	/// Scene item 0 of each list, taken in GetAllHandler; the card loops in Start skip index 0 for
	/// this reason.
	/// </summary>
	private GameObject m_gemsOfferBanner;
	private GameObject m_goldOfferBanner;
	private GameObject m_robotsPackOfferBanner;
	
	private SpriteText m_offerTitle;
	private SpriteText m_offerTime;
	private SpriteText m_goldOfferTitle;
	private SpriteText m_goldOfferTime;

	private SpriteText m_shopTitle;
	private UIRadioBtn m_goldRadioBtn;
	private UIRadioBtn m_gemsRadioBtn;
	/// <summary>
	/// When not empty, ShowScreen swaps the close button for the back button, and both the back
	/// button and the background go to the popup named here; BackScreenName also returns it.
	/// </summary>
	public string BackToPopupName = string.Empty;
	/// <summary>
	/// Text-id prefix: SetData appends the bundle name from the data list and stores the result as
	/// the bundle_name object's name before looking it up.
	/// </summary>
	private string text_id_gemsBundleName = "gemspack_name_";
	private string text_id_percentageExtra = "gems_percentage_extra";
	private string text_id_goldBundleName = "goldpack_name_";
	/// <summary>
	/// Dark RGBA colour that ChangeListDelegate concatenates in front of the tab label text.
	/// </summary>
	private Color textColor = new Color(0.125f, 0.125f, 0.125f, 1f);
	/// <summary>
	/// Read by ShowScreen to choose the opening tab; set through DefaultTab before the screen is
	/// shown.
	/// </summary>
	private eShopScreenTab m_defaultTab = eShopScreenTab.GEMS;
	
	/// <summary>
	/// Set true by either success handler and reset to false at the end of each ShowScreen.
	/// </summary>
	private bool m_anyProductPurchased = false;

	private void Awake()
	{
		// Calls into PopupBase before the singleton and handlers are set up.
		base.Awake();
		ShopPopupScreen.Instance = this;
		// Must run before Start, which reads m_gemsScrollList.sceneItems and
		// m_goldScrollList.sceneItems that this call resolves.
		GetAllHandler();
	}

	private void Start()
	{
		base.Start();
		
		gemsCardList = new List<GameObject>();
		// Starts at 1 because sceneItems[0] is the offer banner; every direct child of each later
		// item is one bundle card, so one item can hold several cards.
		for (int i = 1; i < m_gemsScrollList.sceneItems.Length; i++)
		{
			foreach (Transform bundle in m_gemsScrollList.sceneItems[i].transform)
			{
				gemsCardList.Add(bundle.gameObject);
			}
		}
		for (int i = 0; i < gemsCardList.Count; i++)
		{
			// Each card needs a UIButton; GetComponent returning null here would throw and stop
			// the rest of Start.
			gemsCardList[i].GetComponent<UIButton>().SetValueChangedDelegate(BuyGemsDelegate);
		}
		
		goldCardList = new List<GameObject>();
		for(int i = 1; i < m_goldScrollList.sceneItems.Length; i++)
		{
			foreach(Transform bundle in m_goldScrollList.sceneItems[i].transform)
			{
				goldCardList.Add(bundle.gameObject);
			}
		}
		for(int i = 0; i < goldCardList.Count; i++)
		{
			goldCardList[i].GetComponent<UIButton>().SetValueChangedDelegate(BuyGoldDelegate);
		}
		
		// Deferred through Invoke rather than called directly. Purchases find their bundle by card
		// name, and SetData is what sets those names, so no buy tap works correctly before it has
		// run.
		Invoke("SetData",0.0f);
	}

	private void Update()
	{
		base.Update();
		// Checked every frame, so the countdown text keeps updating while the popup exists.
		if(IAPOfferManager.Instance.IsGemOfferValidToday)
		{
			// Counts to midnight at the start of the end date, because .Date drops the time of
			// day. For example, with an end date of any time on day D and a current time of 22:30
			// on day D-1, the span is 1.5 hours and FormatTime gets 5400.
			TimeSpan timeSpan = IAPOfferManager.Instance.GetGemOfferEndDateTime().Date - System.DateTime.Now;
			m_offerTime.Text = string.Format(GetTextById("enegy_refill_time"), Utility.FormatTime((int)timeSpan.TotalSeconds));
			// Once the countdown reaches zero, EndGemsOfferDay clears the offer flag, so from the
			// next frame Update takes the else branch below instead.
			if(timeSpan.TotalSeconds <= 0)
			{
				EndGemsOfferDay();
			}
		}
		else
		{
			// The hidden banner keeps its slot in the list, so each frame this pulls the scroll
			// position back whenever the user scrolls into that slot.
			if(m_gemsScrollList.ScrollPosition < 0.044f)	//167/3807 !IMPORTANT - 167 is negative of height of offer banner calculated from page size
			{
				m_gemsScrollList.ScrollListTo(0.044f);
			}
		}

		// Gold counterpart of the gem offer countdown above, using its own end date and text
		// object.
		if(IAPOfferManager.Instance.IsGoldOfferValidToday)
		{
			TimeSpan timeSpan = IAPOfferManager.Instance.GetGoldOfferEndDateTime().Date - System.DateTime.Now;
			m_goldOfferTime.Text = string.Format(GetTextById("enegy_refill_time"), Utility.FormatTime((int)timeSpan.TotalSeconds));
			if(timeSpan.TotalSeconds <= 0)
			{
				EndGoldOfferDay();
			}
		}
		else
		{
			// Same clamp for the gold list, with its own ratio because the gold list has a
			// different page size.
			if(m_goldScrollList.ScrollPosition < 0.06f)	//125/2189 !IMPORTANT - 125 is negative of height of offer banner calculated from page size
			{
				m_goldScrollList.ScrollListTo(0.06f);
			}
		}
	}

	public void GetAllHandler()
	{
		// PopupBase resolves its own handles first; every Find path below must exist under this
		// object, or GetComponent is called on null and Awake fails.
		base.GetAllHandler();
		m_shopTitle = transform.Find("shops/shop_title").GetComponent<SpriteText>();
		m_gemsScrollList 	= transform.Find("shops/gemsShop/gems_shop_list").GetComponent<UIScrollList>();
		m_goldScrollList 	= transform.Find("shops/goldShop/gold_shop_list").GetComponent<UIScrollList>();
		m_goldRadioBtn 		= transform.Find("shops/bottom_bar/gold_radioBtn").GetComponent<UIRadioBtn>();
		m_gemsRadioBtn 		= transform.Find("shops/bottom_bar/gem_radioBtn").GetComponent<UIRadioBtn>();
		m_trans 			= transform.Find("shops/bg/trans").GetComponent<UIButton>();
		m_closeButton 		= transform.Find("shops/bg/close_button").GetComponent<UIButton>();
		m_backButton 		= transform.Find("shops/back_button").GetComponent<UIButton>();
		
		// Takes item 0 as the banner, so the banner must stay the first scene item in both lists.
		m_gemsOfferBanner 		= m_gemsScrollList.sceneItems[0].gameObject;
		m_goldOfferBanner 		= m_goldScrollList.sceneItems[0].gameObject;
		
		m_offerTitle 		= m_gemsOfferBanner.transform.Find("banner_image/offer_title").GetComponent<SpriteText>();
		m_offerTime 		= m_gemsOfferBanner.transform.Find("banner_image/offer_time").GetComponent<SpriteText>();
		m_goldOfferTitle 	= m_goldOfferBanner.transform.Find("banner_image/offer_title").GetComponent<SpriteText>();
		m_goldOfferTime 	= m_goldOfferBanner.transform.Find("banner_image/offer_time").GetComponent<SpriteText>();

		// Both radio buttons share one handler; it ignores the button that is being switched off.
		m_goldRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_gemsRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		// Default wiring; ShowScreen rebinds m_trans each time it opens, according to
		// BackToPopupName.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_backButton.SetValueChangedDelegate(BackButtonDelegate);
	}

	/// <summary>
	/// Order matters below: prices are written before the offer checks, because CheckGemsOffer and
	/// CheckGoldOffer blank bundle_price on sale cards, and calling them first would let the price
	/// pass overwrite that.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

		string access_reason = string.Empty;
		if(m_defaultTab == eShopScreenTab.GEMS)
		{
			access_reason = "gemstore_access_reason";
			m_shopTitle.Text = GetTextById("gems_shop_title");
			// If the radio button is already on, assigning true would not change it, so the else
			// branch calls ChangeListDelegate directly to make sure the right list and title are
			// shown.
			if(!m_gemsRadioBtn.Value)
			{
				m_gemsRadioBtn.Value = true;
			}
			else
			{
				ChangeListDelegate(m_gemsRadioBtn);
			}
		}
		else if(m_defaultTab == eShopScreenTab.GOLD)
		{
			access_reason = "goldstore_access_reason";
			m_shopTitle.Text = GetTextById("gold_shop_title");
			if(!m_goldRadioBtn.Value)
			{
				m_goldRadioBtn.Value = true;
			}
			else
			{
				ChangeListDelegate(m_goldRadioBtn);
			}
		}

		// Posts one distribution event only when both reason parts are set, then clears them so
		// the same reason is not reported again on a later opening.
		if(CustomAnalytics.PURCHASE_REASON_ST2 != string.Empty && CustomAnalytics.PURCHASE_REASON_ST3 != string.Empty)
		{
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", access_reason, CustomAnalytics.PURCHASE_REASON_ST2, CustomAnalytics.PURCHASE_REASON_ST3);
			CustomAnalytics.PURCHASE_REASON_ST2 = string.Empty;
			CustomAnalytics.PURCHASE_REASON_ST3 = string.Empty;
		}

		SetGemsBundlePrice();
		SetGoldBundlePrice();
		CheckGemsOffer();
		CheckGoldOffer();
		// Rewrites the value and bonus texts with freshly looked-up strings on each opening;
		// unlike SetData, it does not touch card names, bundle names or offer-icon layers.
		SetPriceOnLanguage();
		
		if(BackToPopupName != string.Empty)
		{
			m_closeButton.gameObject.SetActive(false);
			m_backButton.gameObject.SetActive(true);
			// The background tap follows the same route as the visible button: back here, close in
			// the else branch.
			m_trans.SetValueChangedDelegate(BackButtonDelegate);
		}
		else
		{
			m_closeButton.gameObject.SetActive(true);
			m_backButton.gameObject.SetActive(false);
			m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		}
		
		// The coroutine repositions items after this frame's tab and layer changes have been
		// applied.
		StartCoroutine(RefreshList());
		m_anyProductPurchased = false;
	}

	public bool HideScreen(bool immidiate = false)
	{
		// Always reports success to the caller, whatever the base class does.
		base.HideScreen(immidiate);
		return true;
	}

	public void UpdateScreen()
	{
		base.UpdateScreen();
	}

	public string BackScreenName()
	{
		// The base result is discarded; callers get BackToPopupName, which is empty when the shop
		// was opened without a return target.
		base.BackScreenName();
		return BackToPopupName;
	}

	private void ChangeListDelegate(IUIObject obj)
	{
		// Radio groups fire for both the button turning off and the one turning on; returning on
		// the off one handles each switch once.
		if(!obj.gameObject.GetComponent<UIRadioBtn>().Value)
		{
			return;
		}

		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol);
		}
		
		// The first time a tab is seen while its status is NEW, the status becomes UNLOCKED and
		// the tab label is rewritten with textColor in front, so this happens once per status
		// change.
		if (SupportCardManager.Instance.FactionListStatus == eStatus.NEW && m_gemsScrollList.gameObject.activeSelf)
		{
			SupportCardManager.Instance.FactionListStatus = eStatus.UNLOCKED;
			m_gemsRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("faction_label");
		}

		if (SupportCardManager.Instance.GenListStatus == eStatus.NEW)
		{
		}
		
		if (SupportCardManager.Instance.AllListStatus == eStatus.NEW && m_goldScrollList.gameObject.activeSelf)
		{
			SupportCardManager.Instance.AllListStatus = eStatus.UNLOCKED;
			m_goldRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("all_label");
		}
		
		// Gold is tested first; if neither radio button is on, neither list is toggled, but the
		// reposition below still runs.
		if(m_goldRadioBtn.Value)
		{
			m_shopTitle.Text = GetTextById("gold_shop_title");
			m_goldScrollList.gameObject.SetActive(true);
			m_gemsScrollList.gameObject.SetActive(false);
		}
		else if(m_gemsRadioBtn.Value)
		{
			m_shopTitle.Text = GetTextById("gems_shop_title");
			m_goldScrollList.gameObject.SetActive(false);
			m_gemsScrollList.gameObject.SetActive(true);
		}
		StartCoroutine(RefreshList());
	}
	
	/// <summary>
	/// Waits for WaitForEndOfFrame so that activation and layer changes from the same frame are in
	/// place before RepositionItems runs on the gems list.
	/// </summary>
	private IEnumerator RefreshList()
    {
        yield return new WaitForEndOfFrame();
        m_gemsScrollList.RepositionItems();
    }

	private void CloseButtonDelegate(IUIObject obj)
	{
		// Hides the popup before playing the exit sound; every sound call here is skipped when the
		// SFX dictionary is empty, and a missing key would throw.
		MenuControllerObject.HidePopupScreen();
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
		}
	}

	private void BackButtonDelegate(IUIObject obj)
	{
		// Opens the stored popup by name; with an empty BackToPopupName this passes an empty name
		// on.
		MenuControllerObject.ShowPopupScreen(BackToPopupName);
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
		}
	}

	/// <summary>
	/// Logs the click under the shop-screen activity event before opening the popup.
	/// </summary>
	private void FreeGemsCardDelegate(IUIObject obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "shop_screen", "free_gems_screen");
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
		}
		// The free-gems screen (Facebook like, Twitter follow) is the redeem-code mini popup.
		MenuControllerObject.ShowMiniPopupScreen("RedeemCodePopUp");
	}

	/// <summary>
	/// Called once through Invoke from Start. It indexes GemsDataList and GoldDataList by card
	/// position, so each list needs at least as many entries as there are cards.
	/// </summary>
	private void SetData()
	{
		for(int i = 0; i < gemsCardList.Count; i++)
		{
			SpriteText bundleName = gemsCardList[i].transform.Find("bundle_name").GetComponent<SpriteText>();
			SpriteText bundleGems = gemsCardList[i].transform.Find("gems_value").GetComponent<SpriteText>();
			SpriteText percentageValue = gemsCardList[i].transform.Find("gems_offer_icon/percentage_value").GetComponent<SpriteText>();
			UIButton percentageValueParent = gemsCardList[i].transform.Find("gems_offer_icon").GetComponent<UIButton>();
			
			// The card's name becomes its product ID; BuyGemsDelegate later finds the bundle by
			// comparing this name, so it must stay the base product ID, not the offer one.
			gemsCardList[i].name = IAPManager.Instance.GemsDataList[i].GemsProductID;
			// Builds the text id from the prefix plus the bundle name and keeps it as the object
			// name, so the lookup key can be seen on the object.
			bundleName.name = text_id_gemsBundleName + IAPManager.Instance.GemsDataList[i].GemsBundleName;
			bundleName.Text = GetTextById(bundleName.name);
			int percentValue = IAPManager.Instance.GemsDataList[i].GemsPercentageValue;
			// Zero or negative means no bonus: the offer icon is moved to HideGUI and only the
			// base amount is shown.
			if(percentValue <= 0)
			{
				ChangeLayersRecursively(percentageValueParent.transform, "HideGUI");
				// These two bundle names use a "win up to" layout instead: the headline is
				// TotalGems times ten (TotalGems 50 shows 500) and guaranted_text shows the base
				// value; such cards must have a guaranted_text child.
				if(IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack0" ||
				   IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack8")
				{
					bundleGems.Text = string.Format(GetTextById("winupto_text"),"‰ " + (IAPManager.Instance.GemsDataList[i].TotalGems * 10));
					SpriteText guarantedText = gemsCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue);
				}
				else
				{
					bundleGems.Text = "‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue.ToString();
				}
			}
			else
			{
				if(IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack0" ||
				   IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack8")
				{
					bundleGems.Text = string.Format(GetTextById("winupto_text"),"‰ " + (IAPManager.Instance.GemsDataList[i].TotalGems * 10));
					SpriteText guarantedText = gemsCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue);
				}
				else
				{
					// For example, base 100, bonus 20 and percent 20 give a percentage text
					// formatted with "+20", and a value text of the prefixed 100 followed by an
					// orange RGBA colour value and "+20".
					percentageValue.Text = string.Format(GetTextById(text_id_percentageExtra),"+" + percentValue);
					bundleGems.Text = "‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue.ToString() + new Color(0.91f, 0.49f, 0f, 1f) + "+" + IAPManager.Instance.GemsDataList[i].GemsBonusValue.ToString();
				}
			}
		}
		
		// Gold pass with the same rules as the gem pass, using the gold prefix, gold ids and the
		// GoldDataList fields.
		for(int i = 0; i < goldCardList.Count; i++)
		{
			SpriteText bundleName = goldCardList[i].transform.Find("bundle_name").GetComponent<SpriteText>();
			SpriteText bundleGold = goldCardList[i].transform.Find("gold_value").GetComponent<SpriteText>();
			SpriteText percentageValue = goldCardList[i].transform.Find("gold_offer_icon/percentage_value").GetComponent<SpriteText>();
			UIButton percentageValueParent = goldCardList[i].transform.Find("gold_offer_icon").GetComponent<UIButton>();
			
			goldCardList[i].name = IAPManager.Instance.GoldDataList[i].GoldProductID;
			bundleName.name = text_id_goldBundleName + IAPManager.Instance.GoldDataList[i].GoldBundleName;			
			bundleName.Text = GetTextById(bundleName.name);
			int percentValue = IAPManager.Instance.GoldDataList[i].GoldPercentageValue;
			if(percentValue <= 0)
			{
				// Hides the gold offer icon for bundles without a positive bonus percentage.
				ChangeLayersRecursively(percentageValueParent.transform, "HideGUI");
				if(IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack0" ||
				   IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack8")
				{
					// For a TotalGold of 30, the "win up to" headline is formatted with 300.
					bundleGold.Text = string.Format(GetTextById("winupto_text"),"∞ " + (IAPManager.Instance.GoldDataList[i].TotalGold * 10));
					SpriteText guarantedText = goldCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue);
				}
				else
				{
					bundleGold.Text = "∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue.ToString();
				}
			}
			else
			{
				if(IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack0" ||
				   IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack8")
				{
					bundleGold.Text = string.Format(GetTextById("winupto_text"),"∞ " + (IAPManager.Instance.GoldDataList[i].TotalGold * 10));
					SpriteText guarantedText = goldCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue);
				}
				else
				{
					// Only ordinary bundles with a bonus get the percentage label and the two-part
					// coloured value.
					percentageValue.Text = string.Format(GetTextById(text_id_percentageExtra),"+" + percentValue);
					bundleGold.Text = "∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue.ToString() + new Color(0.91f, 0.49f, 0f, 1f) + "+" + IAPManager.Instance.GoldDataList[i].GoldBonusValue.ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats SetData's value formatting so that texts looked up through GetTextById are current
	/// each time ShowScreen runs; it relies on the same index pairing between cards and data lists.
	/// </summary>
	private void SetPriceOnLanguage()
	{
		for(int i = 0; i < gemsCardList.Count; i++)
		{
			SpriteText bundleGems = gemsCardList[i].transform.Find("gems_value").GetComponent<SpriteText>();
			SpriteText percentageValue = gemsCardList[i].transform.Find("gems_offer_icon/percentage_value").GetComponent<SpriteText>();
			int percentValue = IAPManager.Instance.GemsDataList[i].GemsPercentageValue;

			// The branches are the same as in SetData, except that the offer icon's layer is left
			// as SetData set it.
			if(percentValue <= 0)
			{
				if(IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack0" ||
				   IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack8")
				{
					bundleGems.Text = string.Format(GetTextById("winupto_text"),"‰ " + (IAPManager.Instance.GemsDataList[i].TotalGems * 10));
					SpriteText guarantedText = gemsCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue);
				}
				else
				{
					bundleGems.Text = "‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue.ToString();
				}
			}
			else
			{
				if(IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack0" ||
				   IAPManager.Instance.GemsDataList[i].GemsBundleName == "gemspack8")
				{
					bundleGems.Text = string.Format(GetTextById("winupto_text"),"‰ " + (IAPManager.Instance.GemsDataList[i].TotalGems * 10));
					SpriteText guarantedText = gemsCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue);
				}
				else
				{
					percentageValue.Text = string.Format(GetTextById(text_id_percentageExtra),"+" + percentValue);
					bundleGems.Text = "‰ " + IAPManager.Instance.GemsDataList[i].GemsBaseValue.ToString() + new Color(0.91f, 0.49f, 0f, 1f) + "+" + IAPManager.Instance.GemsDataList[i].GemsBonusValue.ToString();
				}
			}
		}
		
		for(int i = 0; i < goldCardList.Count; i++)
		{
			SpriteText bundleGold = goldCardList[i].transform.Find("gold_value").GetComponent<SpriteText>();
			SpriteText percentageValue = goldCardList[i].transform.Find("gold_offer_icon/percentage_value").GetComponent<SpriteText>();
			int percentValue = IAPManager.Instance.GoldDataList[i].GoldPercentageValue;
			if(percentValue <= 0)
			{
				if(IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack0" ||
				   IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack8")
				{
					bundleGold.Text = string.Format(GetTextById("winupto_text"),"∞ " + (IAPManager.Instance.GoldDataList[i].TotalGold * 10));
					SpriteText guarantedText = goldCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue);
				}
				else
				{
					bundleGold.Text = "∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue.ToString();
				}
			}
			else
			{
				if(IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack0" ||
				   IAPManager.Instance.GoldDataList[i].GoldBundleName == "goldpack8")
				{
					bundleGold.Text = string.Format(GetTextById("winupto_text"),"∞ " + (IAPManager.Instance.GoldDataList[i].TotalGold * 10));
					SpriteText guarantedText = goldCardList[i].transform.Find("guaranted_text").GetComponent<SpriteText>();
					guarantedText.Text = string.Format(GetTextById("guaranted_text"),"∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue);
				}
				else
				{
					percentageValue.Text = string.Format(GetTextById(text_id_percentageExtra),"+" + percentValue);
					bundleGold.Text = "∞ " + IAPManager.Instance.GoldDataList[i].GoldBaseValue.ToString() + new Color(0.91f, 0.49f, 0f, 1f) + "+" + IAPManager.Instance.GoldDataList[i].GoldBonusValue.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Asks the store for each card's price; an empty or null answer leaves the price blank, and
	/// LikeOnFacebook and FollowOnTwitter also call this to relabel the social cards.
	/// </summary>
	public void SetGemsBundlePrice()
	{
		for(int i = 0; i < gemsCardList.Count; i++)
		{
			SpriteText bundlePrice = gemsCardList[i].transform.Find("bundle_price").GetComponent<SpriteText>();
			string price = string.Empty;

			price = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GemsDataList[i].GemsProductID);
			// Any price string the store returns is shown as given, with no formatting here.
			if(!string.IsNullOrEmpty(price))
			{
				bundlePrice.Text = price;
			}
			else
			{
				bundlePrice.Text = string.Empty;
				// Social cards have no store price, so they fall into this branch, and their buy
				// label shows the done or to-do text from FreeGemsManager's flags.
				if(IAPManager.Instance.GemsDataList[i].GemsProductID == "ironkill.facebook")
				{
					if(FreeGemsManager.Instance.PlayerLikeOnFacebook)
					{
						gemsCardList[i].transform.Find("buy_button/buy_text").GetComponent<SpriteText>().Text = GetTextById("facebook_liked_text");
					}
					else
					{
						gemsCardList[i].transform.Find("buy_button/buy_text").GetComponent<SpriteText>().Text = GetTextById("facebook_like_text");
					}
				}
				if(IAPManager.Instance.GemsDataList[i].GemsProductID == "ironkill.twitter")
				{
					if(FreeGemsManager.Instance.PlayerFollowOnTwitter)
					{
						gemsCardList[i].transform.Find("buy_button/buy_text").GetComponent<SpriteText>().Text = GetTextById("tweet_following_text");
					}
					else
					{
						gemsCardList[i].transform.Find("buy_button/buy_text").GetComponent<SpriteText>().Text = GetTextById("tweet_follow_text");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Gold version of the price pass; it has no social cards, so a missing price only blanks the
	/// text.
	/// </summary>
	public void SetGoldBundlePrice()
	{
		for(int i = 0; i < goldCardList.Count; i++)
		{
			SpriteText bundlePrice = goldCardList[i].transform.Find("bundle_price").GetComponent<SpriteText>();
			string price = string.Empty;
			
			price = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GoldDataList[i].GoldProductID);
			if(!string.IsNullOrEmpty(price))
			{
				bundlePrice.Text = price;
			}
			else
			{
				bundlePrice.Text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Sets the layer on the node and then on every descendant, depth first; a layer name that does
	/// not exist makes NameToLayer return -1.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach(Transform child in trans)
        {
           ChangeLayersRecursively(child, layerName);
        }
    }
	
	/// <summary>
	/// Opens the page on every call, but the reward is paid only while PlayerLikeOnFacebook is
	/// false, and the flag is set after payment, so repeated taps pay out once.
	/// </summary>
	public void LikeOnFacebook()
	{
		Application.OpenURL("https://www.facebook.com/example.game.page");
		if(!FreeGemsManager.Instance.PlayerLikeOnFacebook)
		{
			int rewardAmount = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FB_LIKE);
			UserData.Instance.BalanceCurrency.AddGems(rewardAmount);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "fb_like", rewardAmount);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", rewardAmount, "GEMS", "FB Like");
			// Refreshes the currency display after the gems are added, so it shows the new
			// balance.
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			FreeGemsManager.Instance.PlayerLikeOnFacebook = true;
			// Flips the social card's label to the liked text now that the flag is set.
			SetGemsBundlePrice();
		}
	}

	/// <summary>
	/// Same single-reward pattern as LikeOnFacebook, guarded by PlayerFollowOnTwitter and logged as
	/// a twitter_follow source.
	/// </summary>
	public void FollowOnTwitter()
	{
		Application.OpenURL("https://twitter.com/ExampleGameStudio");
		if(!FreeGemsManager.Instance.PlayerFollowOnTwitter)
		{
			int rewardAmount = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.TWITTER_FOLLOW);
			UserData.Instance.BalanceCurrency.AddGems(rewardAmount);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "twitter_follow", rewardAmount);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", rewardAmount, "GEMS", "Twitter Follow");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			FreeGemsManager.Instance.PlayerFollowOnTwitter = true;
			SetGemsBundlePrice();
		}
	}

	/// <summary>
	/// Success path of a gem purchase, run from the BuyProduct callback; gems is the amount that
	/// callback passed in, and it is only shown here, not added.
	/// </summary>
	private void BuyGemsPack(string buddleName, int gems)
	{
		m_anyProductPurchased = true;
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_GEMS_COLLECT"], Globals.SFXVol);
		}
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		// The mini popup is opened by name before its component gets its content through
		// ShowPopup.
		MenuControllerObject.ShowMiniPopupScreen("InAppSuccessPopUp");
		MenuControllerObject.InAppSuccessPopUp.ShowPopup(GetTextById("iap_purchase_successful"), 
		                                                 GetTextById("iap_purchase_successful"), 
		                                                 GetTextById("ok_text"), 
		                                                 InAppSuccessPopup.ePurchaseType.Gems, 
		                                                 buddleName, 
		                                                 gems,
		                                                 (status2) => 
		                                                 {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
            }
            return;
            }
        , false);
	}
	
	/// <summary>
	/// Tap handler for every gem card; obj is the card whose name SetData set to the bundle's base
	/// product ID.
	/// </summary>
	private void BuyGemsDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol);
		}
		
		// Without network it only shows the no-internet popup; nothing is bought and no analytics
		// are posted.
		if(!Utility.NetworkAvailability)
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol);
			}
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),
			                       GetTextById("connect_to_internet_first_text"),
			                       string.Empty,
			                       GetTextById("ok_text"),
			                       GenericPopup.PopupType.Confirm,
			                       (status2) => 
	                           {
	            if (UISFXHelper.uiSfxDict.Count > 0)
	            {
	                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
	            }
	            return;
	            }
	        , false);
		}
		else
		{
			// Looks the bundle up by the card name, so two cards with the same product ID would
			// both resolve to the first matching entry.
			GemsData gemsBundle = IAPManager.Instance.GemsDataList.Find((GemsData a) => a.GemsProductID == obj.name);

			if(gemsBundle.GemsProductID == "ironkill.facebook")
			{
				// The two social cards check Unity's reachability directly; they run the reward
				// flow and return before any store purchase starts.
				if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					LikeOnFacebook();
				}
				else
				{
					GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),
					                       GetTextById("connect_to_internet_first_text"),
					                       string.Empty,
					                       GetTextById("ok_text"),
					                       GenericPopup.PopupType.Confirm,
					                       (status2) => 
	                                   {
	                    if (UISFXHelper.uiSfxDict.Count > 0)
	                    {
	                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
	                    }
	                    return;
	                    }
	                , false);
				}
				return;
			}
			if(gemsBundle.GemsProductID == "ironkill.twitter")
			{
				if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					FollowOnTwitter();
				}
				else
				{
					GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),
					                       GetTextById("connect_to_internet_first_text"),
					                       string.Empty,
					                       GetTextById("ok_text"),
					                       GenericPopup.PopupType.Confirm,
					                       (status2) => 
	                                   {
	                    if (UISFXHelper.uiSfxDict.Count > 0)
	                    {
	                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
	                    }
	                    return;
	                    }
	                , false);
				}
				return;
			}
			
			// Refreshes the card prices, then shows a processing popup with no title text on
			// either button and PopupType.None, whose callback does nothing.
			SetGemsBundlePrice();
			GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), String.Empty, string.Empty, GenericPopup.PopupType.None, 
			                       (status)=>
			                       {
				return;
			}	);

			string selectedProductID = string.Empty;
			// While the gem offer runs, the discounted offer product is bought instead of the base
			// one; the bundle itself was found by its base ID.
			if(IAPOfferManager.Instance.IsGemOfferValidToday)
			{
				selectedProductID = gemsBundle.GemsOfferProductID;
			}
			else
			{
				selectedProductID = gemsBundle.GemsProductID;
			}
			// The callback receives the purchased amount and passes it, with the bundle name, to
			// BuyGemsPack; the analytics event below is posted right after the purchase starts,
			// not when it completes.
			IAPManager.Instance.BuyProduct(selectedProductID, (result) => 
			                               {
				BuyGemsPack(gemsBundle.GemsBundleName, result);
			});
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "gempacks_click_distribution", "gempack_purchase_initiated", selectedProductID);
		}
	}

	/// <summary>
	/// Gold version of the success path, with the Gold purchase type in the success popup.
	/// </summary>
	private void BuyGoldPack(string buddleName, int gold)
	{
		m_anyProductPurchased = true;
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_GEMS_COLLECT"], Globals.SFXVol);
		}
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		MenuControllerObject.ShowMiniPopupScreen("InAppSuccessPopUp");
		MenuControllerObject.InAppSuccessPopUp.ShowPopup(GetTextById("iap_purchase_successful"), 
		                                                 GetTextById("iap_purchase_successful"), 
		                                                 GetTextById("ok_text"), 
		                                                 InAppSuccessPopup.ePurchaseType.Gold, 
		                                                 buddleName, 
		                                                 gold,
		                                                 (status2) => 
		                                                 {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
            }
            return;
            }
        , false);
	}

	/// <summary>
	/// Gold tap handler: the same flow as BuyGemsDelegate without the social cards, choosing
	/// GoldOfferProductID while the gold offer is valid.
	/// </summary>
	private void BuyGoldDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol);
		}
		
		if(!Utility.NetworkAvailability)
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"),
			                       GetTextById("connect_to_internet_first_text"),
			                       string.Empty,
			                       GetTextById("ok_text"),
			                       GenericPopup.PopupType.Confirm,
			                       (status2) => 
	                           {
	            if (UISFXHelper.uiSfxDict.Count > 0)
	            {
	                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
	            }
	            return;
	            }
	        , false);
		}
		else
		{
			// Bundle lookup by card name, which SetData set to the gold base product ID.
			GoldData goldBundle = IAPManager.Instance.GoldDataList.Find((GoldData a) => a.GoldProductID == obj.name);

			SetGoldBundlePrice();
			GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), String.Empty, string.Empty, GenericPopup.PopupType.None, 
			                       (status)=>
			                       {
				return;
			}	);
			
			string selectedProductID = string.Empty;
			if(IAPOfferManager.Instance.IsGoldOfferValidToday)
			{
				selectedProductID = goldBundle.GoldOfferProductID;
			}
			else
			{
				selectedProductID = goldBundle.GoldProductID;
			}
			IAPManager.Instance.BuyProduct(selectedProductID, (result) => 
			                               {
				BuyGoldPack(goldBundle.GoldBundleName, result);
			});
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "goldpacks_click_distribution", "goldpack_purchase_initiated", selectedProductID);
		}
	}

	/// <summary>
	/// While the offer is valid, the banner is shown and the list scrolls to the top so the banner
	/// is in view; otherwise the banner is hidden, and the scroll to 0 is pulled back by Update's
	/// clamp on the next frame.
	/// </summary>
	private void CheckGemsOffer()
	{
		if(IAPOfferManager.Instance.IsGemOfferValidToday)
		{
			ChangeLayersRecursively(m_gemsOfferBanner.transform, "GUI");
			m_gemsScrollList.ScrollListTo(0f);
			// The banner title text id is "holiday_name_" followed by the selected offer's name.
			m_offerTitle.Text = GetTextById("holiday_name_" + IAPOfferManager.Instance.SelectedGemOfferData.OfferName);

			for(int i = 0; i < gemsCardList.Count; i++)
			{
				// Only bundles with a positive offer percentage get a sale sign; cards without a
				// sale child are skipped.
				if(IAPManager.Instance.GemsDataList[i].GemsOfferPercentageValue > 0)
				{
					Transform saleSign = gemsCardList[i].transform.Find("sale");
					if(saleSign != null)
					{
						ChangeLayersRecursively(saleSign, "GUI");
						string oldPrice = string.Empty;
						string newPrice = string.Empty;
						// The old price comes from the base product and the new price from the
						// offer product; both can be empty while store prices are not loaded.
						oldPrice = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GemsDataList[i].GemsProductID);
						newPrice = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GemsDataList[i].GemsOfferProductID);
						if(!string.IsNullOrEmpty(oldPrice))
						{
							saleSign.Find("old_price").GetComponent<SpriteText>().Text = oldPrice;
							saleSign.Find("new_price").GetComponent<SpriteText>().Text = newPrice;
							// The discount label is formatted with the offer percentage, for
							// example 25 for a 25 percent offer.
							saleSign.Find("sale_percentage/discount").GetComponent<SpriteText>().Text = string.Format(GetTextById("offer_text"), IAPManager.Instance.GemsDataList[i].GemsOfferPercentageValue);
						}
						else
						{
							// Without an old price, the discount is still shown, but the old price
							// text is blanked and cancel_image is hidden, so no struck-out empty
							// price appears.
							saleSign.Find("sale_percentage/discount").GetComponent<SpriteText>().Text = string.Format(GetTextById("offer_text"), IAPManager.Instance.GemsDataList[i].GemsOfferPercentageValue);
							saleSign.Find("old_price").GetComponent<SpriteText>().Text = string.Empty;
							ChangeLayersRecursively(saleSign.Find("cancel_image").transform, "HideGUI");
						}
						// Blanks the normal price so that only the sale sign's prices show; this
						// is why ShowScreen runs this after SetGemsBundlePrice.
						gemsCardList[i].transform.Find("bundle_price").GetComponent<SpriteText>().Text = string.Empty;
					}
				}
				else
				{
					Transform saleSign = gemsCardList[i].transform.Find("sale");
					if(saleSign != null)
					{
						ChangeLayersRecursively(saleSign, "HideGUI");
					}
				}
			}
		}
		else
		{
			// With no valid offer, the banner and every sale sign are hidden; normal prices keep
			// what SetGemsBundlePrice wrote.
			ChangeLayersRecursively(m_gemsOfferBanner.transform, "HideGUI");
			m_gemsScrollList.ScrollListTo(0f);
			for(int i = 0; i < gemsCardList.Count; i++)
			{
				Transform saleSign = gemsCardList[i].transform.Find("sale");
				if(saleSign != null)
				{
					ChangeLayersRecursively(saleSign, "HideGUI");
				}
			}
		}	
	}
	
	/// <summary>
	/// Gold counterpart of CheckGemsOffer, driven by IsGoldOfferValidToday and the gold data
	/// fields.
	/// </summary>
	private void CheckGoldOffer()
	{
		if(IAPOfferManager.Instance.IsGoldOfferValidToday)
		{
			ChangeLayersRecursively(m_goldOfferBanner.transform, "GUI");
			m_goldScrollList.ScrollListTo(0f);
			m_goldOfferTitle.Text = GetTextById("holiday_name_" + IAPOfferManager.Instance.SelectedGoldOfferData.OfferName);
			for(int i = 0; i < goldCardList.Count; i++)
			{
				if(IAPManager.Instance.GoldDataList[i].GoldOfferPercentageValue > 0)
				{
					Transform saleSign = goldCardList[i].transform.Find("sale");
					if(saleSign != null)
					{
						ChangeLayersRecursively(saleSign, "GUI");
						string oldPrice = string.Empty;
						string newPrice = string.Empty;
						oldPrice = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GoldDataList[i].GoldProductID);
						newPrice = IAPManager.Instance.GetProductPrice(IAPManager.Instance.GoldDataList[i].GoldOfferProductID);
						if(!string.IsNullOrEmpty(oldPrice))
						{
							saleSign.Find("old_price").GetComponent<SpriteText>().Text = oldPrice;
							saleSign.Find("new_price").GetComponent<SpriteText>().Text = newPrice;
							saleSign.Find("sale_percentage/discount").GetComponent<SpriteText>().Text = string.Format(GetTextById("offer_text"), IAPManager.Instance.GoldDataList[i].GoldOfferPercentageValue);
						}
						else
						{
							saleSign.Find("sale_percentage/discount").GetComponent<SpriteText>().Text = string.Format(GetTextById("offer_text"), IAPManager.Instance.GoldDataList[i].GoldOfferPercentageValue);
							saleSign.Find("old_price").GetComponent<SpriteText>().Text = string.Empty;
							ChangeLayersRecursively(saleSign.Find("cancel_image").transform, "HideGUI");
						}
						goldCardList[i].transform.Find("bundle_price").GetComponent<SpriteText>().Text = string.Empty;
					}
				}
				else
				{
					Transform saleSign = goldCardList[i].transform.Find("sale");
					if(saleSign != null)
					{
						ChangeLayersRecursively(saleSign, "HideGUI");
					}
				}
			}
		}
		else
		{
			ChangeLayersRecursively(m_goldOfferBanner.transform, "HideGUI");
			m_goldScrollList.ScrollListTo(0f);
			for(int i = 0; i < goldCardList.Count; i++)
			{
				Transform saleSign = goldCardList[i].transform.Find("sale");
				if(saleSign != null)
				{
					ChangeLayersRecursively(saleSign, "HideGUI");
				}
			}
		}	
	}
	
	/// <summary>
	/// Called from Update when the countdown runs out: it hides all gem sale signs and clears the
	/// flag. The banner's layer and prices are not touched here; they are next redrawn when
	/// ShowScreen runs CheckGemsOffer and the price passes.
	/// </summary>
	private void EndGemsOfferDay()
	{
		for(int i = 0; i < gemsCardList.Count; i++)
		{
			Transform saleSign = gemsCardList[i].transform.Find("sale");
			if(saleSign != null)
			{
				ChangeLayersRecursively(saleSign, "HideGUI");
			}
		}
		// Clearing the flag also makes later gem purchases use the base product ID.
		IAPOfferManager.Instance.IsGemOfferValidToday = false;
	}
	
	/// <summary>
	/// Gold counterpart of EndGemsOfferDay, called from Update when the gold countdown reaches
	/// zero.
	/// </summary>
	private void EndGoldOfferDay()
	{
		for(int i = 0; i < goldCardList.Count; i++)
		{
			Transform saleSign = goldCardList[i].transform.Find("sale");
			if(saleSign != null)
			{
				ChangeLayersRecursively(saleSign, "HideGUI");
			}
		}
		IAPOfferManager.Instance.IsGoldOfferValidToday = false;
	}
	
	/// <summary>
	/// Takes effect only on the next ShowScreen, which reads it to choose the starting tab and
	/// title; it does not switch a screen that is already open.
	/// </summary>
	public eShopScreenTab DefaultTab
	{
		get
		{
			return m_defaultTab;
		}
		set
		{
			m_defaultTab = value;
		}
	}
}
