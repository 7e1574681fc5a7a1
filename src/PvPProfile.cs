/*
 * Builds a read-only snapshot of a player's PvP profile from a GameSparks GSData response by
 * reading a nested "player_Data" object into protected fields that getters expose. Whole numbers
 * are read as doubles and converted, and card bonuses are parsed from strings. Optional flags,
 * badge counts and the owned robot list are read only when their keys exist. The robot's six
 * upgrade stages and six card bonuses are read first and then combined into one RobotInfo, which
 * is created only when a robot name is present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GameSparks.Core;

public class PvPProfile
{
	protected string m_playerId;

	protected string m_displayName;

	protected string m_profilePicURL;

	protected int m_PvPTrophies;

	protected string m_tagLine;

	protected string m_robotName;

	protected int m_healthUpgradeStage;

	protected int m_lightDamageUpgradeStage;

	protected int m_heavyDamageUpgradeStage;

	protected int m_criticalHitUpgradeStage;

	protected int m_speedUpgradeStage;

	protected int m_revengeDamageUpgradeStage;

	protected float m_healthCardBonus;

	protected float m_lightDamageCardBonus;

	protected float m_heavyDamageCardBonus;

	protected float m_criticalHitCardBonus;

	protected float m_speedCardBonus;

	protected float m_revengeDamageCardBonus;

	protected RobotInfo m_robotInfo;

	protected int m_playerLevel;

	protected int m_totalFightsPlayed;

	protected int m_totalGoldEarn;

	protected int m_totalGemsEarn;

	protected int m_totalAchievementsUnlock;

	protected string m_country;

	protected DateTime m_timeStamp;

	protected bool m_isNewItemInInbox;

	protected bool m_isNewItemInDefenseLog;

	protected bool m_isBot;

	/// <summary>
	/// Starts as an empty string rather than null and is replaced only when the "buildVersion" key
	/// is present.
	/// </summary>
	protected string m_buildVersion = string.Empty;

	protected int m_weeklyLBPos1BadgeCount;

	protected int m_weeklyLBPos2BadgeCount;

	protected int m_weeklyLBPos3BadgeCount;

	/// <summary>
	/// Null when the constructor returns early; otherwise a list, which is empty when "ownRobots"
	/// is absent.
	/// </summary>
	protected List<string> m_ownRobots;

	public string PlayerId => m_playerId;

	public string DisplayName => m_displayName;

	public string ProfilePicURL => m_profilePicURL;

	public int PvPTrophies => m_PvPTrophies;

	public string TagLine => m_tagLine;

	public string RobotName => m_robotName;

	/// <summary>
	/// Null unless the profile was parsed with a non-empty robot name.
	/// </summary>
	public RobotInfo Robot => m_robotInfo;

	public int PlayerLevel => m_playerLevel;

	/// <summary>
	/// Returns the value read from "totalFightsPlayed", whatever the property name suggests.
	/// </summary>
	public int TotalFightsWin => m_totalFightsPlayed;

	public int TotalGoldEarn => m_totalGoldEarn;

	public int TotalGemsEarn => m_totalGemsEarn;

	public int TotalAchievementsUnlock => m_totalAchievementsUnlock;

	public string Country => m_country;

	public DateTime TimeStamp => m_timeStamp;

	public bool IsNewItemInInbox => m_isNewItemInInbox;

	public bool IsNewItemInDefenseLog => m_isNewItemInDefenseLog;

	public bool IsBot => m_isBot;

	public int WeeklyLBPos1BadgeCount => m_weeklyLBPos1BadgeCount;

	public int WeeklyLBPos2BadgeCount => m_weeklyLBPos2BadgeCount;

	public int WeeklyLBPos3BadgeCount => m_weeklyLBPos3BadgeCount;

	public List<string> OwnRobots => m_ownRobots;

	public PvPProfile(GSData data)
	{
		// On either early return every field keeps its C# default: strings null, numbers 0, flags
		// false, Robot and OwnRobots null. Only m_buildVersion holds an empty string.
		if (data == null || data.BaseData == null)
		{
			return;
		}
		// The real profile sits under "player_Data"; without that key, or with a null value, every
		// field stays at its default.
		data = data.BaseData.ContainsKey("player_Data") ? (GSData)data.BaseData["player_Data"] : null;
		if (data == null)
		{
			return;
		}
		m_playerId = data.GetString("playerID");
		m_displayName = data.GetString("displayName");
		// Display name, tag line, robot name and country are turned from null into empty strings,
		// so a parsed profile never reports null for them. Strings without this step, such as
		// playerId and profilePicURL, get no such guarantee.
		if (string.IsNullOrEmpty(m_displayName))
		{
			m_displayName = string.Empty;
		}
		m_profilePicURL = data.GetString("profilePicURL");
		// Convert.ToInt32 on a double rounds to the nearest integer and sends halves to the even
		// neighbour, so 2.5 becomes 2 and 3.5 becomes 4. Values outside the int range throw
		// OverflowException.
		m_PvPTrophies = Convert.ToInt32(data.GetDouble("trophies"));
		m_tagLine = data.GetString("tagLine");
		if (string.IsNullOrEmpty(m_tagLine))
		{
			m_tagLine = string.Empty;
		}
		m_robotName = data.GetString("robotName");
		if (string.IsNullOrEmpty(m_robotName))
		{
			m_robotName = string.Empty;
		}
		m_healthUpgradeStage = Convert.ToInt32(data.GetDouble("healthUpgradeStage"));
		m_lightDamageUpgradeStage = Convert.ToInt32(data.GetDouble("lightDamageUpgradeStage"));
		m_heavyDamageUpgradeStage = Convert.ToInt32(data.GetDouble("heavyDamageUpgradeStage"));
		m_criticalHitUpgradeStage = Convert.ToInt32(data.GetDouble("criticalHitUpgradeStage"));
		m_speedUpgradeStage = Convert.ToInt32(data.GetDouble("speedUpgradeStage"));
		m_revengeDamageUpgradeStage = Convert.ToInt32(data.GetDouble("revengeDamageUpgradeStage"));
		// Card bonuses arrive as strings and are parsed with the invariant culture; a null string
		// yields 0, while text that is not a number throws FormatException.
		m_healthCardBonus = Convert.ToSingle(data.GetString("healthCardBonus"), CultureInfo.InvariantCulture);
		m_lightDamageCardBonus = Convert.ToSingle(data.GetString("lightDamageCardBonus"), CultureInfo.InvariantCulture);
		m_heavyDamageCardBonus = Convert.ToSingle(data.GetString("heavyDamageCardBonus"), CultureInfo.InvariantCulture);
		m_criticalHitCardBonus = Convert.ToSingle(data.GetString("criticalHitCardBonus"), CultureInfo.InvariantCulture);
		m_speedCardBonus = Convert.ToSingle(data.GetString("speedCardBonus"), CultureInfo.InvariantCulture);
		m_revengeDamageCardBonus = Convert.ToSingle(data.GetString("revengeDamageCardBonus"), CultureInfo.InvariantCulture);
		// Runs only after all six upgrade stages and six card bonuses are read, because RobotInfo
		// receives them all at construction. Moving this earlier would pass zeros.
		if (!string.IsNullOrEmpty(m_robotName))
		{
			m_robotInfo = new RobotInfo(m_robotName, m_healthUpgradeStage, m_lightDamageUpgradeStage, m_heavyDamageUpgradeStage, m_criticalHitUpgradeStage, m_speedUpgradeStage, m_revengeDamageUpgradeStage, m_healthCardBonus, m_lightDamageCardBonus, m_heavyDamageCardBonus, m_criticalHitCardBonus, m_speedCardBonus, m_revengeDamageCardBonus);
		}
		m_playerLevel = Convert.ToInt32(data.GetDouble("playerLevel"));
		m_totalFightsPlayed = Convert.ToInt32(data.GetDouble("totalFightsPlayed"));
		m_totalGoldEarn = Convert.ToInt32(data.GetDouble("totalGoldEarn"));
		m_totalGemsEarn = Convert.ToInt32(data.GetDouble("totalGemsEarn"));
		m_totalAchievementsUnlock = Convert.ToInt32(data.GetDouble("totalAchievementsUnlock"));
		m_country = data.GetString("country");
		if (string.IsNullOrEmpty(m_country))
		{
			m_country = string.Empty;
		}
		// Parsed with the current culture, so the same string can read differently on devices with
		// other regional settings. A null string gives DateTime.MinValue.
		m_timeStamp = Convert.ToDateTime(data.GetString("dateTime"));
		if (data.ContainsKey("isNewItemInInbox"))
		{
			// Any non-zero number counts as true and 0 as false. When the key is absent the flag
			// keeps its default of false.
			m_isNewItemInInbox = Convert.ToBoolean(data.GetDouble("isNewItemInInbox"));
		}
		if (data.ContainsKey("isNewItemInDefenseLog"))
		{
			m_isNewItemInDefenseLog = Convert.ToBoolean(data.GetDouble("isNewItemInDefenseLog"));
		}
		if (data.ContainsKey("isBot"))
		{
			m_isBot = Convert.ToBoolean(data.GetBoolean("isBot"));
		}
		if (data.ContainsKey("buildVersion"))
		{
			m_buildVersion = data.GetString("buildVersion");
		}
		// Each weekly badge count stays 0 when its key is missing.
		if (data.ContainsKey("WLPosition1BadgeCount"))
		{
			m_weeklyLBPos1BadgeCount = Convert.ToInt32(data.GetDouble("WLPosition1BadgeCount"));
		}
		if (data.ContainsKey("WLPosition2BadgeCount"))
		{
			m_weeklyLBPos2BadgeCount = Convert.ToInt32(data.GetDouble("WLPosition2BadgeCount"));
		}
		if (data.ContainsKey("WLPosition3BadgeCount"))
		{
			m_weeklyLBPos3BadgeCount = Convert.ToInt32(data.GetDouble("WLPosition3BadgeCount"));
		}
		if (data.ContainsKey("ownRobots"))
		{
			m_ownRobots = data.GetStringList("ownRobots");
		}
		else
		{
			m_ownRobots = new List<string>();
		}
	}

	public override string ToString()
	{
		// Labels TotalFightsWin as TotalFightsPlayed. It leaves out playerId, country, timestamp,
		// flags other than isBot, and badge counts.
		return $"[PvPProfile: DisplayName={DisplayName}, ProfilePicURL={ProfilePicURL}, PvPTrophies={PvPTrophies}, TagLine={TagLine}, RobotName={RobotName}, PlayerLevel={PlayerLevel}, TotalFightsPlayed={TotalFightsWin}, TotalGoldEarn={TotalGoldEarn}, TotalGemsEarn={TotalGemsEarn}], isBot={IsBot}";
	}
}
