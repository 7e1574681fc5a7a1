/*
 * Keeps daily counts of sharing and energy-refill actions for each service, and each setter saves
 * its count through CustomPlayerPref at once. When the singleton is first created it loads every
 * count, then compares the saved date with today. If the date differs it zeroes them all before
 * saving the current time. Counts therefore reset only when the instance is first built on a new
 * day, not at midnight while the app is running.
 */
using UnityEngine;
using System;

public class ShareManager
{
	private const string Key_facebookResultShareCount="FacebookResultCount";
	private const string Key_twitterResultShareCount="TwitterResultCount";
	private const string Key_EveryplayResultShareCount="EveryplayResultCount";
	private const string Key_facebookFriendTauntShareCount="FacebookFriendTauntCount";
	private const string Key_twitterFriendTauntShareCount="TwitterFriendTauntCount";
	private const string Key_facebookEnergyRefillCount="FacebookEnergyRefillCount";
	private const string Key_twitterEnergyRefillCount="TwitterEnergyRefillCount";
	private const string Key_facebookPhotoShareCount="FacebookPhotoShareCount";
	private const string Key_twitterPhotoShareCount="TwitterPhotoShareCount";
	/// <summary>
	/// Holds the time of the most recent load, not of the last share.
	/// </summary>
	private const string Key_ShareTime="ShareTime";
	
	private static ShareManager m_instance;

	private int m_iFacebookResultShareCount=0;
	private int m_iTwitterResultShareCount=0;
	private int m_iEveryplayResultShareCount=0;
	private int m_iFacebookFriendTauntCount=0;
	private int m_iTwitterFriendTauntCount=0;
	private int m_iFacebookEnergyRefillCount=0;
	private int m_iTwitterEnergyRefillCount=0;
	private int m_iFacebookPhotoShareCount=0;
	private int m_iTwitterPhotoShareCount=0;

	/// <summary>
	/// Serves as the default when no time is saved, so a first run counts as today and does not
	/// reset.
	/// </summary>
	private DateTime m_ShareTime=DateTime.Now;

	private ShareManager()
	{
		ReadData();
	}

	/// <summary>
	/// The current field values, all 0, serve as the defaults for counts that have never been
	/// saved.
	/// </summary>
	private void ReadData()
	{
		m_iFacebookResultShareCount=CustomPlayerPref.GetInt(Key_facebookResultShareCount,m_iFacebookResultShareCount);
		m_iTwitterResultShareCount=CustomPlayerPref.GetInt(Key_twitterResultShareCount,m_iTwitterResultShareCount);
		m_iFacebookEnergyRefillCount=CustomPlayerPref.GetInt(Key_facebookEnergyRefillCount,m_iFacebookEnergyRefillCount);
		m_iTwitterEnergyRefillCount=CustomPlayerPref.GetInt(Key_twitterEnergyRefillCount,m_iTwitterEnergyRefillCount);
		m_iFacebookPhotoShareCount=CustomPlayerPref.GetInt(Key_facebookPhotoShareCount,m_iFacebookPhotoShareCount);
		m_iTwitterPhotoShareCount=CustomPlayerPref.GetInt(Key_twitterPhotoShareCount,m_iTwitterPhotoShareCount);
		m_iEveryplayResultShareCount=CustomPlayerPref.GetInt(Key_EveryplayResultShareCount,m_iEveryplayResultShareCount);
		m_iFacebookFriendTauntCount=CustomPlayerPref.GetInt(Key_facebookFriendTauntShareCount,m_iFacebookFriendTauntCount);
		m_iTwitterFriendTauntCount=CustomPlayerPref.GetInt(Key_twitterFriendTauntShareCount,m_iTwitterFriendTauntCount);

		string strShareTime=CustomPlayerPref.GetString(Key_ShareTime,m_ShareTime.ToString());
		// If parsing fails, m_ShareTime becomes DateTime.MinValue, whose date is never today, so a
		// bad saved value also resets the counts. Both ToString and TryParse use the current
		// culture.
		DateTime.TryParse(strShareTime,out m_ShareTime);
		if(m_ShareTime.Date!=DateTime.Now.Date)
		{
			Reset();
		}
		// Saving now on every load means the next comparison is against the date of the last
		// launch.
		m_ShareTime=DateTime.Now;
		CustomPlayerPref.SetString(Key_ShareTime,m_ShareTime.ToString());	
	}

