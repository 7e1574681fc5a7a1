/*
 * An immutable description of the starter pack offer: store product ids for the normal and
 * discounted purchase, offer length in seconds, discount percentage, the robot it grants, and gold
 * and gem amounts. The constructor sets every value once.
 */
using UnityEngine;

public class StarterPack
{
	string m_productID;
	string m_offerProductID;
	double m_iOfferTimeInSec;
	int m_iOfferPercentage;
	string m_robotName;
	int m_iGold;
	int m_iGems;


	public StarterPack (string productId, string offerProductId, double offerTime, int offerPercentage, string robotName, int gold, int gems)
	{
		m_productID = productId;
		m_offerProductID = offerProductId;
		m_iOfferTimeInSec = offerTime;
		m_iOfferPercentage = offerPercentage;
		m_robotName = robotName;
		m_iGold = gold;
		m_iGems = gems;
	}

	public string ProductID 
	{
		get { return m_productID; }
	}

	public string OfferProductID 
	{
		get { return m_offerProductID; }
	}

	public double OfferTime 
	{
		get { return m_iOfferTimeInSec; }
	}

	public int OfferPercentage 
	{
		get { return m_iOfferPercentage; }
	}

	public string RobotName 
	{
		get { return m_robotName; }
	}

	public int Gold
	{
		get { return m_iGold; }
	}

	public int Gems
	{
		get { return m_iGems; }
	}
}
