/*
 * Lazily creates one object that loads five social-action flags from CustomPlayerPref and a reward
 * table from the text resource data/freeGems. Each flag setter updates the field and writes it
 * back at once as 0 or 1. GetRewardAmount looks up the table by reward type.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeGemsManager {
	private const string Key_fbLogin			= "FacebookLogin";
	private const string Key_twitterLogin		= "TwitterLogin";
	private const string Key_rateUs				= "RateUs";
	private const string Key_fbLike				= "Facebook_Like";
	private const string Key_twitterFollow		= "TwitterFollow";

	private static FreeGemsManager				m_instance;
	
	private bool 								m_bPlayerLoginOnFacebook;
	private bool 								m_bPlayerLoginOnTwitter;
	private bool 								m_bPlayerRateUsTheGame;
	private bool								m_bPlayerLikeOnFacebook;
	private bool								m_bPlayerFollowOnTwitter;
	
	private List<ShareData>						m_gemsCountList				= new List<ShareData>();

	private FreeGemsManager()
	{
		GetDetails();
		ReadGemsData();

	}

	private void GetDetails()
	{
		// Each fallback is the field's default of false, so a missing key reads as false. Any
		// stored nonzero value reads as true.
		m_bPlayerLoginOnFacebook 	= System.Convert.ToBoolean(CustomPlayerPref.GetInt(Key_fbLogin, System.Convert.ToInt32(m_bPlayerLoginOnFacebook)));
		m_bPlayerLoginOnTwitter 	= System.Convert.ToBoolean(CustomPlayerPref.GetInt(Key_twitterLogin, System.Convert.ToInt32(m_bPlayerLoginOnTwitter)));
		m_bPlayerRateUsTheGame	 	= System.Convert.ToBoolean(CustomPlayerPref.GetInt(Key_rateUs, System.Convert.ToInt32(m_bPlayerRateUsTheGame)));
		m_bPlayerLikeOnFacebook 	= System.Convert.ToBoolean(CustomPlayerPref.GetInt(Key_fbLike, System.Convert.ToInt32(m_bPlayerLikeOnFacebook)));
		m_bPlayerFollowOnTwitter	= System.Convert.ToBoolean(CustomPlayerPref.GetInt(Key_twitterFollow, System.Convert.ToInt32(m_bPlayerFollowOnTwitter)));
	}

	private void ReadGemsData()
	{
		 TextAsset asset = (TextAsset)Resources.Load("data/freeGems");         //name of the text file you want to open
		 // Splitting on '\n' alone leaves a trailing '\r' on CRLF lines; the Trim calls below
		 // remove it from the parsed values.
		 string[] lines = asset.text.Split('\n');
		
		foreach(string line in lines)
		{
			// A line that contains '#' anywhere is skipped whole, not just from the '#' onward.
			// Empty lines and lines of only whitespace are skipped too.
			if(line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
			{
				continue;
			}
			
			// Each line needs the form name,count; columns after the second are ignored. An
			// unknown or wrongly cased name makes Enum.Parse throw, and a non-numeric count makes
			// int.Parse throw. Duplicate names are both added.
			string[] values = line.Split(',');
			eShareRewardType gemReward = (eShareRewardType)System.Enum.Parse(typeof(eShareRewardType),values[0].Trim());
			int gemsCount = int.Parse(values[1].Trim());

			m_gemsCountList.Add(new ShareData(gemReward, gemsCount));
		}
	}
	
	public static FreeGemsManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new FreeGemsManager();
			}
			return m_instance;
		}
	}
	
	public bool FacebookFirstTimeLoginDone
	{
		get
		{
			return m_bPlayerLoginOnFacebook;
		}
		set
		{
			m_bPlayerLoginOnFacebook = value;
			CustomPlayerPref.SetInt(Key_fbLogin, System.Convert.ToInt32(m_bPlayerLoginOnFacebook));
		}
	}
	
	public bool PlayerLoginOnTwitter
	{
		get
		{
			return m_bPlayerLoginOnTwitter;
		}
		set
		{
			m_bPlayerLoginOnTwitter = value;
			CustomPlayerPref.SetInt(Key_twitterLogin, System.Convert.ToInt32(m_bPlayerLoginOnTwitter));
		}
	}

	public bool PlayerRateUsTheGame
	{
		get
		{
			return m_bPlayerRateUsTheGame;
		}
		
		set
		{
			m_bPlayerRateUsTheGame = value;
			CustomPlayerPref.SetInt(Key_rateUs, System.Convert.ToInt32(m_bPlayerRateUsTheGame));
		}
	}

	public bool PlayerLikeOnFacebook
	{
		get
		{
			return m_bPlayerLikeOnFacebook;
		}
		set
		{
			m_bPlayerLikeOnFacebook = value;
			CustomPlayerPref.SetInt(Key_fbLike, System.Convert.ToInt32(m_bPlayerLikeOnFacebook));
		}
	}

	public bool PlayerFollowOnTwitter
	{
		get
		{
			return m_bPlayerFollowOnTwitter;
		}
		set
		{
			m_bPlayerFollowOnTwitter = value;
			CustomPlayerPref.SetInt(Key_twitterFollow, System.Convert.ToInt32(m_bPlayerFollowOnTwitter));
		}
	}

	/// <summary>
	/// Returns the live list rather than a copy, so changes a caller makes also affect
	/// GetRewardAmount.
	/// </summary>
	public List<ShareData> GemsCountList
	{
		get{
			return m_gemsCountList;
		}
	}

	public int GetRewardAmount(eShareRewardType rewardType)
	{
		// FindIndex returns the first match, so with duplicates the earliest line in the file
		// wins. An absent type gives -1, and indexing with -1 throws ArgumentOutOfRangeException.
		int index = m_gemsCountList.FindIndex(a =>a.RewardType == rewardType);
		return m_gemsCountList[index].RewardAmount;
	}
}

/// <summary>
/// Plain pair of a reward type and its amount, with public mutable fields.
/// </summary>
public class ShareData
{
	public eShareRewardType RewardType;
	public int RewardAmount;
	
	public ShareData(eShareRewardType rewardType, int rewardAmount)
	{
		RewardType = rewardType;
		RewardAmount = rewardAmount;
	}
}