	/// <summary>
	/// Goes through the property setters so that each zero is also saved.
	/// </summary>
	public void Reset ()
	{
		FacebookResultShareCount=0;
		TwitterResultShareCount=0;
		EveryplayResultShareCount=0;
		
		FacebookEnergyRefillCount=0;
		TwitterEnergyRefillCount=0;
		
		FacebookPhotoShareCount=0;
		TwitterPhotoShareCount=0;
		
		
		FacebookFriendTauntShareCount=0;
		TwitterFriendTauntShareCount=0;
	}

	public static ShareManager Instance
	{
		get
		{
			if(m_instance==null)
			{
				m_instance=new ShareManager();				
			}
			return m_instance;
		}
	}

	public int FacebookFriendTauntShareCount
	{
		get
		{
			return m_iFacebookFriendTauntCount;
		}
		set
		{
			m_iFacebookFriendTauntCount=value;
			CustomPlayerPref.SetInt(Key_facebookFriendTauntShareCount,m_iFacebookFriendTauntCount);
		}
	}

	public int TwitterFriendTauntShareCount
	{
		get
		{
			return m_iTwitterFriendTauntCount;
		}
		set
		{
			m_iTwitterFriendTauntCount=value;
			CustomPlayerPref.SetInt(Key_twitterFriendTauntShareCount,m_iTwitterFriendTauntCount);
		}
	}

	public int EveryplayResultShareCount
	{
		get
		{
			return m_iEveryplayResultShareCount;
		}
		set
		{
			m_iEveryplayResultShareCount=value;

			CustomPlayerPref.SetInt(Key_EveryplayResultShareCount,m_iEveryplayResultShareCount);
		}
	}

	public int FacebookResultShareCount
	{
		get
		{
			return m_iFacebookResultShareCount;
		}
		
		set
		{
			m_iFacebookResultShareCount=value;

			CustomPlayerPref.SetInt(Key_facebookResultShareCount,m_iFacebookResultShareCount);
		}
	}
	
	public int TwitterResultShareCount
	{
		get
		{
			return m_iTwitterResultShareCount;
		}
		
		set
		{
			m_iTwitterResultShareCount=value;
			
			CustomPlayerPref.SetInt(Key_twitterResultShareCount,m_iTwitterResultShareCount);
		}
	}

	public int FacebookEnergyRefillCount
	{
		get
		{
			return m_iFacebookEnergyRefillCount;
		}
		
		set
		{
			m_iFacebookEnergyRefillCount=value;
			
			CustomPlayerPref.SetInt(Key_facebookEnergyRefillCount,m_iFacebookEnergyRefillCount);
		}
	}
	
	public int TwitterEnergyRefillCount
	{
		get
		{
			return m_iTwitterEnergyRefillCount;
		}
		
		set
		{
			m_iTwitterEnergyRefillCount=value;
			
			CustomPlayerPref.SetInt(Key_twitterEnergyRefillCount,m_iTwitterEnergyRefillCount);
		}
	}

	public int FacebookPhotoShareCount
	{
		get
		{
			return m_iFacebookPhotoShareCount;
		}
		
		set
		{
			m_iFacebookPhotoShareCount=value;
			
			CustomPlayerPref.SetInt(Key_facebookPhotoShareCount,m_iFacebookPhotoShareCount);
		}
	}
	
	public int TwitterPhotoShareCount
	{
		get
		{
			return m_iTwitterPhotoShareCount;
		}
		
		set
		{
			m_iTwitterPhotoShareCount=value;
			
			CustomPlayerPref.SetInt(Key_twitterPhotoShareCount,m_iTwitterPhotoShareCount);
		}
	}

	/// <summary>
	/// Depends only on its argument, not on any stored count: 3 or less, including 0 and negatives,
	/// returns true, and 4 returns false.
	/// </summary>
	public bool DoPlayerGetReward(int value) {
		if (value <= 3) {
			return true;
		}

		return false;
	}
}
