/*
 * Picks a daily event fight from event types 1 to 3, avoiding types already played in the current
 * cycle, and loads that event's stage list from a CSV resource. ReadWeekDaysEvents is the entry
 * point. It restores the assigned flag and time, expires the event at midnight after it was
 * assigned, then either restores the saved event or assigns a new one. The played history is
 * stored in prefs as a count plus 1-based keys. It is cleared once all three types have been
 * played, keeping only the current one. The current fight level and event type are persisted
 * through their property setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventManager {

	#region Constants
	
	private const string Key_PlayedEventsCount = "PlayedEventCount";
	/// <summary>
	/// Prefix for the played-history keys, with a 1-based index appended: PlayedEvents_1,
	/// PlayedEvents_2 and so on.
	/// </summary>
	private const string Key_PlayedEvents = "PlayedEvents_";
	private const string Key_CurrentEvent = "CurrentEvent";
	private const string Key_EventAssigned = "EventAssigned";
	private const string Key_EventAssignedTime = "EventAssignedTime";
	private const string Key_CurrentEventFightLevel = "CurrentEventFightLevel";

	/// <summary>
	/// Event types run from 1 to m_iMaxEvents − 1, so there are three types that can be chosen.
	/// </summary>
	private const int m_iMaxEvents = 4;
	
	#endregion

	#region Variables	

	private static EventManager m_instance;
	private List<eEventType> m_totalEventsList;
	private List<eEventType> m_playedEventsList;
	private eEventType m_iCurrentEventFight;
	private List<MapData> m_currentEventData = new List<MapData>();
	/// <summary>
	/// The fight level is 1-based. A value above the stage count means the event is finished.
	/// </summary>
	private int m_iCurrentEventFightLevel = 1;
	/// <summary>
	/// Midnight after the assignment time; the event expires when the clock passes it.
	/// </summary>
	private DateTime m_endDayTime;

	private bool m_bIsEventAssigned;
	/// <summary>
	/// Kept only in memory, so the event dialogue can show again after a restart.
	/// </summary>
	private bool m_isEventDialogueShown;
	private DateTime m_eventAssignedTime;

	#endregion

	#region Getters&Setters
	
	public static EventManager Instance
	{
		get 
		{
			if (m_instance == null)
			{
				m_instance = new EventManager();
			}
			return m_instance;
		}
	}
	
	public eEventType CurrentEventFight
	{
		get
		{
			return m_iCurrentEventFight;
		}
		set
		{
			m_iCurrentEventFight = value;
			CustomPlayerPref.SetString(Key_CurrentEvent, m_iCurrentEventFight.ToString());
		}
	}

	public bool IsAllFightCompletes
	{
		get
		{
			// For example, with 5 stages loaded, level 6 returns true.
			if(CurrentEventFightLevel > CurrentEventDataList.Count)
			{
				return true;				
			}
			return false;
		}
	}

	public int CurrentEventFightLevel
	{
		get
		{
			return m_iCurrentEventFightLevel;
		}
		set
		{
			m_iCurrentEventFightLevel = value;
			CustomPlayerPref.SetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
		}
	}

	public bool IsEventAssigned
	{
		get
		{
			return m_bIsEventAssigned;
		}
	}

	public List<MapData> CurrentEventDataList
	{
		get
		{
			return m_currentEventData;
		}
	}

	public string CurrentEventFileName {
		get;
		set;
	}

	public float EventPositionY {
		get;
		set;
	}

	#endregion

	private EventManager()
	{

	}

	public void ReadWeekDaysEvents()
	{
		// The flag is stored as 0 or 1. The current field value is the default when the key is
		// missing.
		m_bIsEventAssigned = Convert.ToBoolean( CustomPlayerPref.GetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned)));
		// The end time must be loaded before UpdateAssignedEventStatus compares it against now.
		// That call may clear the flag and reset the level to 1.
		GetEventAssignedTime();
		UpdateAssignedEventStatus();
		if(m_bIsEventAssigned)
		{
			string curEvent = CustomPlayerPref.GetString(Key_CurrentEvent, string.Empty);

			if(!string.IsNullOrEmpty(curEvent))
			{
				CurrentEventFight = (eEventType)Enum.Parse(typeof(eEventType), curEvent);
			}				
			// Set through the field, not the property, so the loaded value isn't written back.
			m_iCurrentEventFightLevel = CustomPlayerPref.GetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);

			ReadEventFile();
		}
		else
		{
			//if event not assigned, assign the new event.
			if( !m_bIsEventAssigned)
			{
				//Assign Event from first day of Event
				AssignAnEvent(1);
				// The flag is saved only after AssignAnEvent has chosen and persisted the event
				// and its time.
				m_bIsEventAssigned = true;
				CustomPlayerPref.SetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned));
			}
		}										
	}

	private void AssignAnEvent(int day)
	{
		{

			//Initialize event List
			m_totalEventsList = new List<eEventType>();
			// Fills the candidates with types 1, 2 and 3.
			for(int iEventType = 1; iEventType< m_iMaxEvents;iEventType++)
			{
				m_totalEventsList.Add((eEventType)(iEventType));
				
			}
			//Get Event for the next day
			m_playedEventsList = new List<eEventType>();
			// A count of zero means there is no history, so any type can be picked directly.
			// Otherwise the history is rebuilt from the 1-based keys, skipping duplicates.
			int eventsPlayedCount = CustomPlayerPref.GetInt(Key_PlayedEventsCount, 0);
			if(eventsPlayedCount ==0)
			{
				// The integer Random.Range excludes 4, so the result is 1 to 3.
				CurrentEventFight = (eEventType)UnityEngine.Random.Range(1,m_iMaxEvents);
				m_playedEventsList.Add(CurrentEventFight);
				CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
				CustomPlayerPref.SetString(Key_PlayedEvents+m_playedEventsList.Count, CurrentEventFight.ToString());
				CustomPlayerPref.SetString(Key_EventAssignedTime , DateTime.Now.ToString());
				m_eventAssignedTime = DateTime.Now;
				// With day = 1, an assignment at 15:00 ends at 00:00 the next day.
				m_endDayTime = m_eventAssignedTime.AddDays(day).Date;
				ReadEventFile();
			}
			else
			{
				for(int iPlayedEvents =0;iPlayedEvents < eventsPlayedCount;iPlayedEvents++)
				{					
					string eventPlayed = CustomPlayerPref.GetString(Key_PlayedEvents+(iPlayedEvents+1), string.Empty);					
					if(!string.IsNullOrEmpty( eventPlayed))
					{
						eEventType eventTypePlayed = (eEventType)Enum.Parse(typeof(eEventType), eventPlayed);
						if(!m_playedEventsList.Contains(eventTypePlayed))
						{
							m_playedEventsList.Add((eEventType)Enum.Parse(typeof(eEventType), eventPlayed));
						}			
					}
				}
				ReturnRandomEventFight();
			}			
		}
	}

	private void ReturnRandomEventFight()
	{
		// Picks a random candidate. Played types are removed from the list and the pick is
		// retried, so each retry draws from fewer candidates.
		int randomEventIndex = UnityEngine.Random.Range(0,m_totalEventsList.Count);
		if(m_playedEventsList.Contains(m_totalEventsList[randomEventIndex]))
		{
			m_totalEventsList.Remove(m_totalEventsList[randomEventIndex]);
			ReturnRandomEventFight();
		}
		else
		{
			CurrentEventFight = m_totalEventsList[randomEventIndex];
			m_playedEventsList.Add(CurrentEventFight);
			CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
			CustomPlayerPref.SetString(Key_PlayedEvents+m_playedEventsList.Count, CurrentEventFight.ToString());
			CustomPlayerPref.SetString(Key_EventAssignedTime , DateTime.Now.ToString());
			m_eventAssignedTime = DateTime.Now;
			// This path always ends the event at midnight after now, whatever day value
			// AssignAnEvent received.
			m_endDayTime = m_eventAssignedTime.AddDays(1).Date;
			ReadEventFile();
			// For example, with history {2, 3}, picking 1 makes the count 3, so the history is
			// reset to {1} and the next day picks from 2 and 3.
			if(m_playedEventsList.Count >= m_iMaxEvents-1)
			{
				ResetKeys();
			}
		}
	}

	private void ResetKeys()
	{
		m_playedEventsList = new List<eEventType>();
		CustomPlayerPref.SetInt(Key_PlayedEventsCount, 0);
		// Deletes PlayedEvents_1 to PlayedEvents_3, then saves the current event again as entry 1
		// with a count of 1.
		for(int iEventType =1; iEventType< m_iMaxEvents;iEventType++)
		{
			CustomPlayerPref.DeleteKey(Key_PlayedEvents+iEventType);			
		}
		m_playedEventsList.Add(CurrentEventFight);
		CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
		CustomPlayerPref.SetString(Key_PlayedEvents+m_playedEventsList.Count, CurrentEventFight.ToString());
	}

	private void GetEventAssignedTime()
	{
		if(m_bIsEventAssigned)
		{
			string readTime = CustomPlayerPref.GetString(Key_EventAssignedTime, string.Empty);
			if(!string.IsNullOrEmpty(readTime))
			{
				// On a parse failure the time stays DateTime.MinValue, so the end day is already
				// past and the event expires at once.
				DateTime.TryParse(readTime, out m_eventAssignedTime);
				m_endDayTime = m_eventAssignedTime.AddDays(1).Date;
			}
		}
	}

	public TimeSpan UpdateAssignedEventStatus()
	{
		// When no event is assigned, this returns a zero TimeSpan.
		TimeSpan elaseTime = new TimeSpan();
		if(m_bIsEventAssigned)
		{
			elaseTime = m_endDayTime -DateTime.Now;			
			if(elaseTime.TotalSeconds <=0  )
			{
				m_bIsEventAssigned = false;
				CustomPlayerPref.SetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned));
				// The property setter saves level 1, so the next event starts from its first
				// stage.
				CurrentEventFightLevel = 1;				                
			}
		}
		return elaseTime;
	}

	private bool IsRobotOwned(eGenerationType genType)
	{
		bool isOwned = false;
		List<string> RobotList = new List<string>();
		// Each generation uses the robot list of the matching tier. Any other generation leaves
		// the list empty, which returns false.
		switch(genType)
		{
		case eGenerationType.G_I:
			RobotList = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_I];
			break;
		case eGenerationType.G_II:
			RobotList = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II];
			break;
		case eGenerationType.G_III:
			RobotList = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III];
			break;
		case eGenerationType.G_IV:
			RobotList = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV];
			break;
		}

		foreach(string robotname in RobotList)
		{
			if(UserData.Instance.OwnedRobots.Contains(robotname))
			{
				isOwned = true;
				break;
			}
		}
		return isOwned;
	}

	private void ReadEventFile()
	{
		//Get Latest Gen
		string fileName;

		eGenerationType currGentype = PlayerGeneration.Instance.PlayerCurrentGen;

		if(IsRobotOwned(currGentype))
		{
			// The file name joins the enum names, for example "G_III_" followed by the event type
			// name. If the player owns no robot of the current generation, the previous
			// generation's file is used; G_I has no previous generation.
			fileName = currGentype + "_" + CurrentEventFight;
		}
		else
		{
			if(currGentype != eGenerationType.G_I)
			{
				currGentype = (eGenerationType)(currGentype - 1);
			}
			fileName = currGentype+"_"+CurrentEventFight;
		}
		
		CurrentEventFileName = fileName;
			
		m_currentEventData = new List<MapData>();
		//Read The Event File
		TextAsset levelData = (TextAsset)Resources.Load("data/map/"+fileName);
		
		// Records are split on newlines. Each one must have 18 comma-separated fields, in the
		// order parsed below.
		string[] records = levelData.text.Split(new char[]{'\n'});		
		
		foreach(string currRecord in records)
		{
			// Any line containing '#' anywhere is skipped, as is any blank line.
			if(currRecord.Contains("#") || string.IsNullOrEmpty(currRecord.Trim()))
			{
				continue;
			}
			
			string[] tokens = currRecord.Split(new char[]{','});

			int stageId = int.Parse(tokens[0].Trim());
			// The fight type is upper-cased before the enum parse, so the file may use any case.
			eFightType eFightType = (eFightType)Enum.Parse(typeof(eFightType), tokens[1].ToUpper().Trim());
			string mapName = tokens[2].Trim(); 
			string mapImage =  tokens[3].Trim(); 
			// Decimal fields are parsed with the invariant culture, so '.' is the separator
			// whatever the device locale.
			float gold = float.Parse(tokens[4].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			string totalExp = tokens[5].Trim();
			//experience
			float experiencePoint = float.Parse(tokens[6].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			
			float health = float.Parse(tokens[7].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			
			float light = float.Parse(tokens[8].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			
			//heavy
			float heavy = float.Parse(tokens[9].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			
			float revengeDamage = float.Parse(tokens[10].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
			float critHit = float.Parse(tokens[11].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			
			int robotCount = int.Parse(tokens[12].Trim()); 
			
			int revengeRobotCount = int.Parse(tokens[13].Trim()); 
			
			string revenegeRobotList = tokens[14].Trim(); 
			
			string robots = tokens[15].Trim();

			int promotionLevel = int.Parse( tokens[16].Trim());
			
			int winLoseOption = int.Parse(tokens[17].Trim());
			
			// Two constructor arguments, between robotCount and revengeRobotCount, are always 0
			// for event stages, and the last argument is an empty string.
			MapData md = new MapData(stageId,eFightType,mapName,mapImage,gold,totalExp,experiencePoint,health,light,heavy,revengeDamage,critHit,robotCount,0,0,revengeRobotCount,revenegeRobotList,robots, promotionLevel,winLoseOption,string.Empty);
			
			m_currentEventData.Add(md);
		}
	}
	public bool CanShowEventDialoge()
	{
		// Returns true once per session, when an event is assigned and the player is still on its
		// first stage.
		if(IsEventAssigned && CurrentEventFightLevel ==1 &&  !m_isEventDialogueShown)
		{
			m_isEventDialogueShown = true;
			return true;
		}
		return false;
	}
}
