/*
 * The local player's editable PvP profile, built on the fields PvPProfile parses from GSData.
 * After the base constructor runs, it fills in whatever the server record left empty from local
 * managers. Examples are country, level and stats when the level is 0 or less, the selected robot,
 * and the owned robot list. Most setters store the value and immediately send a matching request
 * through ServerCodeWrapper, so every assignment, including those in the constructor, is a server
 * call. PvPTrophies, Country and the two inbox flags are local only, and UpdateTrophiesFromServer
 * sets trophies without posting anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using GameSparks.Api.Responses;
using GameSparks.Core;

public class PvPPlayerProfile : PvPProfile
{
	/// <summary>
	/// base(data) runs first, so m_country, PlayerLevel, Robot and OwnRobots below already hold
	/// whatever the server record contained.
	/// </summary>
	public PvPPlayerProfile(GSData data, string country) : base(data)
	{
		if (!string.IsNullOrEmpty(PlayerId))
		{
            if (string.IsNullOrEmpty(m_country))
            {
				Country = country;
			}

			// A level of 0 or less marks a profile never filled in. Each setter below posts its
			// own request, and trophies plus country then go together through UpdateTrophies.
			if (PlayerLevel <= 0)
			{
				PlayerLevel  = XPManager.Instance.CurrentLevel;

				PvPTrophies = PlayerProgression.Instance.PlayerTotalStarCount();
				TotalFightsWin   = AchievementManager.Instance.WinFightCount;
				TotalGoldEarn    = AchievementManager.Instance.EarnGoldCount;
				TotalAchievementsUnlock = AchievementManager.Instance.TotalCompleteAchievements;
				// Gems are reported only once at least one fight has been won; otherwise
				// TotalGemsEarn keeps the base value.
				if (TotalFightsWin != 0)
				{					
					TotalGemsEarn  = UserData.Instance.BalanceCurrency.Gems;
				}
                // post changes to server
                ServerCodeWrapper.Instance.UpdateTrophies(PvPTrophies, Country);
            }

			if (Robot == null)
			{
				// Guarded because the Robot setter reads the new value's Name and Stats and cannot
				// take null.
				if (UserData.Instance.SelectedRobot != null)
				{
					Robot = UserData.Instance.SelectedRobot;
				}
			}

            // Requires OwnRobots to be non-null after the base constructor; an empty list is
            // replaced by the locally owned robots and posted.
            if (OwnRobots.Count == 0)
            {
                OwnRobots = UserData.Instance.OwnedRobots;
            }
		}
        // Runs even when PlayerId is empty. Any mismatch with the running app version posts the
        // current version, and BuildVersion must be non-null for CompareTo.
        if (BuildVersion.CompareTo(Application.version) != 0)
        {
            BuildVersion = Application.version;
        }
	}

	public string DisplayName
	{
		get
		{
			return m_displayName;
		}
		set
		{
			m_displayName = value;
            // inform server
            ServerCodeWrapper.Instance.UpdateDisplayName(m_displayName);
        }
	}
	
	public string ProfilePicURL
	{
		get
		{
			return m_profilePicURL;
		}
		set
		{
			m_profilePicURL = value;
            // post changes to server
            ServerCodeWrapper.Instance.UpdateRequest("UpdateProfilePicURL", "url", m_profilePicURL);
        }
	}
	
	public int PvPTrophies
	{
		get
		{
			return m_PvPTrophies;
		}
		set
		{
			m_PvPTrophies = value;
		}
	}
	
	public string TagLine
	{
		get
		{
			return m_tagLine;
		}
		set
		{
			m_tagLine = value;
            // post changes to server
            ServerCodeWrapper.Instance.UpdateRequest("UpdatePvPTagLine", "tag", m_tagLine);
        }
	}

	public RobotInfo Robot
	{
		get
		{
			return m_robotInfo;
		}

		set
		{
			m_robotInfo = value;
			// Keeps the robot name field in step with the robot. UpdateRobot takes stages as
			// health, light, heavy, critical hit, revenge, speed, then the bonuses in that same
			// order.
			m_robotName = m_robotInfo.Name;
            // post to server...
            ServerCodeWrapper.Instance.UpdateRobot(m_robotInfo.Name, m_robotInfo.Stats.Health.UpgradeStage, m_robotInfo.Stats.LightDamage.UpgradeStage, m_robotInfo.Stats.HeavyDamage.UpgradeStage, m_robotInfo.Stats.CriticalHit.UpgradeStage, m_robotInfo.Stats.RevengeDamage.UpgradeStage, m_robotInfo.Stats.Speed.UpgradeStage, m_robotInfo.Stats.Health.CardBonusPercentage, m_robotInfo.Stats.LightDamage.CardBonusPercentage, m_robotInfo.Stats.HeavyDamage.CardBonusPercentage, m_robotInfo.Stats.CriticalHit.CardBonusPercentage, m_robotInfo.Stats.RevengeDamage.CardBonusPercentage, m_robotInfo.Stats.Speed.CardBonusPercentage);
		}
	}

	public int PlayerLevel
	{
		get
		{
			return m_playerLevel;
		}
		set
		{
			m_playerLevel = value;
            // post changes to server
            ServerCodeWrapper.Instance.UpdateRequest("UpdatePlayerLevel", "playerLevel", m_playerLevel);
        }
	}

	public int TotalFightsWin
	{
		get
		{
			return m_totalFightsPlayed;
		}
		set
		{
			// Stored in m_totalFightsPlayed and sent as "fightCount", although the property is
			// named for wins.
			m_totalFightsPlayed = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateTotalFightsPlayed", "fightCount", m_totalFightsPlayed);
        }
	}

	public int TotalGoldEarn
	{
		get
		{
			return m_totalGoldEarn;
		}
		set
		{
			m_totalGoldEarn = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateTotalGoldEarn", "goldCount", m_totalGoldEarn);
        }
	}

	public int TotalGemsEarn
	{
		get
		{
			return m_totalGemsEarn;
		}
		set
		{
			m_totalGemsEarn = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateTotalGemsEarn", "gemsCount", m_totalGemsEarn);
        }
	}
	
	public int TotalAchievementsUnlock
	{
		get
		{
			return m_totalAchievementsUnlock;
		}
		set
		{
			m_totalAchievementsUnlock = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateTotalAchievementsUnlock", "achievementsCount", m_totalAchievementsUnlock);
        }
	}

	public string Country
	{
		get
		{
			return m_country;
		}
		set
		{
			// No request here; the server receives the country only through the UpdateTrophies
			// call in the constructor.
			m_country = value;
			// only set when created.
		}
	}

	public bool IsNewItemInInbox
	{
		get
		{
			return m_isNewItemInInbox;
		}
		set
		{
			m_isNewItemInInbox = value;
		}
	}
	
	public bool IsNewItemInDefenseLog
	{
		get
		{
			return m_isNewItemInDefenseLog;
		}
		set
		{
			m_isNewItemInDefenseLog = value;
		}
	}

    public string BuildVersion
    {
        get
        {
            return m_buildVersion;
        }
        set
        {
            m_buildVersion = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateBuildVersion", "buildVersion", m_buildVersion);
        }
    }

    public List<string> OwnRobots
    {
        get
        {
            return m_ownRobots;
        }
        set
        {
            m_ownRobots = value;
            ServerCodeWrapper.Instance.UpdateRequest("UpdateOwnRobotList", "robotList", m_ownRobots);
        }
    }

    /// <summary>
    /// Sets trophies from a server value without going through the property and without posting
    /// anything back.
    /// </summary>
    public void UpdateTrophiesFromServer(int val)
    {
        m_PvPTrophies = val;
    }
}
