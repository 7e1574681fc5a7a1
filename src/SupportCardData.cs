/*
 * Holds one support card's settings (value, price, order, category filters, unlock level, delivery
 * time) with plain properties. Only the card status is persisted: the constructor reads it from
 * CustomPlayerPref under the card name plus "_status", defaulting to 0, and the CardStatus setter
 * writes it back under that key.
 */
using UnityEngine;

public class SupportCardData {
	public float CardValue {
		get {
			return m_CardValue;
		}
		set {
			m_CardValue = value;
		}
	}
	public string CardName {
		get {
			return m_CardName;
		}
		set {
			m_CardName = value;
		}
	}

	public GameCurrency CardPrice {
		get {
			return m_price;
		}
		set {
			m_price = value;
		}
	}
	
	public int CardOrder {
		get {
			return m_CardOrder;
		}
		set {
			m_CardOrder = value;
		}
	}
	
	public eCardCategory CardCatergory {
		get {
			return m_CardCatergory;
		} 
		set {
			m_CardCatergory = value;
		}
	}
	public eAllType CardAll {
		get {
			return m_AllType;
		} 
		
		set {
			m_AllType = value;
		}
	}
	
	public eGenerationType CardGeneration {
		get {
			return m_GenType;
		} 
		set {
			m_GenType = value;
		}
	}
	
	public eFactionType CardFaction {
		get {
			return m_FactionType;
		} 
		set {
			m_FactionType = value;
		}
	}
	
	public int UnlockLevel {
		get {
			return m_unlockLevel;
		}
		set {
			m_unlockLevel = value;
		}
	}
	
	public eStatus CardStatus {
		get {
			return m_cardStatus;
		}
		set {
			m_cardStatus = value;
			// The key uses the current card name, so the name must already be set. Each assignment
			// writes to storage.
			CustomPlayerPref.SetInt(m_CardName + "_status", (int)m_cardStatus);
		}
	}

	//Time required for delivery after buying the card.
	public int DelieveryTime {
		get {
			return m_iDeliveryTime;
		}
		set {
			m_iDeliveryTime = value;
		}
	}

	public int InstantBuyCost {
		get {
			// Gems for the gold price plus gems for skipping the delivery time, each converted by
			// Utility. This needs CardPrice to be set first.
			return Utility.ConvertGoldToGems(m_price.Gold) + Utility.ConvertTimeToGems(DelieveryTime);
		}
	}
	public SupportCardData(string name) {
		m_CardName = name;
		// Reads the stored status once. A card never saved gets status value 0.
		m_cardStatus = (eStatus)CustomPlayerPref.GetInt(m_CardName + "_status", 0);
	}
	private float m_CardValue = 0;
	private eCardCategory m_CardCatergory = eCardCategory.NONE;
	private eAllType m_AllType = eAllType.NONE;
	private eGenerationType m_GenType = eGenerationType.NONE;
	private eFactionType m_FactionType = eFactionType.NONE;
	private string m_CardName = string.Empty;
	private int m_CardOrder = 0;
	private int m_unlockLevel = 0;
	private GameCurrency m_price;
	private eStatus m_cardStatus;
	private int m_iDeliveryTime = 0;
}
