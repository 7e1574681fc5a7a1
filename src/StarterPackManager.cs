/*
 * A lazily created singleton that runs a limited-time starter pack offer. On creation it reads the
 * pack from its data file and takes the offer length from it. It then either resumes the countdown
 * from a start time saved in CustomPlayerPref or, with none saved and a robot already selected,
 * starts a new one. UpdateOfferTime recomputes the remaining time and the IsOfferGoingOn flag each
 * time it is called.
 */
using UnityEngine;
using System;

public class StarterPackManager
{
	static StarterPackManager m_instance;
	StarterPack m_starterPack;
	DateTime m_starterPackOfferTiming;
	string Key_startStarterPackOfferTiming = "starter_pack_offer_time";
	/// <summary>
	/// Replaced in the constructor by the pack's own offer length.
	/// </summary>
	TimeSpan m_maxOfferTime =  new TimeSpan (3,0,0,0);

	private StarterPackManager ()
	{
		ReadDataFile ();

		// Needs ReadDataFile to have found at least one data row.
		m_maxOfferTime = TimeSpan.FromSeconds (m_starterPack.OfferTime);

		string strStarterPackOfferTiming = CustomPlayerPref.GetString (Key_startStarterPackOfferTiming, string.Empty);

		if (!string.IsNullOrEmpty (strStarterPackOfferTiming)) 
		{
			DateTime.TryParse (strStarterPackOfferTiming, out m_starterPackOfferTiming);

			UpdateOfferTime ();
		}
		else 
		{
			if (UserData.Instance.SelectedRobot != null) 
			{
				StartOfferTiming ();
			}
			else 
			{
				// The offer shows as running, but no start time is saved yet; the next
				// StartOfferTiming call saves one.
				IsOfferGoingOn = true;
			}
		}
	}

	public static StarterPackManager Instance
	{
		get 
		{
			if (m_instance == null) 
			{
				m_instance = new StarterPackManager ();
			}

			return m_instance;
		}
	}

	public bool IsOfferGoingOn 
	{ get; set; }

	public StarterPack STARTERPACK
	{
		get { return m_starterPack; }
	}

	public DateTime StarterPackOfferTiming
	{
		get { return m_starterPackOfferTiming; }
	}

	public TimeSpan MaxOfferTime
	{
		get { return m_maxOfferTime; }
	}

	public bool IsStarterPackBought
	{
		get 
		{
			if (UserData.Instance.OwnedRobots.Contains (m_starterPack.RobotName)) 
			{
				return true;
			}

			return false;
		}
	}

	public TimeSpan UpdateOfferTime ()
	{
		TimeSpan timeDiff = new TimeSpan();

		// Time elapsed since the saved start. With a 3-day offer started 1 day ago, the method
		// returns 2 days and keeps the offer on; after 3 days the result is negative and the offer
		// is off.
		timeDiff = DateTime.Now - m_starterPackOfferTiming;

		if (timeDiff >= m_maxOfferTime) 
		{
			IsOfferGoingOn = false;
		} 
		else 
		{
			IsOfferGoingOn = true;
		}

		return m_maxOfferTime - timeDiff;
	}

	public void StartOfferTiming ()
	{
		IsOfferGoingOn = true;
		m_starterPackOfferTiming = DateTime.Now;
		// Saved as text so the constructor can parse it back on the next launch.
		CustomPlayerPref.SetString (Key_startStarterPackOfferTiming, m_starterPackOfferTiming.ToString ());
	}

	void ReadDataFile ()
	{
		TextAsset starterpackDataText = Resources.Load ("data/starterpack") as TextAsset;
		string[] allAttributeData = starterpackDataText.text.Split ('\n');

		foreach (string attributeData in allAttributeData) 
		{
			if (attributeData.Contains ("#") || string.IsNullOrEmpty(attributeData)) 
			{
				continue;
			}

			string[] parameterList = attributeData.Split (',');

			string strProductID = parameterList [0].ToString ().Trim ();
			string strOfferProductID = parameterList [1].ToString ().Trim ();
			// Offer length is read as whole seconds.
			int iOfferTimeInSec = int.Parse (parameterList [2].Trim ());
			int iOfferPercentage = int.Parse (parameterList [3].Trim ());
			string strRobotName = parameterList [4].ToString ().Trim ();
			int gold = int.Parse (parameterList [5].Trim ());
			int gems = int.Parse (parameterList [6].Trim ());

			// Each row replaces the previous pack, so the last data row is the one used.
			m_starterPack = new StarterPack (strProductID, strOfferProductID, iOfferTimeInSec, iOfferPercentage, strRobotName, gold, gems);
		}
	}
}
