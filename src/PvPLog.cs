/*
 * Records fights as log entries holding a snapshot of the opponent: identity, trophies, robot name
 * and twelve robot stat values. A PvPLogItem comes either from a live PvPProfile at fight time,
 * stamped with the local time and without an id, or from a server record whose opponent fields
 * carry an "opp" prefix. Both constructors rebuild a RobotInfo from the stored stat values.
 * Setting Revenge also sends an "UpdateDefenseLog" request carrying the item's id. PvPLog wraps a
 * server list, building one item per entry in order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class PvPLogItem
{
	/// <summary>
	/// Only the dictionary constructor sets the id; items made from a profile keep it null.
	/// </summary>
	protected string 	m_itemId;
	protected string	m_playerId;
	protected string	m_displayName;
	protected int		m_PvPTrophies;
    protected string    m_robotName;

	/// <summary>
	/// Stage and bonus values are plain ints and floats taken at construction, so they do not
	/// follow later changes to the source profile.
	/// </summary>
	protected int		m_healthUpgradeStage;
	protected int		m_lightDamageUpgradeStage;
	protected int		m_heavyDamageUpgradeStage;
	protected int		m_criticalHitUpgradeStage;
	protected int		m_speedUpgradeStage;
	protected int		m_revengeDamageUpgradeStage;
	protected float		m_healthCardBonus;
	protected float		m_lightDamageCardBonus;
	protected float		m_heavyDamageCardBonus;
	protected float		m_criticalHitCardBonus;
	protected float		m_speedCardBonus;
	protected float		m_revengeDamageCardBonus;

	protected RobotInfo m_robotInfo;

	protected string	m_fightResult;
	protected int		m_rewardTrophies;
    protected bool      m_revenge;
	protected DateTime 	m_timeStamp;
	/// <summary>
	/// profile.Robot and its Stats must be non-null, since every stat is read through them.
	/// </summary>
	public PvPLogItem(PvPProfile profile, string fightResult, int rewardTrophies)
	{
							
		m_playerId			= profile.PlayerId;
		m_displayName		= profile.DisplayName;
		m_PvPTrophies		= profile.PvPTrophies;
		m_robotName			= profile.RobotName;

		m_healthUpgradeStage 		  = profile.Robot.Stats.Health.UpgradeStage;
		m_lightDamageUpgradeStage 	  = profile.Robot.Stats.LightDamage.UpgradeStage;
		m_heavyDamageUpgradeStage 	  = profile.Robot.Stats.HeavyDamage.UpgradeStage;
		m_criticalHitUpgradeStage 	  = profile.Robot.Stats.CriticalHit.UpgradeStage;
		m_speedUpgradeStage 		  = profile.Robot.Stats.Speed.UpgradeStage;
		m_revengeDamageUpgradeStage   = profile.Robot.Stats.RevengeDamage.UpgradeStage;
		m_healthCardBonus 			  = profile.Robot.Stats.Health.CardBonusPercentage;
		m_lightDamageCardBonus 		  = profile.Robot.Stats.LightDamage.CardBonusPercentage;
		m_heavyDamageCardBonus 		  = profile.Robot.Stats.HeavyDamage.CardBonusPercentage;
		m_criticalHitCardBonus 		  = profile.Robot.Stats.CriticalHit.CardBonusPercentage;
		m_speedCardBonus 			  = profile.Robot.Stats.Speed.CardBonusPercentage;
		m_revengeDamageCardBonus 	  = profile.Robot.Stats.RevengeDamage.CardBonusPercentage;
		
		// RobotInfo takes stages in the order health, light, heavy, critical hit, speed, revenge,
		// then the bonuses in that same order. The server UpdateRobot call elsewhere orders them
		// differently.
		m_robotInfo = new RobotInfo(m_robotName, m_healthUpgradeStage, m_lightDamageUpgradeStage, m_heavyDamageUpgradeStage, m_criticalHitUpgradeStage, m_speedUpgradeStage, m_revengeDamageUpgradeStage, m_healthCardBonus, m_lightDamageCardBonus, m_heavyDamageCardBonus, m_criticalHitCardBonus, m_speedCardBonus, m_revengeDamageCardBonus);
 
		m_fightResult = fightResult;
		m_rewardTrophies = rewardTrophies;
		// A freshly fought entry always starts as not revenged.
		m_revenge = false;

		m_timeStamp = DateTime.Now;
	}

	public PvPLogItem(Dictionary<string, object> data)
	{
		if (data != null)
		{
			// The id is nested under "_id" as "$oid", the same layout InboxItem reads. Any missing
			// required key throws from the indexer.
			Dictionary<string, object> id = data["_id"] as Dictionary<string, object>;
			m_itemId = id["$oid"].ToString();
			m_playerId = Convert.ToString(data["oppPlayerID"]);
			m_displayName = Convert.ToString(data["oppDisplayName"]); 
			m_PvPTrophies = Convert.ToInt32(data["oppTrophies"]); 
			m_robotName = Convert.ToString(data["oppRobotName"]); 

			m_healthUpgradeStage 		  = Convert.ToInt32(data["oppHealthUpgradeStage"]);
			m_lightDamageUpgradeStage 	  = Convert.ToInt32(data["oppLightDamageUpgradeStage"]);
			m_heavyDamageUpgradeStage 	  = Convert.ToInt32(data["oppHeavyDamageUpgradeStage"]);
			m_criticalHitUpgradeStage 	  = Convert.ToInt32(data["oppCriticalHitUpgradeStage"]);
			m_speedUpgradeStage 		  = Convert.ToInt32(data["oppSpeedUpgradeStage"]);
			m_revengeDamageUpgradeStage   = Convert.ToInt32(data["oppRevengeDamageUpgradeStage"]);
			// Bonus values are read with the invariant culture, so string values use a dot as the
			// decimal separator.
			m_healthCardBonus 			  = Convert.ToSingle(data["oppHealthCardBonus"], System.Globalization.CultureInfo.InvariantCulture);
			m_lightDamageCardBonus 		  = Convert.ToSingle(data["oppLightDamageCardBonus"], System.Globalization.CultureInfo.InvariantCulture);
			m_heavyDamageCardBonus 		  = Convert.ToSingle(data["oppHeavyDamageCardBonus"], System.Globalization.CultureInfo.InvariantCulture);
			m_criticalHitCardBonus 		  = Convert.ToSingle(data["oppCriticalHitCardBonus"], System.Globalization.CultureInfo.InvariantCulture);
			m_speedCardBonus 			  = Convert.ToSingle(data["oppSpeedCardBonus"], System.Globalization.CultureInfo.InvariantCulture);
			m_revengeDamageCardBonus 	  = Convert.ToSingle(data["oppRevengeDamageCardBonus"], System.Globalization.CultureInfo.InvariantCulture);

			m_robotInfo = new RobotInfo(m_robotName, m_healthUpgradeStage, m_lightDamageUpgradeStage, m_heavyDamageUpgradeStage, m_criticalHitUpgradeStage, m_speedUpgradeStage, m_revengeDamageUpgradeStage, m_healthCardBonus, m_lightDamageCardBonus, m_heavyDamageCardBonus, m_criticalHitCardBonus, m_speedCardBonus, m_revengeDamageCardBonus);

			m_fightResult = Convert.ToString(data["fightResult"]); 
			m_rewardTrophies = Convert.ToInt32(data["rewardTrophies"]);

            // "revenge" is optional; when it is absent the field keeps its default of false.
            if (data.ContainsKey("revenge"))
            {
                m_revenge = Convert.ToBoolean(data["revenge"]); 
            }

			// The time comes from a nested dictionary under "timeStamp", holding the value under
			// "$date".
			Dictionary<string, object> timestamp = data["timeStamp"] as Dictionary<string, object>;
			m_timeStamp = Convert.ToDateTime(timestamp["$date"]);
		}
	}
	
	public override string ToString ()
	{
		// The text omits FightResult and RewardTrophies.
		return string.Format ("[PvPLogItem: ItemId={0}, PlayerId={1}, DisplayName={2}, PvPTrophies={3}, RobotName={4}, Robot={5}], Revenge={6}, TimeStamp={7}", ItemId, PlayerId, DisplayName, PvPTrophies, RobotName, Robot, Revenge, TimeStamp);
	}
	
	public string ItemId
	{
		get
		{
			return m_itemId;
		}
	}

	public string PlayerId
	{
		get
		{
			return m_playerId;
		}
	}

	public string DisplayName
	{
		get
		{
			return m_displayName;
		}
	}

	public int PvPTrophies
	{
		get
		{
			return m_PvPTrophies;
		}
	}

	public string RobotName
	{
		get
		{
			return m_robotName;
		}
	}

	public RobotInfo Robot
	{
		get
		{
			return m_robotInfo;
		}
	}

	public string FightResult
	{
		get
		{
			return m_fightResult;
		}
	}

	public int RewardTrophies
	{
		get
		{
			return m_rewardTrophies;
		}
	}
	
	public bool Revenge
	{
		get
		{
			return m_revenge;
		}
		// The request sends only the item id, never the new value, so setting true or false issues
		// the same update. On items built from a profile the id sent is null.
		set
		{
            m_revenge = value;
            // update request
            ServerCodeWrapper.Instance.UpdateRequest("UpdateDefenseLog", "id", ItemId);
        }
	}
	
	public DateTime TimeStamp
	{
		get
		{
			return m_timeStamp;
		}
	}
}

public class PvPLog
{
	private List<PvPLogItem> m_itemList = new List<PvPLogItem>();

	public PvPLog() 
	{
	}
	
	public PvPLog(List<object> log)
	{
		foreach (var item in log)
		{
			// Non-dictionary entries become null through the cast and produce items with default
			// field values.
			m_itemList.Add(new PvPLogItem(item as Dictionary<string, object>));
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("Item Count : {0}", m_itemList.Count);
	}
	
	public List<PvPLogItem> ItemList
	{
		get
		{
			return m_itemList;
		}
	}	
}
