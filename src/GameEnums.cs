// The game's shared enums. Several are saved as ints in CustomPlayerPref, parsed by name from
// the data files under Resources, or compared by order, so members keep the order given here.

/// <summary>
/// Tutorial stages in the order the player meets them; the code compares stages with &lt; and
/// &gt;=, and every stage from COMPLETE_STAGE on counts as a finished tutorial. 0 is a fresh
/// install, which plays the tutorial fight (FIGHT_STAGE is the same stage).
/// </summary>
public enum eFTUE_STAGE
{
	INTRO = 0,
	FIGHT_STAGE = INTRO,
	NAME_STAGE,
	INTRO_HIT_LIST,
	BUY_ROBOT_STAGE,
	BUY_ROBOT_ANIMATION,
	DELIEVERY_ROBOT_STAGE,
	INTRO_SPECIAL_EVENT,
	GO_TO_MAP_STAGE,
	INTRODUCE_FIRST_FIGHT_STAGE,
	PLAY_FIRST_FIGHT_STAGE,
	INTRODUCE_CHAMPIONSHIP_FUND,
	COLLECT_PAYOUT,
	PLAY_SECOND_FIGHT_STAGE,
	UPGRADE_LA_STAGE,
	UPGRADE_HEALTH_STAGE,
	PLAY_THIRD_FIGHT_STAGE,
	INTRO_BOSS_BONUS,
	PLAY_FOURTH_FIGHT_STAGE,
	PLAY_BOSS_FIGHT_STAGE,
	INTRODUCE_EXHIBITION_FIGHT,
	COMPLETE_STAGE,
	INTRODUCE_PVP,
	END
}

public enum eUpgradeType
{
	None,
	Health,
	LightDamage,
	HeavyDamage,
	RevengeDamage,
	CriticalHit,
	Speed
}

/// <summary>
/// An ability that cannot be used (the table default, a unique ability under its rating, or
/// one switched off by the tutorial) has one state, spelled several ways by the callers.
/// </summary>
public enum eAbilityStatus
{
	Disable = 0,
	Disabled = Disable,
	Locked = Disable,
	LOCKED = Disable,
	HIDDEN = Disable,
	Impossible = Disable,
	Inactive,
	ReadyToActive,
	Activating,
	Active
}

/// <summary>
/// Parsed by name from data/robot_abilities and the robot files; the value indexes the ability
/// table, so the table rows follow this order.
/// </summary>
public enum eRobotAbility
{
	AutoRepair,
	Corrosion,
	CriticalStrick,
	Evade,
	FreedomCry,
	FrostBite,
	HocusPokus,
	Immunity,
	LifeSteal,
	OverPower,
	PowerDrain,
	ShockShield,
	Stun,
	Vigor,
	ActivateArmor,
	ActivatePower,
	ActivateShockShield
}

public enum eTierType
{
	NONE,
	TIER_I,
	TIER_II,
	TIER_III,
	TIER_IV,
	TIER_V
}

/// <summary>Saved as an int; 0 (Buy) is a boost never bought.</summary>
public enum eBuffStatus
{
	Buy,
	NotEquipped,
	Equipped
}

/// <summary>Parsed by name (upper case) from the map and event files.</summary>
public enum eFightType
{
	None,
	ROUND,
	KO,
	TIME,
	SURVIVE,
	BOSS,
	TUTORIAL
}

public enum eFightCategory
{
	NONE,
	TUTORIAL_FIGHT,
	RESTRICTION_FIGHT,
	LEAGUE_FIGHT,
	QUICK_FIGHT,
	EXHIBITION_FIGHT,
	EVENT_FIGHT,
	SPECIAL_EVENT_FIGHT,
	PvP_FIGHT
}

public enum eDifficulty
{
	EASY,
	MEDIUM,
	HARD,
	EXTREME
}

public enum eFightResult
{
	NONE,
	WIN,
	LOSE
}

/// <summary>Parsed by name from data/buff.</summary>
public enum eBuffType
{
	Health,
	LightAttack,
	HeavyAttack,
	Ability,
	Revenge
}

/// <summary>Parsed by name (upper case) from data/supportcard.</summary>
public enum eCardCategory
{
	NONE,
	HEALTH,
	LIGHTDAMAGE,
	HEAVYDAMAGE,
	REVENGEDAMAGE,
	ENERGY,
	COINS
}

