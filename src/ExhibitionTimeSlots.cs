using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that maps the current hour to the next four-hour exhibition boundary.
/// </summary>
public class ExhibitionTimeSlots 
{
	private enum eTimeSlots
	{
		Slot_1					= 1,
		Slot_2					= 2,
		Slot_3					= 3,
		Slot_4					= 4,
		Slot_5					= 5,
		Slot_6					= 6
	}

	private static ExhibitionTimeSlots									m_instance;

	private ExhibitionTimeSlots.eTimeSlots								m_nextTimeSlot;
	private Dictionary<ExhibitionTimeSlots.eTimeSlots, int>				m_dict_FourHourTimeSlots	= new Dictionary<eTimeSlots, int>();

	private ExhibitionTimeSlots()
	{
		_CreateTimeSlots();
	}

	private void _CreateTimeSlots()
	{
		m_dict_FourHourTimeSlots.Clear();

		// Each slot stores the hour at which it ends. Slot_6 (20:00 to 23:59) ends at midnight, so
		// it is stored as 0 and is pushed to the next day by the callers.
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_1, 4);
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_2, 8);
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_3, 12);
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_4, 16);
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_5, 20);
		m_dict_FourHourTimeSlots.Add(ExhibitionTimeSlots.eTimeSlots.Slot_6, 0);
	}

	private ExhibitionTimeSlots.eTimeSlots _GetNextTimeSlot(DateTime time)
	{
		int iHour			= time.Hour;

		// Any hour from 0 to 23 matches one branch, so the final return is reached only if Hour
		// falls outside that range.
		if(iHour >= 0 && iHour < 4)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_1;
		}
		else if(iHour >= 4 && iHour < 8)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_2;
		}
		else if(iHour >= 8 && iHour < 12)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_3;
		}
		else if(iHour >= 12 && iHour < 16)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_4;
		}
		else if(iHour >= 16 && iHour < 20)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_5;
		}
		else if(iHour >= 20)
		{
			return ExhibitionTimeSlots.eTimeSlots.Slot_6;
		}
		
		return ExhibitionTimeSlots.eTimeSlots.Slot_6;
	}

	private int _GetHourValueForScheduleTimeForTimeSlot(ExhibitionTimeSlots.eTimeSlots slot)
	{
		if(m_dict_FourHourTimeSlots.ContainsKey(slot))
		{
			return m_dict_FourHourTimeSlots[slot];
		}

		// An unknown slot falls back to hour 0, which the callers then treat as the next midnight.
		return 0;
	}

	public static ExhibitionTimeSlots Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance				= new ExhibitionTimeSlots();
			}
			
			return m_instance;
		}
	}

	/// <summary>
	/// this Returns the Exhibition time next exhibition round is due.
	/// </summary>
	/// <returns>The next exhibition fight time.</returns>
	public DateTime GetNextExhibitionFightTime(DateTime currentTime)
	{
		ExhibitionTimeSlots.eTimeSlots nextSlot		= _GetNextTimeSlot(currentTime);

		int iHour									= _GetHourValueForScheduleTimeForTimeSlot(nextSlot);

		// The slot day is taken from DateTime.Now, not from currentTime. The result is only
		// correct when currentTime falls on today's local date.
		DateTime dateOfNewSlot						= DateTime.Now.Date.Add(new TimeSpan(iHour, 0, 0));

		// if currentTime is greater than whats in the dateOfNewSlot then set the hour to be the next day
		if(dateOfNewSlot <= currentTime)
		{
			dateOfNewSlot						= dateOfNewSlot.AddDays(1.0f);
		}

		return dateOfNewSlot;
	}
	
	/// <summary>
	/// This returns the seconds left until the next Exhibition bot fight from the current time.
	/// </summary>
	/// <returns>The seconds remaining for next exhibition fight.</returns>
	/// <param name="currentTime">Current time.</param>
	public int GetSecondsRemainingForNextExhibitionFight(DateTime currentTime)
	{
		ExhibitionTimeSlots.eTimeSlots nextSlot		= _GetNextTimeSlot(currentTime);
		
		int iHour									= _GetHourValueForScheduleTimeForTimeSlot(nextSlot);
		
		DateTime dateOfNewSlot						= DateTime.Now.Date.Add(new TimeSpan(iHour, 0, 0));

		// if currentTime is greater than whats in the dateOfNewSlot then set the hour to be the next day
		if(dateOfNewSlot <= currentTime)
		{
			dateOfNewSlot							= dateOfNewSlot.AddDays(1.0f);
		}
		
		TimeSpan ts									= dateOfNewSlot.Subtract(currentTime); 
		
		double totalSeconds							= ts.TotalSeconds;
		
		// The cast truncates the fraction. For example, 1 hour 59 minutes 59.7 seconds left yields
		// 7199.
		return (int)totalSeconds;
	}
}
