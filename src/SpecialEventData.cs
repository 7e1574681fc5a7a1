/*
 * An immutable record of one special event as read from the event list. It holds the name, the
 * start and end dates kept as raw text, a reward string, and an alternate reward type with its
 * amount. The constructor sets every value once, and read-only properties expose them.
 */
using UnityEngine;

public class SpecialEventData  
{
	string m_strEventName;
	string m_strEventStartDate;
	string m_strEventEndDate;
	string m_strReward;
	eRewardType m_eAlternateRewardType;
	int m_iAlternateRewardAmount;

	public SpecialEventData (string eventName, string startDate, string endDate, string reward, eRewardType alternateRewardType, int alternateRewardAmount)
	{
		m_strEventName = eventName;
		m_strEventStartDate = startDate;
		m_strEventEndDate = endDate;
		m_strReward = reward;
		m_eAlternateRewardType = alternateRewardType;
		m_iAlternateRewardAmount = alternateRewardAmount;
	}

	public string EventName 
	{
		get { return m_strEventName; }
	}

	public string EventStartDate 
	{
		get { return m_strEventStartDate; }
	}

	public string EventEndDate 
	{
		get { return m_strEventEndDate; }
	}

	public string Reward 
	{
		get { return m_strReward; }
	}

	public eRewardType AlternateRewardType 
	{
		get { return m_eAlternateRewardType; }
	}

	public int AlternateRewardAmount
	{
		get { return m_iAlternateRewardAmount; }
	}
}