/// <summary>
/// Ordered: generations are compared (&gt;=, &gt;) and stepped down with -1; the exhibition file
/// gives them as numbers (1 = G_I).
/// </summary>
public enum eGenerationType
{
	NONE,
	G_I,
	G_II,
	G_III,
	G_IV
}

public enum eUnitType
{
	Player,
	Opponent
}

/// <summary>Parsed by name from the robot and support card files.</summary>
public enum eFactionType
{
	NONE,
	AMERICA,
	ASIA,
	AFRICA
}

/// <summary>Saved as an int; 0 (NORMAL) is a card or list never marked.</summary>
public enum eStatus
{
	NORMAL,
	NEW,
	UNLOCKED
}

public enum eShopScreenTab
{
	GEMS,
	GOLD,
	ROBOTS
}

public enum eFightControlType
{
	Joystick,
	Swipe,
	TapSwipe
}

/// <summary>Parsed by name from data/multilangual/languages and the saved choice.</summary>
public enum eLanguages
{
	None,
	English,
	French,
	Spanish,
	German,
	Italian,
	Russian,
	Japanese,
	Portuguese,
	Hindi,
	Persian
}

public enum eDailyReward
{
	GOLD,
	GEMS,
	RESEARCH_CARD,
	ROBOT
}

public enum eRobotStage
{
	LOCKED,
	BUILD,
	DELIVERY,
	OWNED,
	SELECTED
}

/// <summary>Saved as an int per card; the states follow the card's progress.</summary>
public enum eAchievementCardState
{
	LOCKED,
	COLLECT_ONE_REWARD,
	ACHIEVED_ONE_STAR,
	COLLECT_TWO_REWARD,
	ACHIEVED_TWO_STAR,
	COLLECT_THREE_REWARD,
	ACHIEVED_THREE_STAR
}

/// <summary>Parsed by name from data/freeGems.</summary>
public enum eShareRewardType
{
	FB_LIKE,
	TWITTER_FOLLOW,
	LEVEL_UP,
	PHOTO_SHARE,
	FRIEND_TAUNT_SHARE,
	LEAGUE_FIGHT_RESULT_SHARE,
	EVENT_FIGHT_RESULT_SHARE,
	EXHIBITION_FIGHT_RESULT_SHARE,
	QUICK_FIGHT_RESULT_SHARE,
	RESTRICTED_FIGHT_RESULT_SHARE
}

public enum eToggle
{
	ENABLED,
	DISABLED
}

public enum eAdRewardType
{
	None,
	Gems,
	Energy
}

/// <summary>
/// The daily event kinds: 0 is none, 1..3 are drawn at random. The names are the factions and
/// appear in file names (data/map/G_I_ASIA) and in events_images/.
/// </summary>
public enum eEventType
{
	NONE,
	AMERICA,
	ASIA,
	AFRICA
}

/// <summary>Saved as an int per pack; 0 is not bought.</summary>
public enum eRobotPackBought
{
	NO,
	YES
}

public enum eCardStatus
{
	NONE,
	LOCKED,
	BUY,
	DELIVERING,
	DELIVERED,
	OWNED
}

/// <summary>Saved as an int per achievement; 0 is no star yet.</summary>
public enum eAchievementState
{
	ZERO_STAR,
	ONE_STAR,
	TWO_STAR,
	THREE_STAR
}

/// <summary>Saved as an int.</summary>
public enum eRewardGivenStatus
{
	NO,
	YES
}

/// <summary>
/// Saved as an int per level; 0 is not yet collected. The code saves GOT_IT and reads YES as
/// collected, so they are one state.
/// </summary>
public enum eGotFullStarReward
{
	NO = 0,
	YES = 1,
	GOT_IT = YES
}

/// <summary>Parsed by name (upper case) from the "all" rows of data/supportcard.</summary>
public enum eAllType
{
	NONE,
	ALL
}

public enum eVideoAdType
{
	None
}

/// <summary>Read as a number from the exhibition file and compared with &lt;=.</summary>
public enum eGenCategoryType
{
	NONE
}

public enum eValueType
{
	TYPE_NONE
}

/// <summary>Parsed by name (upper case) from data/special_event_list; the lower-case name picks a texture.</summary>
public enum eRewardType
{
	NONE,
	GEMS,
	GOLD
}

/// <summary>Saved as an int per boss; 0 is not taken.</summary>
public enum eGotBonusReward
{
	No = 0,
	Yes
}
