/*
 * A lazily created singleton that tracks support cards: the catalogue, loaded from a data file
 * into three sorted lists; the cards the player owns; and cards bought for timed delivery.
 * BuySupportCard puts a card in the in-progress list with a delivery time in ticks.
 * CompleteInProgressSupportCards moves it to the completed list once that time passes, and
 * ActivateCard or DeliverCard adds it to the owned list. Each list is mirrored in CustomPlayerPref
 * as a count key plus one indexed key per entry, so every change rewrites the count and the
 * affected entries. GetAllCardsBonus turns owned cards into a bonus fraction for a robot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class SupportCardManager 
{	
	/// <summary>
	/// Owned cards are saved as OwnedCardCount plus OwnedCardItem0, OwnedCardItem1, and so on.
	/// </summary>
	const string Key_OwnedCardCount = "OwnedCardCount";
	const string Key_OwnedCardItem = "OwnedCardItem";

	/// <summary>
	/// In-progress names use the same count-plus-index scheme, but delivery times are keyed by card
	/// name rather than index.
	/// </summary>
	public const string Key_SupportCardInProgressCount = "SupportCardInProgressCount";
	public const string Key_InProgressSupportCardName = "InProgressSupportCardName_";
	public const string Key_SupportCardDeliveryTime = "SupportCardDeliveryTime_";

	public const string Key_SupportCardProgressCompletedCount = "SupportCardProgressCompletedCount";
	public const string Key_CompletedSupportCardName = "CompletedSupportCardName_";

	static SupportCardManager m_instance;
	/// <summary>
	/// Per-list status, saved under plain-text keys in the property setters.
	/// </summary>
	eStatus m_factionListStatus;
	eStatus m_genListStatus;
	eStatus m_allListStatus;

	/// <summary>
	/// Per-list counts of completed cards, kept in memory only; CalculateDelieveredCardCount
	/// rebuilds them and RemoveItemFromCompletedList decrements them.
	/// </summary>
	int m_factionDelieverdCardCount;
	int m_allDelieverdCardCount;
	int m_generationDelieverdCardCount;

	List<string> m_lstOwnedCards = new List<string>();
	List<SupportCardData> m_listAllCards = new List<SupportCardData>();
	List<SupportCardData> m_listFactionCards = new List<SupportCardData>();
	List<SupportCardData> m_listGenCards = new List<SupportCardData>();

	List<string> m_supportCardInProgressList = new List<string>();
	List<string> m_supportCardProgressCompletedList = new List<string>();

	/// <summary>
	/// Loads owned cards and the catalogue, then the saved list statuses and both delivery lists;
	/// the delivered counters stay at 0 until CalculateDelieveredCardCount runs.
	/// </summary>
	private SupportCardManager ()
	{		
		LoadOwnedCards ();

		MakeAllList ();

		m_factionListStatus = (eStatus) CustomPlayerPref.GetInt ("FactionListStatus", (int)eStatus.NORMAL);
		m_genListStatus = (eStatus) CustomPlayerPref.GetInt ("GenListStatus", (int)eStatus.NORMAL);
		m_allListStatus = (eStatus) CustomPlayerPref.GetInt ("AllListStatus", (int)eStatus.NORMAL);

		int supportCardInProgressCount = CustomPlayerPref.GetInt (Key_SupportCardInProgressCount, 0);

		for (int i = 0; i < supportCardInProgressCount; i++) 
		{
			string cardName = CustomPlayerPref.GetString (Key_InProgressSupportCardName+i, string.Empty);

			// Empty entries are skipped, so the in-memory list can be shorter than the saved
			// count.
			if (!string.IsNullOrEmpty (cardName)) 
			{	
				m_supportCardInProgressList.Add (cardName);
			}
		}

		int supportCardProgressCompletedCount = CustomPlayerPref.GetInt (Key_SupportCardProgressCompletedCount, 0);

		for (int i = 0; i < supportCardProgressCompletedCount; i++) 
		{
			string cardName = CustomPlayerPref.GetString (Key_CompletedSupportCardName+i, string.Empty);

			if (!string.IsNullOrEmpty (cardName)) 
			{	
				m_supportCardProgressCompletedList.Add (cardName);
			}
		}
	}

	void LoadOwnedCards ()
	{
		int ownedCardCount = CustomPlayerPref.GetInt (Key_OwnedCardCount, 0);

		for (int i = 0; i < ownedCardCount; i++) 
		{
			string strOwnedCardItem = CustomPlayerPref.GetString (Key_OwnedCardItem+i, string.Empty);

			if (strOwnedCardItem != string.Empty) 
			{
				m_lstOwnedCards.Add (strOwnedCardItem);
			}
		}
	}

	void MakeAllList ()
	{
		// Columns: list type ('all', 'faction' or 'generation'), type value, category, card name,
		// card value, coin price, gem price, order, unlock level and delivery time in seconds.
		TextAsset supportCardDataText = (TextAsset)Resources.Load ("data/supportcard");

		string[] allAttributeData = supportCardDataText.text.Split ('\n');
		int coinAmount = 0;
		int gemAmount = 0;
		for (int i = 0; i < allAttributeData.Length; i++)
		{
			if (allAttributeData [i].Contains ("#") || string.IsNullOrEmpty(allAttributeData[i].Trim ())) 
			{
				continue;
			}
			string[] parameterList = allAttributeData [i].Split (',');

			SupportCardData card = new SupportCardData (parameterList [3].Trim());
			// Category and type are upper-cased to match the enum names.
			card.CardCatergory = (eCardCategory) Enum.Parse (typeof(eCardCategory), parameterList [2].ToUpper());

			card.CardValue = float.Parse (parameterList [4], CultureInfo.InvariantCulture);

			coinAmount = int.Parse (parameterList[5]);
			gemAmount = int.Parse (parameterList [6]);

			card.CardOrder = int.Parse (parameterList [7]);
			card.UnlockLevel = int.Parse (parameterList [8]);
			card.DelieveryTime = int.Parse (parameterList [9]);

			// Gems are passed first and coins second, the reverse of the file's column order.
			card.CardPrice =  new GameCurrency (gemAmount, coinAmount, 0);

			// Cards unlocking at level 1 or lower start unlocked; others keep their default status
			// until MakeNewStatusOnUnlock marks them NEW.
			if (card.UnlockLevel <= 1) 
			{
				card.CardStatus = eStatus.UNLOCKED;
			}

			// The list type must match exactly; a row with any other value is parsed but added to
			// no list.
			if (parameterList [0] == "all") 
			{
				card.CardAll = (eAllType) Enum.Parse (typeof(eAllType), parameterList [1].ToUpper());

				m_listAllCards.Add (card);
			} 
			else if (parameterList [0] == "faction") 
			{
				card.CardFaction = (eFactionType) Enum.Parse (typeof(eFactionType), parameterList [1].ToUpper());

				m_listFactionCards.Add (card);
			} 
			else if (parameterList [0] == "generation") 
			{
				card.CardGeneration = (eGenerationType) Enum.Parse (typeof(eGenerationType), parameterList [1].ToUpper());

				m_listGenCards.Add (card);
			}
		}

		// Each list is sorted by the order column, so display follows that numbering rather than
		// line order in the file.
		m_listAllCards.Sort (delegate (SupportCardData c1, SupportCardData c2) {
			return c1.CardOrder.CompareTo (c2.CardOrder);
		});

		m_listFactionCards.Sort (delegate (SupportCardData c1, SupportCardData c2) {
			return c1.CardOrder.CompareTo (c2.CardOrder);
		});

		m_listGenCards.Sort (delegate (SupportCardData c1, SupportCardData c2) {
			return c1.CardOrder.CompareTo (c2.CardOrder);
		});
	}

	void RemoveItemFromInProgressList (string cardName)
	{
		// Removal shifts later entries down, so the key at the old last index (now equal to Count)
		// is deleted and every remaining index is rewritten. For example, removing B from [A,B,C]
		// deletes key _2 and writes _0=A and _1=C.
		m_supportCardInProgressList.Remove (cardName);

		CustomPlayerPref.DeleteKey (Key_SupportCardDeliveryTime + cardName);

		CustomPlayerPref.DeleteKey (Key_InProgressSupportCardName + m_supportCardInProgressList.Count);

		CustomPlayerPref.SetInt (Key_SupportCardInProgressCount, m_supportCardInProgressList.Count);

		for (int i = 0; i < m_supportCardInProgressList.Count; i++) 
		{
			CustomPlayerPref.SetString (Key_InProgressSupportCardName + i, m_supportCardInProgressList [i]);
		}
	}

	void RemoveItemFromCompletedList (string cardName)
	{
		m_supportCardProgressCompletedList.Remove (cardName); 

		CustomPlayerPref.DeleteKey (Key_CompletedSupportCardName + m_supportCardProgressCompletedList.Count);
		CustomPlayerPref.SetInt (Key_SupportCardProgressCompletedCount, m_supportCardProgressCompletedList.Count);

		for (int i = 0; i < m_supportCardProgressCompletedList.Count; i++) 
		{
			CustomPlayerPref.SetString (Key_CompletedSupportCardName + i, m_supportCardProgressCompletedList [i]);
		}

		// Undoes the count that CalculateDelieveredCardCount gave this card, checking the lists in
		// the same order.
		if (IsCardFromFactionList (cardName)) 
		{
			m_factionDelieverdCardCount--;
		}
		else if (IsCardFromGenerationList (cardName)) 
		{
			m_generationDelieverdCardCount--;
		}
		else if (IsCardFromAllList (cardName)) 
		{
			m_allDelieverdCardCount--;
		}
	}

	public static SupportCardManager Instance
	{
		get 
		{
			if (m_instance == null) 
			{
				m_instance = new SupportCardManager ();
			}

			return m_instance;
		}
	}

	public List<string> OwnedCards
	{
		get { return m_lstOwnedCards; }
	}

	public string SelectedSupportCard
	{ get; set; }

	public List<SupportCardData> AllCards 
	{
		get { return m_listAllCards; }
	}

	public List<SupportCardData> GenCards 
	{
		get { return  m_listGenCards; }
	}

	public List<SupportCardData> FactionCards
	{
		get { return m_listFactionCards; }
	}

	public eStatus FactionListStatus 
	{
		get { return m_factionListStatus; }
		set 
		{
			m_factionListStatus = value;
			CustomPlayerPref.SetInt ("FactionListStatus", (int) m_factionListStatus);
		}
	}

	public eStatus GenListStatus
	{
		get { return m_genListStatus; }
		set 
		{
			m_genListStatus = value;
			CustomPlayerPref.SetInt ("GenListStatus", (int) m_genListStatus);
		}
	}

	public eStatus AllListStatus
	{
		get { return m_allListStatus; }
		set 
		{
			m_allListStatus = value;
			CustomPlayerPref.SetInt ("AllListStatus", (int) m_allListStatus);
		}
	}

	public bool IsAnyCardActivationPending
	{
		get 
		{ 
			return m_supportCardProgressCompletedList.Count > 0; 
		}
	}

	public int FactionDelieverdCardCount
	{
		get {return m_factionDelieverdCardCount; }
	}

	public int GenerationDeliveredCardCount
	{
		get {return m_generationDelieverdCardCount; }
	}

	public int AllDeliveredCardCount
	{
		get {return m_allDelieverdCardCount; }
	}

	public List<string> SupportCardProgressCompletedList
	{
		get { return m_supportCardProgressCompletedList; }
	}

	public bool IsCardInProgressList (string cardName)
	{
		if (m_supportCardInProgressList.Contains (cardName)) 
		{
			return true;
		}

		return false;
	}

	public DateTime SupportCardDeliveryTime (string cardName)
	{
		// Delivery time is saved as DateTime ticks in text; a missing key gives 0 ticks, which is
		// DateTime.MinValue.
		DateTime deliveryTime = new DateTime (Convert.ToInt64(CustomPlayerPref.GetString (Key_SupportCardDeliveryTime+cardName, "0")));

		return deliveryTime;
	}

	public bool IsCardInCompletedList (string cardName)
	{
		if (m_supportCardProgressCompletedList.Contains (cardName)) 
		{
			return true;
		}

		return false;
	}

	public bool ContainsCard (string cardName)
	{
		return m_lstOwnedCards.Contains (cardName);
	}


	/// <summary>
	/// Moves each card whose delivery time has passed from the in-progress list to the completed
	/// list. Removal shifts later entries down, so i is decremented to revisit the same index: with
	/// [A,B] and A due, A is removed, i drops back to 0, and B is checked next.
	/// </summary>
	public void CompleteInProgressSupportCards ()
	{
		for (int i = 0; i < m_supportCardInProgressList.Count; i++) 
		{
			string cardName = m_supportCardInProgressList[i];
			if (!string.IsNullOrEmpty (cardName)) 
			{
				long deliveryTime = Convert.ToInt64 (CustomPlayerPref.GetString (Key_SupportCardDeliveryTime + cardName, "0"));

				if (System.DateTime.Now.Ticks >= deliveryTime) 
				{
					if (m_supportCardInProgressList.Contains (cardName)) 
					{	
						RemoveItemFromInProgressList (cardName);
						i--;
					}

					if (!m_supportCardProgressCompletedList.Contains (cardName)) 
					{
						// Written at the index equal to the old count, then the new count is
						// saved, matching the constructor's load loop.
						CustomPlayerPref.SetString (Key_CompletedSupportCardName + m_supportCardProgressCompletedList.Count, cardName);
						m_supportCardProgressCompletedList.Add (cardName); 
						CustomPlayerPref.SetInt (Key_SupportCardProgressCompletedCount, m_supportCardProgressCompletedList.Count);
					}
				}
			}
		}
	}

	public void DeliverCard (string cardName)
	{
		if (string.IsNullOrEmpty (cardName)) 
		{
			return;
		}

		// Clears the delivery notification, grants ownership once, and drops the card from the
		// in-progress list if it is there.
		CustomLocalNotificationManager.RemoveNotification (CustomLocalNotificationManager.eNotificationIds.support_card_delivering);

		if (!m_lstOwnedCards.Contains (cardName)) 
		{
			m_lstOwnedCards.Add (cardName);
			CustomPlayerPref.SetInt (Key_OwnedCardCount, m_lstOwnedCards.Count);
			int index = m_lstOwnedCards.Count - 1;
			// The new key's index is the card's position in the list, Count - 1, so keys stay in
			// step with the list.
			CustomPlayerPref.SetString (Key_OwnedCardItem + index, cardName);
			// For an energy card this refreshes the selected robot's energy refill time.
			IsEnergyCardBought (cardName);
		}

		if (m_supportCardInProgressList.Contains (cardName)) 
		{	
			RemoveItemFromInProgressList (cardName);
		}
	}

	/// <summary>
	/// Same ownership step as DeliverCard, followed by removal from the completed list, which also
	/// lowers the delivered count.
	/// </summary>
	public void ActivateCard (string cardName)
	{
		if (string.IsNullOrEmpty (cardName)) 
		{
			return;
		}

		if (!m_lstOwnedCards.Contains (cardName)) 
		{
			m_lstOwnedCards.Add (cardName);
			CustomPlayerPref.SetInt (Key_OwnedCardCount, m_lstOwnedCards.Count);
			int index = m_lstOwnedCards.Count - 1;
			CustomPlayerPref.SetString (Key_OwnedCardItem + index, cardName);
			IsEnergyCardBought (cardName);
		}

		if (m_supportCardProgressCompletedList.Contains (cardName)) 
		{
			RemoveItemFromCompletedList (cardName);
		}
	}


	/// <summary>
	/// Starts a timed delivery: the card is appended to the in-progress list and its ready time
	/// saved as ticks, so a 3600-second card bought at 10:00 is due at 11:00. The name must be in
	/// the catalogue, since the delivery time is read from it.
	/// </summary>
	public DateTime BuySupportCard (string cardName)
	{
		SupportCardData card = GetCardDetails (cardName);
		DateTime deliveryTime = System.DateTime.Now.AddSeconds (card.DelieveryTime);

		CustomPlayerPref.SetString (Key_InProgressSupportCardName + m_supportCardInProgressList.Count ,cardName);
		m_supportCardInProgressList.Add (cardName);
		CustomPlayerPref.SetInt (Key_SupportCardInProgressCount, m_supportCardInProgressList.Count);

		CustomPlayerPref.SetString (Key_SupportCardDeliveryTime + cardName, deliveryTime.Ticks.ToString ());

		return deliveryTime;
	}

	/// <summary>
	/// Grants ownership at once without going through either delivery list.
	/// </summary>
	public void OwnCardInRealMoney (string cardName)
	{
		if (!m_lstOwnedCards.Contains (cardName)) 
		{
			m_lstOwnedCards.Add (cardName);
			CustomPlayerPref.SetInt (Key_OwnedCardCount, m_lstOwnedCards.Count);
			int index = m_lstOwnedCards.Count - 1;
			CustomPlayerPref.SetString (Key_OwnedCardItem + index, cardName);
			IsEnergyCardBought (cardName);
		}
	}

	/// <summary>
	/// Rebuilds the per-list counts of completed cards from zero; a name in more than one list
	/// counts once, checked as faction, then generation, then all.
	/// </summary>
	public void CalculateDelieveredCardCount ()
	{
		m_factionDelieverdCardCount = 0;
		m_generationDelieverdCardCount = 0;
		m_allDelieverdCardCount = 0;

		for (int i = 0; i < m_supportCardProgressCompletedList.Count; i++) 
		{
			string cardName = m_supportCardProgressCompletedList [i];

			if (IsCardFromFactionList (cardName)) 
			{
				m_factionDelieverdCardCount++;
			}
			else if (IsCardFromGenerationList (cardName)) 
			{
				m_generationDelieverdCardCount++;
			}
			else if (IsCardFromAllList (cardName)) 
			{
				m_allDelieverdCardCount++;
			}
		}
	}

	/// <summary>
	/// Seconds until delivery, truncated toward zero; negative once the time has passed.
	/// </summary>
	public int GetCardDeliveryDiffDuration (string cardName)
	{
		DateTime deliveryTime = SupportCardDeliveryTime (cardName);
		int diffTime = (int)(deliveryTime - System.DateTime.Now).TotalSeconds;

		return diffTime;
	}

	/// <summary>
	/// The oldest in-progress card, or an empty string when there is none.
	/// </summary>
	public string GetUnderDeliverySupportCard()
	{
		if (m_supportCardInProgressList.Count > 0) 
		{
			return m_supportCardInProgressList [0];
		}

		return string.Empty;
	}


	public string GetDeliveredSupportCard()
	{
		if (m_supportCardProgressCompletedList.Count > 0) 
		{
			return m_supportCardProgressCompletedList [0];
		}

		return string.Empty;
	}


	public void IsEnergyCardBought (string cardName)
	{
		SupportCardData card = GetCardDetails (cardName);

		if (card.CardCatergory == eCardCategory.ENERGY) 
		{
			UserData.Instance.SelectedRobot.RobotEnergy.ChangeEnergyRefillTime (UserData.Instance.SelectedRobotName);
		}
	}

	/// <summary>
	/// Searches the all, faction and generation lists in that order and returns the first card with
	/// that name, or null.
	/// </summary>
	public SupportCardData GetCardDetails (string _cardName)
	{
		foreach (SupportCardData item in AllCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return item;
			}	
		}			

		foreach (SupportCardData item in FactionCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return item;
			}	
		}

		foreach (SupportCardData item in GenCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return item;
			}	
		}

		return null;
	}

	public bool IsCardFromFactionList (string _cardName)
	{
		foreach (SupportCardData item in FactionCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return true;
			}	
		}

		return false;
	}

	public bool IsCardFromGenerationList (string _cardName)
	{
		foreach (SupportCardData item in GenCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return true;
			}	
		}

		return false;
	}

	public bool IsCardFromAllList (string _cardName)
	{
		foreach (SupportCardData item in AllCards) 
		{
			if (item.CardName.Equals (_cardName)) 
			{
				return true;
			}	
		}

		return false;
	}

	/// <summary>
	/// Adds the CardValue of each owned card in the category that applies to the robot, then
	/// returns the sum as a fraction. Generation cards need a matching generation, faction cards a
	/// matching faction, and 'all' cards always apply. For example, applicable values 10 and 5 give
	/// 0.15. With an empty robot name, only 'all' cards count.
	/// </summary>
	public float GetAllCardsBonus (string robotName, eCardCategory cardCategory)
	{
		float bonus = 0f;

		RobotInfo robotInfo = null;
		if (robotName != string.Empty) 
		{
			robotInfo = new RobotInfo (robotName);
		}

		for (int i = 0; i < m_lstOwnedCards.Count; i++) 
		{
			SupportCardData card = GetCardDetails (m_lstOwnedCards [i]);

			if (card.CardCatergory == cardCategory) 
			{
				// The first type that is not NONE decides which check applies, generation before
				// faction.
				if (card.CardGeneration != eGenerationType.NONE) 
				{
					if (robotInfo != null && robotInfo.Generation == card.CardGeneration.ToString ()) 
					{
						bonus += card.CardValue;
					}
				}
				else if (card.CardFaction != eFactionType.NONE) 
				{
					if (robotInfo != null && robotInfo.Faction == card.CardFaction.ToString ()) 
					{
						bonus += card.CardValue;
					}
				}
				else if (card.CardAll != eAllType.NONE) 
				{
					bonus += card.CardValue;
				}
			}
		}

		return bonus / 100f;
	}

	/// <summary>
	/// For each list, marks every card at or below the given level that still has the enum's zero
	/// status as NEW, and sets that list's saved status to NEW; cards with any other status are
	/// left alone.
	/// </summary>
	public void MakeNewStatusOnUnlock (int currentLevel)
	{
		foreach (SupportCardData card in m_listFactionCards) 
		{
			if (card.UnlockLevel <= currentLevel) 
			{
				if (card.CardStatus == default(eStatus)) 
				{
					card.CardStatus = eStatus.NEW;
					FactionListStatus = eStatus.NEW;
				}
			}
		}

		foreach (SupportCardData card in m_listGenCards) 
		{
			if (card.UnlockLevel <= currentLevel) 
			{
				if (card.CardStatus == default(eStatus)) 
				{
					card.CardStatus = eStatus.NEW;
					GenListStatus = eStatus.NEW;
				}
			}
		}

		foreach (SupportCardData card in m_listAllCards) 
		{
			if (card.UnlockLevel <= currentLevel) 
			{
				if (card.CardStatus == default(eStatus)) 
				{
					card.CardStatus = eStatus.NEW;
					AllListStatus = eStatus.NEW;
				}
			}
		}
	}


}
