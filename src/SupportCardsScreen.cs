/*
 * Shows the support card collection as three tabbed scroll lists (faction, generation, all), each
 * filled in Start with one container per card from SupportCardManager. GetAllHandler, run from
 * Awake, finds the child objects by path, hides every list and wires the radio buttons and back
 * button. ShowScreen refreshes card statuses and tab labels, then LoadSupportCard picks a target
 * card and ChangeListDelegate shows the list holding it, frames the card, opens the info popup and
 * shows the card mesh. The static SelectedCardName and the one-shot m_finalCardName carry the
 * chosen card between these steps and across visits to the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SupportCardsScreen : MenuBaseScreen, IMenuScreen
{
	public string BackScreen;
	#region Private variable
	private GameObject bottomBarPanel;
	private UIButton m_backButton;
	private UIRadioBtn m_allRadioBtn;
	private UIRadioBtn m_factionRadioBtn;
	private UIRadioBtn m_generationRadioBtn;
	private UIScrollList m_allScrollList;
	private UIScrollList m_factionScrollList;
	private UIScrollList m_generationScrollList;
	private GameObject m_cardContainerPrefab;
	private SupportCardInfo m_selectedCardInfo;
	private SupportCardInfoPopUp m_supportCardPopUp;
    /// <summary>
    /// False after GetAllHandler; the first HideScreen call only hides the bottom bar and then sets
    /// this to true, so list statuses are only updated from the second hide onward.
    /// </summary>
    private bool isFirstTimeCall;
    /// <summary>
    /// White; its string form is concatenated in front of each tab label text.
    /// </summary>
    private Color textColor = new Color(1,1,1,1);
    /// <summary>
    /// Stays false until ChangeListDelegate has run once, so the initial call from GetAllHandler
    /// plays no click sound.
    /// </summary>
    private bool m_bIsFirstTimeSFXCall;
    private ResearchCardCollection m_reseachCardMesh;

    GameObject m_factionBadge;
    GameObject m_generationBadge;
    GameObject m_allBadge;
    /// <summary>
    /// Card that the next ChangeListDelegate call should select. LoadSupportCard fills it only when
    /// empty and ChangeListDelegate clears it at its end, so each value is used for one list
    /// switch.
    /// </summary>
    private string m_finalCardName = string.Empty;
	#endregion
	public SupportCardsScreen()
	{
	}

	#region static variable
	/// <summary>
	/// Static, so the last selected card survives between screen instances and visits;
	/// LoadSupportCard prefers it, and CloseButtonDelegate clears it.
	/// </summary>
	public static string SelectedCardName = string.Empty;
	#endregion

	#region public methods
	public SupportCardInfo SelectedCard
	{
		get
		{
			return m_selectedCardInfo;
		}
	}
	#endregion

	#region Unity function
	void Awake()
	{
		base.Awake ();
		GetAllHandler ();
	}

	// Use this for initialization
	void Start () 
	{
		base.Start ();
		// Start runs after Awake, where GetAllHandler already showed the faction list, so faction
		// is the default tab.
		m_factionRadioBtn.Value = true;
		// Every list is filled once here; later visits only refresh card status through
		// UpdateScreen.
		AddCardsToScrollList("generation", SupportCardManager.Instance.GenCards, ref m_generationScrollList);
		AddCardsToScrollList("faction", SupportCardManager.Instance.FactionCards, ref m_factionScrollList);
		AddCardsToScrollList("all", SupportCardManager.Instance.AllCards, ref m_allScrollList);
	}
	
	// Update is called once per frame
	void Update () 
	{
		base.Update ();
	}
	#endregion
	#region interface methods
	/// <summary>
	/// Must run before any other method here, since every field below is looked up by hierarchy
	/// path and a missing child would fail on the following GetComponent or gameObject access.
	/// </summary>
	public void GetAllHandler()
	{
		isFirstTimeCall = false;
		bottomBarPanel = gameObject.transform.Find ("BC/bottom_bar").gameObject;
		m_backButton = gameObject.transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
		m_allScrollList = gameObject.transform.Find("BC/Cards/all_list").GetComponent<UIScrollList>();
		m_factionScrollList = gameObject.transform.Find("BC/Cards/faction_list").GetComponent<UIScrollList>();
		m_generationScrollList = gameObject.transform.Find("BC/Cards/generation_list").GetComponent<UIScrollList>();
		m_allRadioBtn = gameObject.transform.Find("BC/bottom_bar/all_radioBtn").GetComponent<UIRadioBtn>();
		m_factionRadioBtn = gameObject.transform.Find ("BC/bottom_bar/faction_radioBtn").GetComponent<UIRadioBtn>();
		m_generationRadioBtn = gameObject.transform.Find ("BC/bottom_bar/generation_radioBtn").GetComponent<UIRadioBtn>();
		// All lists start hidden; ChangeListDelegate activates exactly one of them.
		m_allScrollList.gameObject.SetActive(false);
		m_factionScrollList.gameObject.SetActive(false);
		m_generationScrollList.gameObject.SetActive(false);
		m_cardContainerPrefab = Resources.Load("support_cards/SupportCardContainer") as GameObject;
		m_supportCardPopUp = gameObject.transform.Find("CR/SupportCardInfo").GetComponent<SupportCardInfoPopUp>();
		// Found by a global path, so the object lives outside this screen's hierarchy.
		m_reseachCardMesh = GameObject.Find("cards/researchcard@researchanim").GetComponent<ResearchCardCollection>();
        m_factionBadge = gameObject.transform.Find("BC/bottom_bar/faction_radioBtn/badge").gameObject;
        m_generationBadge = gameObject.transform.Find("BC/bottom_bar/generation_radioBtn/badge").gameObject;
        m_allBadge = gameObject.transform.Find("BC/bottom_bar/all_radioBtn/badge").gameObject;
		// Radio button handler
		m_allRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_factionRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_generationRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_backButton.SetValueChangedDelegate(CloseButtonDelegate);

		// The lists are still empty here, so the call only activates the faction list and sets
		// m_bIsFirstTimeSFXCall.
		ChangeListDelegate(m_factionRadioBtn);
	}

	public void ShowScreen (bool immidiate=false)
	{
		gameObject.SetActive (true);
		bottomBarPanel.SetActive (true);
		// Refreshes card status before LoadSupportCard, so the selected card and badges reflect
		// current data.
		UpdateScreen ();

        // A list whose status is NEW gets an extra marker character in front of its tab label; the
        // other branch writes the plain label.
        if (SupportCardManager.Instance.FactionListStatus == eStatus.NEW)
        {
            m_factionRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = "‡" + textColor + GetTextById("faction_label");
        }
        else
        {
            m_factionRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("faction_label");
        }

        if (SupportCardManager.Instance.GenListStatus == eStatus.NEW)
        {
            m_generationRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = "‡" + textColor + GetTextById("generation_label");
        }
        else
        {
            m_generationRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("generation_label");
        }

        if (SupportCardManager.Instance.AllListStatus == eStatus.NEW)
        {
            m_allRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = "‡" + textColor + GetTextById("all_label");
        }
        else
        {
            m_allRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("all_label");
        }

		// Runs after the labels are set; ShowBadge runs last so it can enable badges on cards
		// inside the already populated lists.
		LoadSupportCard ();
        ShowBadge();
	}

	public bool HideScreen(bool immidiate=false)
	{
		gameObject.SetActive (false);
		m_supportCardPopUp.HideScreen (false);

        // First hide after GetAllHandler: hides the bottom bar at once and skips the status
        // updates below.
        if (isFirstTimeCall == false)
        {
            bottomBarPanel.SetActive(false);
            isFirstTimeCall = true;
            return true;
        }

        // A NEW list is marked UNLOCKED on hide only if its tab is the one left selected.
        if (SupportCardManager.Instance.FactionListStatus == eStatus.NEW && m_factionRadioBtn.Value)
        {
            SupportCardManager.Instance.FactionListStatus = eStatus.UNLOCKED;
        }

        if (SupportCardManager.Instance.GenListStatus == eStatus.NEW && m_generationRadioBtn.Value)
        {
            SupportCardManager.Instance.GenListStatus = eStatus.UNLOCKED;
        }

        if (SupportCardManager.Instance.AllListStatus == eStatus.NEW && m_allRadioBtn.Value)
        {
            SupportCardManager.Instance.AllListStatus = eStatus.UNLOCKED;
        }
        // The bottom bar is hidden 0.2 seconds later instead of immediately.
        Invoke("HideBottomBarPanel", 0.2f);
		
		return true;
	}

    public void HideBottomBarPanel()
    {
        bottomBarPanel.SetActive(false);
    }

	/// <summary>
	/// Updates the status of every card in all three lists, visible or not, then repositions the
	/// lists at the end of the frame.
	/// </summary>
	public void UpdateScreen()
	{
        UpdateSupportCardList(m_factionScrollList);
        UpdateSupportCardList(m_generationScrollList);
        UpdateSupportCardList(m_allScrollList);

	    StartCoroutine(RefreshList());
    }

	public string BackScreenName()
	{
		return BackScreen;
	}
	#endregion
	#region private method
	/// <summary>
	/// Chooses the card to select in this order: a card set in
	/// SupportCardManager.SelectedSupportCard (used once, then cleared), then the static
	/// SelectedCardName, then a delivered card, then a card under delivery, then the first item of
	/// whichever tab is on. A non-empty m_finalCardName is kept as it is.
	/// </summary>
	private void LoadSupportCard()
	{
		string selectedCard = SupportCardsScreen.SelectedCardName;
		if (string.IsNullOrEmpty(selectedCard))
		{
			selectedCard = SupportCardManager.Instance.GetDeliveredSupportCard();
		}
        if(string.IsNullOrEmpty(selectedCard))
        {
            selectedCard = SupportCardManager.Instance.GetUnderDeliverySupportCard();
        }
        if (string.IsNullOrEmpty(m_finalCardName))
        {
            if (!string.IsNullOrEmpty(SupportCardManager.Instance.SelectedSupportCard))
            {
                m_finalCardName = SupportCardManager.Instance.SelectedSupportCard;
                if (EventRewardScreen.IsPlayerWonReward)
                {
                    // The congratulation popup is only shown when the pending card came with an
                    // event reward the player won.
                    StartCoroutine(MenuControllerObject.EventRewardPopUp.ShowSCCongratulationPopup());
                }
                SupportCardManager.Instance.SelectedSupportCard = string.Empty;
            }
            else if (!string.IsNullOrEmpty(selectedCard))
            {
                m_finalCardName = selectedCard;
            }
            else if (m_factionRadioBtn.Value)
            {
                // Reads item 0 without a count check, so this fallback needs the active list to be
                // non-empty.
                m_finalCardName = m_factionScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>().CardName;
            }
            else if (m_generationRadioBtn.Value)
            {
                m_finalCardName = m_generationScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>().CardName;
            }
            else
            {
                m_finalCardName = m_allScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>().CardName;
            }
        }

          // Shows the tab whose list holds the card; a card in neither the faction nor the
          // generation list goes to the all tab. When that radio is already on, ChangeListDelegate
          // is called directly; otherwise only the radio value is switched, and ChangeListDelegate
          // runs only if the radio's value-changed delegate fires.
          if (SupportCardManager.Instance.IsCardFromFactionList(m_finalCardName))
            {
                if (m_factionRadioBtn.Value)
                {
                    ChangeListDelegate(m_factionRadioBtn);
                }
                else
                {
                    m_factionRadioBtn.Value = true;
                }
            }
            else if (SupportCardManager.Instance.IsCardFromGenerationList(m_finalCardName))
            {
                if (m_generationRadioBtn.Value)
                {
                    ChangeListDelegate(m_generationRadioBtn);
                }
                else
                {
                    m_generationRadioBtn.Value = true;
                }

            }
            else
            {
                if (m_allRadioBtn.Value)
                {
                    ChangeListDelegate(m_allRadioBtn);
                }
                else
                {
                    m_allRadioBtn.Value = true;
                }
            }
	}

    /// <summary>
    /// Clears all three tab badges, recounts delivered cards, then for each card whose progress is
    /// complete turns on the badge of the card in its list and the tab badge of that list if the
    /// list's delivered count is above zero.
    /// </summary>
    private void ShowBadge()
    {
        m_factionBadge.SetActive(false);
        m_generationBadge.SetActive(false);
        m_allBadge.SetActive(false);
        SupportCardManager.Instance.CalculateDelieveredCardCount();
        if (SupportCardManager.Instance.IsAnyCardActivationPending)
        {
            for (int i = 0; i < SupportCardManager.Instance.SupportCardProgressCompletedList.Count; i++)
            {
                string cardName = SupportCardManager.Instance.SupportCardProgressCompletedList[i];
                if (SupportCardManager.Instance.IsCardFromFactionList(cardName))
                {
                    if (!m_factionBadge.activeSelf && SupportCardManager.Instance.FactionDelieverdCardCount >0)
                    {
                        m_factionBadge.SetActive(true);
                    }
                    // The card is found by name under the list's transform, so the card object's
                    // name must match the entry in the completed list.
                    SupportCardInfo card = Utility.FindTransform(m_factionScrollList.transform, cardName).GetComponent<SupportCardInfo>();
                    card.EnableBadge(true);
                }
                else if (SupportCardManager.Instance.IsCardFromGenerationList(cardName))
                {
                    if (!m_generationBadge.activeSelf && SupportCardManager.Instance.GenerationDeliveredCardCount > 0)
                    {
                        m_generationBadge.SetActive(true);
                    }
                    SupportCardInfo card = Utility.FindTransform(m_generationScrollList.transform, cardName).GetComponent<SupportCardInfo>();
                    card.EnableBadge(true);
                }
                else
                {
                    if (!m_allBadge.activeSelf && SupportCardManager.Instance.AllDeliveredCardCount > 0)
                    {
                        m_allBadge.SetActive(true);
                    }
                    SupportCardInfo card = Utility.FindTransform(m_allScrollList.transform, cardName).GetComponent<SupportCardInfo>();
                    card.EnableBadge(true);
                }
            }
        }
    }

    /// <summary>
    /// Clears the badge on the currently selected card and rebuilds every badge; needs a card to be
    /// selected already.
    /// </summary>
    public void UpdateBadge()
    {
        m_selectedCardInfo.EnableBadge(false);
        ShowBadge();
    }

    private void UpdateSupportCardList(UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            // Each list item holds the card component on its first child.
            Transform cardContainer = scrollList.GetItem(i).transform.GetChild(0);
            cardContainer.GetComponent<SupportCardInfo>().UpdateCardStatusInfo();
        }
    }
    /// <summary>
    /// Creates one container per card and registers SelectedCardDelegate on its clickable button;
    /// an empty list adds nothing.
    /// </summary>
    private void AddCardsToScrollList(string folderName,List<SupportCardData> list, ref UIScrollList scrollList)
	{
		if(list.Count <= 0)
		{
			return;
		}
		for(int i = 0; i < list.Count; i++)
		{
			GameObject cardContainer = Instantiate(m_cardContainerPrefab) as GameObject;
			// The SupportCardInfo sits on the container's "support_card" child, which is the
			// parent that SelectedCardDelegate later reads from the clicked button.
			Transform tmpTransform = cardContainer.transform.Find("support_card");
			SupportCardInfo supportCard = tmpTransform.GetComponent<SupportCardInfo>();
			supportCard.SetBasicInfo(list[i]);
			supportCard.GetClickableButton().SetValueChangedDelegate(SelectedCardDelegate);
			scrollList.AddItem (cardContainer);
			scrollList.PositionItems();
		}
	}
	#endregion

	#region Delegate method
	private void CloseButtonDelegate(IUIObject obj)
	{
        // The sound plays only once the UI sound dictionary has been loaded.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
		MenuControllerObject.ShowMenuScreen(BackScreenName());
        // Clears the "supportcard" new-content marker and makes the garage screen refresh its
        // indicator.
        if (XPManager.Instance.NewContentUnlock == "supportcard")
        {
            XPManager.Instance.NewContentUnlock = string.Empty;
            MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
        }
        m_reseachCardMesh.DisableMesh(SelectedCardName);
        // Cleared so the next visit falls back to delivered or under-delivery cards in
        // LoadSupportCard.
        SelectedCardName = string.Empty;
	}

	void SelectedCardDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		// The clicked button's parent carries the SupportCardInfo; clicking the card that is
		// already selected plays the sound and stops here.
		if(m_selectedCardInfo!=null && m_selectedCardInfo.gameObject == obj.transform.parent.gameObject)
		{
			return;
		}
		if(m_selectedCardInfo!=null)
		{
			m_selectedCardInfo.EnableFrame(false);
		}
		m_selectedCardInfo = obj.transform.parent.GetComponent<SupportCardInfo>();
		m_selectedCardInfo.EnableFrame(true);
		// Stored statically so the card is reselected on the next visit and its mesh can be
		// disabled on close.
		SelectedCardName = m_selectedCardInfo.CardName;
		m_supportCardPopUp.ShowScreen(false);
		m_reseachCardMesh.EnableSelectedCardMesh(SelectedCardName);
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "support_card", SelectedCardName, "view", 0);
	}

	/// <summary>
	/// Radio buttons fire on every value change; the guard skips calls for a button that has just
	/// turned off, so only the newly on tab does the work.
	/// </summary>
	void ChangeListDelegate(IUIObject obj)
	{
		if(!obj.gameObject.GetComponent<UIRadioBtn>().Value)
			return;
        if (UISFXHelper.uiSfxDict.Count > 0  && this.m_bIsFirstTimeSFXCall)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		if(m_selectedCardInfo!=null)
		{
			m_selectedCardInfo.EnableFrame(false);
		}
        // These checks run before the lists are switched, so activeSelf here means the list that
        // was visible until now. Leaving a NEW list marks it UNLOCKED and removes the marker from
        // its tab label.
        if(SupportCardManager.Instance.FactionListStatus == eStatus.NEW && m_factionScrollList.gameObject.activeSelf)
        {
            SupportCardManager.Instance.FactionListStatus = eStatus.UNLOCKED;
            m_factionRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("faction_label");
        }

        if (SupportCardManager.Instance.GenListStatus == eStatus.NEW && m_generationScrollList.gameObject.activeSelf)
        {
            SupportCardManager.Instance.GenListStatus = eStatus.UNLOCKED;
            m_generationRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("generation_label");
        }

        if (SupportCardManager.Instance.AllListStatus == eStatus.NEW && m_allScrollList.gameObject.activeSelf)
        {
            SupportCardManager.Instance.AllListStatus = eStatus.UNLOCKED;
            m_allRadioBtn.gameObject.GetComponentInChildren<SpriteText>().Text = textColor + GetTextById("all_label");
        }
		if(m_allRadioBtn.Value)
		{
			m_allScrollList.gameObject.SetActive(true);
			m_factionScrollList.gameObject.SetActive(false);
			m_generationScrollList.gameObject.SetActive(false);
	
			// Select card from the all list
			if(m_allScrollList.Count > 0)
			{
                if (!string.IsNullOrEmpty(m_finalCardName))
                {
                    // With a target card, it is looked up by name in this list; otherwise the
                    // first item is selected.
                    m_selectedCardInfo = Utility.FindTransform(m_allScrollList.transform, m_finalCardName).GetComponent<SupportCardInfo>();
                }
                else
                {
                    m_selectedCardInfo = m_allScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>();
                }
				// Scrolls to the container that is the card's parent, over 0.2 seconds.
				m_allScrollList.ScrollToItem(m_selectedCardInfo.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
			}
		}
		else if(m_factionRadioBtn.Value)
		{
			m_allScrollList.gameObject.SetActive(false);
			m_factionScrollList.gameObject.SetActive(true);
			m_generationScrollList.gameObject.SetActive(false);

			// Select faction card
			if(m_factionScrollList.Count > 0)
			{
                if(!string.IsNullOrEmpty(m_finalCardName))
                {
                    m_selectedCardInfo = Utility.FindTransform(m_factionScrollList.transform, m_finalCardName).GetComponent<SupportCardInfo>();
                }
                else
                {
                    m_selectedCardInfo = m_factionScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>();
                }
				m_factionScrollList.ScrollToItem(m_selectedCardInfo.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
			}
		}
		else if(m_generationRadioBtn.Value)
		{
			m_allScrollList.gameObject.SetActive(false);
			m_factionScrollList.gameObject.SetActive(false);
			m_generationScrollList.gameObject.SetActive(true);

			// Select generation card
			if(m_generationScrollList.Count > 0)
			{
                if (!string.IsNullOrEmpty(m_finalCardName))
                {
                    m_selectedCardInfo = Utility.FindTransform(m_generationScrollList.transform, m_finalCardName).GetComponent<SupportCardInfo>();
                }
                else
                {
                    m_selectedCardInfo = m_generationScrollList.GetItem(0).transform.GetComponentInChildren<SupportCardInfo>();
                }
				m_generationScrollList.ScrollToItem(m_selectedCardInfo.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
			}
		}
		// If the newly shown list is empty, m_selectedCardInfo still refers to the previous card,
		// which is framed and shown again.
		if(m_selectedCardInfo!=null)
		{
			m_selectedCardInfo.EnableFrame(true);
			SelectedCardName = m_selectedCardInfo.CardName;
			m_reseachCardMesh.EnableSelectedCardMesh(SelectedCardName);
            m_supportCardPopUp.ShowScreen(false);
		}
        // Consumes the target, so LoadSupportCard picks again on the next ShowScreen.
        m_finalCardName = string.Empty;
        m_bIsFirstTimeSFXCall = true;
        StartCoroutine(RefreshList());
	}

    /// <summary>
    /// Waits to the end of the frame so lists activated this frame are laid out again, then
    /// repositions each list whose component is enabled.
    /// </summary>
    private IEnumerator RefreshList()
    {
        yield return new WaitForEndOfFrame();
        if (m_factionScrollList.enabled)
        {
            m_factionScrollList.PositionItems();
        }
        if (m_generationScrollList.enabled)
        {
            m_generationScrollList.PositionItems();
        }
        if (m_allScrollList.enabled)
        {
            m_allScrollList.PositionItems();
        }
    }
#endregion
}
