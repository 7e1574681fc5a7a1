/*
 * A lazily created singleton that finds the special event running today and loads its levels. The
 * constructor first resets saved progress if the previous event's stored end time has passed. It
 * then scans the event list for the first row whose dates include today, and only when one matches
 * does it load that event's map file into a list of MapData. Progress is kept in CustomPlayerPref
 * (fight level, stored end time and finished flag), so changes made through the setters survive
 * restarts. Callers poll UpdateSpecialEvnetStatus for the countdown and read IsEventFinish to
 * learn whether every level is done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialEventManager 
{
	/// <summary>
	/// Preference keys for the saved fight level, the stored end-time text and the finished flag.
	/// </summary>
	const string Key_CurrentEventFightLevel = "CurrentSpecialEventFightLevel";
	const string Key_PreviousEventLastDayTime = "PreviousEventLastDayTime";
	const string Key_IsChristmasEventFinished = "ChristmasEventFinished";

	static SpecialEventManager m_instance;

	/// <summary>
	/// Null when no listed event covers today; IsSpecialEventGoingOn and the ReadMapData call in
	/// the constructor both depend on that.
	/// </summary>
	SpecialEventData m_specialEvent;
	/// <summary>
	/// Midnight after the event's last day; stays at DateTime's default when no event matched.
	/// </summary>
	DateTime m_endDayTime;
	string m_previousEventLastDayTime;
	List<MapData> m_currentEventData = new List<MapData>();
	/// <summary>
	/// Starts at 1 and is replaced by the saved level only when a matching event is found.
	/// </summary>
	int m_iCurrentEventFightLevel = 1;
	bool m_bIsTimeOver;


	private SpecialEventManager()
	{
		// Order matters: the old event's progress must be reset before ReadCurrentEvent reads the
		// saved fight level and overwrites the stored end time with the new event's.
		CheckForPreviousEvent();
		ReadCurrentEvent();

		if (m_specialEvent != null) 
		{
			ReadMapData();
		}
	}

	void CheckForPreviousEvent ()
	{
		// Empty means nothing has been stored since the last reset, so there is nothing to clear.
		string strPreviousEventLastTime = CustomPlayerPref.GetString (Key_PreviousEventLastDayTime, string.Empty);
		if (string.IsNullOrEmpty (strPreviousEventLastTime)) 
		{
			return;
		}

		DateTime previousEventLastDayTime;

		// The parse result is not checked; text that fails to parse leaves DateTime.MinValue,
		// which lies in the past and so leads to the reset branch.
		DateTime.TryParse (strPreviousEventLastTime, out previousEventLastDayTime);

		TimeSpan prevEventTimeSpan = new TimeSpan ();
		prevEventTimeSpan = previousEventLastDayTime - DateTime.Now;

		// Once the stored end of the last day has passed, the finished flag is cleared for the next
		// event, the fight level goes back to 1 and the stored date is cleared so this runs only once.
		if (prevEventTimeSpan.TotalSeconds <= 0) 
		{
			IsChristmasEventFinished = false;
			CurrentEventFightLevel = 1;
			CustomPlayerPref.SetString (Key_PreviousEventLastDayTime, string.Empty);
		}
	}

	void ReadCurrentEvent ()
	{
		// Cleared on every read; UpdateSpecialEvnetStatus sets it once the countdown reaches zero.
		m_bIsTimeOver = false;

		// Each row is comma separated: name, start date, end date, reward, alternate reward type
		// (upper-cased to match eRewardType) and amount.
		TextAsset EventData = (TextAsset)Resources.Load ("data/special_event_list");

		string[] allAttributeData = EventData.text.Split ('\n');

		foreach (string attributeData in allAttributeData) 
		{
			// Any line containing '#' is skipped whole, as are blank lines, so '#' works as a
			// comment marker.
			if (attributeData.Contains ("#") || string.IsNullOrEmpty (attributeData.Trim ())) 
			{
				continue;
			}

			string[] parameterList = attributeData.Split (',');

			string eventName = parameterList [0].Trim ();
			string startDate = parameterList [1].Trim ();
			string endDate = parameterList [2].Trim ();
			string reward = parameterList [3].Trim ();
			eRewardType alternateRewardType = (eRewardType)Enum.Parse (typeof(eRewardType), parameterList [4].ToUpper().Trim ());
			int alternateRewardAmount = Convert.ToInt32 (parameterList [5].Trim ());

			DateTime starttimeOfEvent;
			DateTime endTimeOfEvent;

			// A date that fails to parse becomes DateTime.MinValue, so a row with a bad end date
			// never matches today.
			DateTime.TryParse (startDate, out starttimeOfEvent);
			DateTime.TryParse (endDate, out endTimeOfEvent);

			// Today's date at midnight is compared, so both ends are inclusive: a row from the
			// 20th to the 24th matches on each of those days, as long as the stored dates carry no
			// time of day.
			if (DateTime.Now.Date >= starttimeOfEvent) 
			{
				if (DateTime.Now.Date <= endTimeOfEvent) 
				{
					m_specialEvent = new SpecialEventData (eventName, startDate, endDate, reward, alternateRewardType, alternateRewardAmount);
					// The saved level is read only here, so progress from earlier sessions of the
					// same event carries over.
					m_iCurrentEventFightLevel = CustomPlayerPref.GetInt (Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
					// The countdown ends at midnight after the last event day, e.g. an end date of
					// the 24th gives 00:00 on the 25th; the event is over for a restart from then on.
					m_endDayTime = endTimeOfEvent.AddDays(1).Date;
					// Stored so that a later start can tell this event has ended and reset
					// progress.
					CustomPlayerPref.SetString (Key_PreviousEventLastDayTime, m_endDayTime.ToString());
					// The first matching row wins; later rows that overlap it are never read.
					return;
				}
			}
		}

		// Reached only when no row matched; the setter also saves level 1.
		CurrentEventFightLevel = 1;
	}

	void ReadMapData ()
	{
		// The map file is looked up by the event's name under data/map/.
		TextAsset mapDataText = (TextAsset)Resources.Load ("data/map/" + m_specialEvent.EventName);

		string[] allAttributeData = mapDataText.text.Split ('\n');

		foreach (string attributeData in allAttributeData) 
		{
			if (attributeData.Contains ("#") || string.IsNullOrEmpty (attributeData.Trim ())) 
			{
				continue;
			}

			// Each row needs eighteen comma-separated fields; floats use the invariant culture, so
			// '0.5' reads the same under any device locale.
			string[] parameterList = attributeData.Split (',');

			int level = int.Parse (parameterList [0].Trim ());
			eFightType fightType = (eFightType)Enum.Parse (typeof(eFightType), parameterList [1].ToUpper ().Trim ());
			string powers = parameterList [2].Trim ();
			string attribute = parameterList [3].Trim ();
			float attributeEffectsPercentage = float.Parse (parameterList [4].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			string reward = parameterList [5].Trim ();
			float timeLimitInSeconds = float.Parse (parameterList [6].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			float extraTime = float.Parse (parameterList [7].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			float intervalTime = float.Parse (parameterList [8].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			float maxDamage = float.Parse (parameterList [9].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			float speedupAwardTime = float.Parse (parameterList [10].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			float bossDropChance = float.Parse (parameterList [11].Trim (), System.Globalization.CultureInfo.InvariantCulture);
			int maxParts = int.Parse (parameterList [12].Trim ());
			int enemyMechaDropPartPower = int.Parse (parameterList [13].Trim ());
			string bossRobot = parameterList [14].Trim ();
			string enemyRobot = parameterList [15].Trim ();
			int enemyQuantity = int.Parse (parameterList [16].Trim ());
			int highDamageThrashold = int.Parse (parameterList [17].Trim ());

			// The two zeros and the empty final string are the same for every event level.
			MapData mData = new MapData (level, fightType, powers, attribute, attributeEffectsPercentage, reward, timeLimitInSeconds, extraTime, intervalTime, maxDamage, speedupAwardTime, bossDropChance, maxParts, 0,0,enemyMechaDropPartPower, bossRobot, enemyRobot, enemyQuantity, highDamageThrashold, string.Empty);

			// Rows are kept in file order; the list's count is what IsEventFinish compares the
			// fight level against.
			m_currentEventData.Add (mData);
		}
	}

	/// <summary>
	/// Returns the time left until m_endDayTime: at 22:00 on the last day, with the end at 00:00
	/// the next day, it returns 2 hours. Zero or less sets IsTimeOver, which this method never
	/// clears.
	/// </summary>
	public TimeSpan UpdateSpecialEvnetStatus ()
	{
		TimeSpan timeSpan = new TimeSpan ();

		timeSpan = m_endDayTime - DateTime.Now;

		if (timeSpan.TotalSeconds <= 0) 
		{
			m_bIsTimeOver = true;
		}

		return timeSpan;
	}



	/// <summary>
	/// Created on first access, which runs every file read and preference check above.
	/// </summary>
	public static SpecialEventManager Instance
	{
		get {
			if (m_instance == null) 
			{
				m_instance = new SpecialEventManager ();
			}

			return m_instance;
		}
	}

	public SpecialEventData SpecialEvent
	{
		get { return m_specialEvent; }
	}

	public bool IsSpecialEventGoingOn
	{
		get
		{
			if (m_specialEvent != null) 
			{
				return true;
			}
			return false;
		}
	}

	public List<MapData> CurrentEventDataList
	{
		get { return m_currentEventData; }
	}

	/// <summary>
	/// The setter saves at once, so level changes survive a restart.
	/// </summary>
	public int CurrentEventFightLevel
	{
		get { return m_iCurrentEventFightLevel; }
		set 
		{
			m_iCurrentEventFightLevel = value;
			CustomPlayerPref.SetInt (Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
		}
	}

	/// <summary>
	/// The setter changes memory only; nothing is saved.
	/// </summary>
	public bool IsTimeOver
	{
		get { return m_bIsTimeOver; }
		set { m_bIsTimeOver = value; }
	}

	/// <summary>
	/// Finished when every level in the map data has been passed, e.g. level 11 with 10 entries, or
	/// when the saved flag is set; the getter also saves the flag for a running event.
	/// </summary>
	public bool IsEventFinish
	{
		get 
		{
			if (CurrentEventFightLevel > CurrentEventDataList.Count || IsChristmasEventFinished)
			{
				// With no event running the list is empty; the flag is kept for a running event only.
				if (m_specialEvent != null)
				{
					IsChristmasEventFinished = true;
				}
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Stored in preferences as 0 for false and 1 for true, and read fresh on every get.
	/// </summary>
	public bool IsChristmasEventFinished
	{
		get 
		{
			int value = CustomPlayerPref.GetInt (Key_IsChristmasEventFinished, Convert.ToInt32 (false));
			bool result = Convert.ToBoolean(value);
			return result;
		}
		set 
		{
			CustomPlayerPref.SetInt (Key_IsChristmasEventFinished, Convert.ToInt32 (value));
		}
	}
}
