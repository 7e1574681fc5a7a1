/*
 * Converts GameSparks leaderboard results into a list of PvPLeaderboardItem in source order. One
 * constructor pair takes typed LeaderboardDataResponse entries; the other takes raw GSData with
 * keys "userId", "userName", "playerLevel", "trophies" and "rank". Only the typed path reads
 * "weeklyLeaderboardBadge". For GSData rows the badge stays 0 unless it is later assigned through
 * its setter.
 */
using UnityEngine;
using System.Collections.Generic;

using GameSparks.Api.Responses;
using GameSparks.Core;

public class PvPLeaderboardItem
{
	private string 	m_playerId;
	private int 	m_playerLevel;
	private string 	m_displayName;
	private long 	m_trophies;
	private long	m_rank;
    private int m_weeklyLeaderboardBadge;

	public PvPLeaderboardItem(LeaderboardDataResponse._LeaderboardData data)
	{
		m_playerId		= data.UserId;
		m_playerLevel	= System.Convert.ToInt32(data.GetNumberValue("playerLevel"));
		m_displayName	= data.UserName;
		// Replaces a null user name with "" so DisplayName is never null on either path.
		if (string.IsNullOrEmpty(m_displayName))
		{
			m_displayName = string.Empty;
		}
		m_trophies		= System.Convert.ToInt64(data.GetNumberValue("trophies"));
		// The typed path takes rank from the entry's Rank property, while the GSData path reads a
		// "rank" key.
		m_rank			= System.Convert.ToInt64(data.Rank);
        m_weeklyLeaderboardBadge = System.Convert.ToInt32(data.GetNumberValue("weeklyLeaderboardBadge"));
	}
	
	public PvPLeaderboardItem(GSData data)
	{
		m_playerId		= data.GetString("userId");
		m_playerLevel	= System.Convert.ToInt32(data.GetInt("playerLevel"));
		m_displayName	= data.GetString("userName");
		if (string.IsNullOrEmpty(m_displayName))
		{
			m_displayName = string.Empty;
		}
		// Trophies and rank are kept as long. PlayerLevel is converted to int.
		m_trophies		= System.Convert.ToInt64(data.GetLong("trophies"));
		m_rank			= System.Convert.ToInt64(data.GetLong("rank"));
	}
	
	public override string ToString ()
	{
		return string.Format ("[PvPLeaderboardItem: PlayerId={0}, PlayerLevel={1}, DisplayName={2}, Trophies={3}, Rank={4}]", PlayerId, PlayerLevel, DisplayName, Trophies, Rank);
	}
	
	public string PlayerId
	{
		get
		{
			return m_playerId;
		}
	}

	public int PlayerLevel
	{
		get
		{
			return m_playerLevel;
		}
	}
	
	public string DisplayName
	{
		get
		{
			return m_displayName;
		}
	}

	public long Trophies
	{
		get
		{
			return m_trophies;
		}
	}
	
	public long Rank
	{
		get
		{
			return m_rank;
		}
	}


    public int WeeklyLeaderboardBadge
    {
        get 
        {
            return m_weeklyLeaderboardBadge;
        }
        // The only writable member, so a badge can be attached to rows built from GSData.
        set
        {
            m_weeklyLeaderboardBadge = value;
        }
    }
}

public class PvPLeaderboard
{
	private List<PvPLeaderboardItem> m_itemList = new List<PvPLeaderboardItem>();
	
	public PvPLeaderboard(GSEnumerable<LeaderboardDataResponse._LeaderboardData> data)
	{
		foreach (var item in data)
		{
			PvPLeaderboardItem	leaderboardItem = new PvPLeaderboardItem(item);
			m_itemList.Add(leaderboardItem);
		}
	}

	public PvPLeaderboard(List<GSData> data)
	{
		foreach (var item in data)
		{
			PvPLeaderboardItem	leaderboardItem = new PvPLeaderboardItem(item);
			m_itemList.Add(leaderboardItem);
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("Item Count : {0}", m_itemList.Count);
	}
	
	public List<PvPLeaderboardItem> ItemList
	{
		get
		{
			return m_itemList;
		}
	}	
}
