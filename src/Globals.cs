/*
 * Holds game-wide static state shared across scenes: display symbols, layer names, current fight
 * settings, squads, audio toggles and volumes, and online feature switches. Some properties live
 * only in memory, while others read and write through CustomPlayerPref or PlayerPrefs, so their
 * values survive restarts. The audio getters re-read storage and refresh their cached fields, so
 * the cached values act as defaults when nothing is stored yet. OnlineFeatures is a separate set
 * of static values with no persistence.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data holder read through Globals.AIParameters, which fills it with defaults on first
/// access.
/// </summary>
public class AIParam
{
	public string AIFile;
	public int  SmartLevelUpPoints;
	public int  SmartLevelDownPoints;
}

public class Globals
{
	public const string GemSymbol = "‰ ";
	public const string GoldSymbol = "∞ ";
	public const string ResearchSymbol = "~";
	public const string RatingSymbol = "†";
	public const string TrophiesSymbol = "‡";

	public const string HideMenuLayerName = "HideGUI";
	public const string ShowMenuLayerName = "GUI";
	public const string RobotShopLayerName = "RobotShop";
	public const string RobotInfoLayerName = "MyRobotInfo";
	public const string OpponentRobotInfoLayerName = "OpponentInfo";
	public const string DynamicRobotLayerName = "DynamicRobot";

	public static bool isProductionBuild = false;

	public static bool isAppGenuine = true;

	public static Color ResearchBonusColor = new Color (0.9f, 0.44f, 0.0f, 1.0f);
	public static int SelectedRestrictionFight = 0;
	public static eFightCategory FightCategory = eFightCategory.NONE;
	public static eFightResult FightResult = eFightResult.NONE;
	public static eDifficulty FightDifficuty = eDifficulty.EASY;
	public static bool DoOpenNextFight = false;
	public static bool CaptureScreenShot = false;
	public static bool IsLevelRequiredWarningShown = false;

	/// <summary>
	/// Each squad list is created once and exposed by reference through PlayerSquad and
	/// OpponentSquad, so callers add and clear entries on this shared instance rather than on a
	/// copy.
	/// </summary>
	private static List<RobotInfo> m_playerSquad = new List<RobotInfo> ();
	private static List<RobotInfo> m_opponentSquad = new List<RobotInfo> ();

	/// <summary>
	/// Cached toggles used as the fallback when no setting is stored; the getters overwrite them
	/// with whatever storage returns.
	/// </summary>
	private static eToggle m_eMusic = eToggle.ENABLED;
	private static eToggle m_eSFX = eToggle.ENABLED;
	public static float MusicFadeInDuration_GarageScene = 5;
	public static float MusicFadeInDuration_FightScene = 6;
	public static float MusicFadeOutDuration_ExitingFromFightScene = 6;
	public static float MusicFadeOutDuration_ExitingFromGarageScene = 1.5f;
	
	public static float MapScreen_MusicVolume = 0.25f;
	public static float Global_MusicVolume = 0.25f;
	/// <summary>
	/// Static initializers run in declaration order, so this takes 0.25 from Global_MusicVolume
	/// above; later changes to Global_MusicVolume do not reach it.
	/// </summary>
	private static float m_musicVol = Global_MusicVolume;
	private static float m_sfxVol = 1.0f;

	private static eFightType m_eFightType = eFightType.ROUND;
	private static float m_fightTime = 30.0f;//30 seconds
	private static bool m_isLDDevice = true;

	private static int m_iDaysSinceFirstLaunch = 0;

	/// <summary>
	/// Wraps back to 1 whenever a value above 2 is set, so setting 3 after 2 gives 1; values of 2
	/// or less, including 0 and negatives, are stored as given, and the backing field starts at 0
	/// before the first set.
	/// </summary>
	public static int CurrentFightCount {
		get {
			return currentFightCount;
		}
		set {
			currentFightCount = value;

			if (currentFightCount > 2) {
				currentFightCount = 1; 
			}
		}
	}

	/// <summary>
	/// Kept in memory only; neither accessor loads or saves it.
	/// </summary>
	public static int DaysSinceFirstLaunch{
		get{
			return m_iDaysSinceFirstLaunch;
		}
		set{
			m_iDaysSinceFirstLaunch = value;
		}
	}

	private static int currentFightCount = 0;
	// 1<=CurrentFightCount <= 2
	public static float LastRestrictionFightPositionY { set; get; }
	public static float LastPlayedNodePositionY { set; get; }

	public static int WatchVideoGemReward = 4;

	public static bool CheatEnabled = true;

	public static eGenerationType OpenRobotDrawerGeneration = eGenerationType.G_I;

	private const string Key_totalUpgradeCount = "TotalUpgradeCount";
	/// <summary>
	/// Persisted through CustomPlayerPref on every get and set, reading 0 when nothing is stored,
	/// so an increment such as TotalUpgradeCount++ costs one read and one write.
	/// </summary>
	public static int TotalUpgradeCount {
		get {
			return CustomPlayerPref.GetInt (Key_totalUpgradeCount, 0);
		}
		set{
			CustomPlayerPref.SetInt (Key_totalUpgradeCount, value);
		}
	}

	public static int WinStarCount = 0;
	public static int NonLeagueFightWinCount = 0;
	public static int FightCountInSession = 0;
	
	public static int OnLoseUpdradeBuyResearchAFterCount = 0;

	public static string OneSignalPushUserID = "OneSignalPushUserID";

	public static string CurrentBuildVersionNumber{ get; set; }

	/// <summary>
	/// Uses PlayerPrefs directly rather than CustomPlayerPref, and returns the fixed default string
	/// when no version was saved.
	/// </summary>
	public static string SavedBuildVersionNumber {
		get{
			return PlayerPrefs.GetString ("SavedBuildVersionNumber", "1.4.86");
		}
		set{
			PlayerPrefs.SetString ("SavedBuildVersionNumber", value);
		}
	}

	public static List<RobotInfo> PlayerSquad {
		get {
			return m_playerSquad;
		}
	}

	public static List<RobotInfo> OpponentSquad {
		get {
			return m_opponentSquad;
		}
	}

	private static AIParam m_aiParam = null;

	/// <summary>
	/// Creates the parameters lazily on first read with the balanced_easy file and thresholds of
	/// plus and minus 20, then returns that same instance, so changes made through it last for the
	/// rest of the session.
	/// </summary>
	public static AIParam AIParameters {
		get {
			if (m_aiParam == null) {
				m_aiParam = new AIParam ();
				m_aiParam.AIFile = "balanced_easy";
				m_aiParam.SmartLevelUpPoints = 20;
				m_aiParam.SmartLevelDownPoints = -20;
			}

			return m_aiParam;
		}
	}

	/// <summary>
	/// Reads the stored name and parses it back into eToggle, falling back to the cached value's
	/// name when nothing is stored; System.Enum.Parse throws if the stored text is not an eToggle
	/// member name. Setting saves the enum's name, which the getter reverses.
	/// </summary>
	public static eToggle MusicSetting {
		get {
			string _setting = CustomPlayerPref.GetString (key_MusicSetting, m_eMusic.ToString ());
			m_eMusic = (eToggle)System.Enum.Parse (typeof(eToggle), _setting);
			return m_eMusic;
		}
	
		set {
			m_eMusic = value;
			CustomPlayerPref.SetString (key_MusicSetting, m_eMusic.ToString ());
		}
	}

	/// <summary>
	/// Same store-and-parse round trip as MusicSetting, under its own key.
	/// </summary>
	public static eToggle SFXSetting {
		get {
			string _setting = CustomPlayerPref.GetString (key_SfxSetting, m_eSFX.ToString ());
			m_eSFX = (eToggle)System.Enum.Parse (typeof(eToggle), _setting);
			return m_eSFX;
		}

		set {
			m_eSFX = value;
			CustomPlayerPref.SetString (key_SfxSetting, m_eSFX.ToString ());
		}
	}

	/// <summary>
	/// Reads as 0 while music is disabled; the cached volume is kept, so it is used again after
	/// re-enabling unless a volume was stored.
	/// </summary>
	public static float MusicVol {
		get {
			if (MusicSetting == eToggle.ENABLED) {
				m_musicVol = CustomPlayerPref.GetFloat (key_MusicVolume, m_musicVol);
			} else {
				return 0;
			}
			return m_musicVol;
		}
	
		// The volume is saved even while music is disabled, so it takes effect once music is
		// turned back on.
		set {
			m_musicVol = value;
			CustomPlayerPref.SetFloat (key_MusicVolume, m_musicVol);
		}
	}

	/// <summary>
	/// Only two levels exist: 1 when sound effects are enabled and 0 otherwise; no stored volume is
	/// consulted, and there is no setter.
	/// </summary>
	public static float SFXVol {
		get {
			if (SFXSetting == eToggle.ENABLED) {
				m_sfxVol = 1;
			} else {
				m_sfxVol = 0;
			}
			return m_sfxVol;
		}
	}

	public static eFightType FightType {
		get {
			return m_eFightType;
		}
		set {
			m_eFightType = value;
		}
	}

	public static float FightTime {
		get {
			return m_fightTime;
		}
		set {
			m_fightTime = value;
		}
	}

	public static bool IsLDDevice {
		get {
			return m_isLDDevice;
		}
		set {
			m_isLDDevice = value;
		}
	}

	private const string key_MusicSetting = "Music";
	private const string key_SfxSetting = "SFX";
	private const string key_MusicVolume = "_kMusicVolume";

	public const float ExhibitionFightLoseGoldReward = 0.75f;
	public const float ExhibitionFightWinGoldReward = 3.0f;
	public const float QuickFightLoseGoldReward = 0.05f;
	public const float QuickFightWinGoldReward = 0.3f;
	public const float QuickFightRobotStats = 0.7f;
	public const string AppStoreID = "YOUR_APP_STORE_ID";
	public const string GooglePlayPackageName = "com.torrimexsg.ironkill";
	public static string QuickFightRobotName = "redsparrow";

	private static eFightControlType m_controlType = eFightControlType.Joystick;

	/// <summary>
	/// The getter returns Joystick regardless of m_controlType, and the setter saves Joystick
	/// whatever value is passed, so the value Init restores is not visible through this property.
	/// </summary>
	public static eFightControlType FightControlType {

		get{
			return eFightControlType.Joystick;
		}
	
		set{
			m_controlType = eFightControlType.Joystick;
			CustomPlayerPref.SetString("FightControlType", m_controlType.ToString());
		}
	}

	/// <summary>
	/// Any nonzero stored int reads as true; assigning any value stores 1.
	/// </summary>
	public static bool IsNonIncentiveAdsDisabled{
		get{
			if(CustomPlayerPref.GetInt("IsNonIncentiveAdsDisabled",0) == 0)
				return false;
			else
				return true;
		}
		set {
			CustomPlayerPref.SetInt("IsNonIncentiveAdsDisabled",1);
		}
	}

	/// <summary>
	/// Stored with PlayerPrefs, not CustomPlayerPref, as 1 for true and 0 for false.
	/// </summary>
	public static bool IsSessionPlayedOffline{
		get{
			if(PlayerPrefs.GetInt("IsSessionPlayedOffline",0) == 0)
				return false;
			else
				return true;
		}
		set {

			if(value)
				PlayerPrefs.SetInt("IsSessionPlayedOffline",1);
			else
				PlayerPrefs.SetInt("IsSessionPlayedOffline",0);
		}
	}

	/// <summary>
	/// Reads the saved control type into m_controlType, defaulting to Joystick's name; Enum.Parse
	/// throws if the stored text names no eFightControlType member.
	/// </summary>
	public static void Init ()
	{
		m_controlType = (eFightControlType)System.Enum.Parse(typeof(eFightControlType), CustomPlayerPref.GetString("FightControlType", eFightControlType.Joystick.ToString()));
	}
}

/// <summary>
/// Static values with no storage of their own: each starts at false, 0 or an empty string until
/// something sets it, and each property reads or writes its backing field directly.
/// </summary>
public class OnlineFeatures
{
	private static bool m_isRedeemCodeEnabled;
	private static bool m_isAutoAdEnabledOnEvanNode;
	private static bool m_isAutoAdEnabledOnOddNode;

	private static bool m_isRateUsDisable;
	private static bool m_isReducingTrophiesEnabled;
	private static bool m_isRateUsConfirmDisabled;
	private static bool m_isRateUsNode5Disabled;
	private static bool m_isRateUsRewardDisabled;
	private static bool m_isRateUsRewardAndroidDisabled;
	private static string m_rateUsMessageTextIOS = string.Empty;
	private static string m_rateUsMessageTextAndroid = string.Empty;
	
	private static bool m_MoreGamesIOSDisabled;
	private static bool m_MoreGamesAndroidDisabled;
	private static int moreGamesIOSReward;
	private static int moreGamesAndroidReward;
	private static int rateUsRewardIOS;
	private static int rateUsRewardAndroid;
	private static string m_MoreGamesIOSSearchText = string.Empty;
	private static string m_MoreGamesAndroidSearchText = string.Empty;
	private static string gPlusText = string.Empty;
	private static int gPlusReward = 0;
	private static bool isGPlusRewardsDisabled = false;

	private static int moreGamesFrequency;
	public static bool IsRedeemCodeEnabled {
		get {
			return m_isRedeemCodeEnabled;
		}
		set {
			m_isRedeemCodeEnabled = value;
		}
	}

	public static bool IsAutoAdEnabledOnEvanNode {
		get {
			return m_isAutoAdEnabledOnEvanNode;
		}
		set {
			m_isAutoAdEnabledOnEvanNode = value;
		}
	}

	public static bool IsAutoAdEnabledOnOddNode {
		get {
			return m_isAutoAdEnabledOnOddNode;
		}
		set {
			m_isAutoAdEnabledOnOddNode = value;
		}
	}

	public static bool IsRateUsDisable {
		get {
			return m_isRateUsDisable;
		}
		set {
			m_isRateUsDisable = value;
		}
	}

	public static bool IsReducingTrophiesEnabled {
		get {
			return m_isReducingTrophiesEnabled;
		}
		set {
			m_isReducingTrophiesEnabled = value;	
		}
	}

	public static bool IsRateUsConfirmDisabled {
		get {
			return m_isRateUsConfirmDisabled;
		}
		set {
			m_isRateUsConfirmDisabled = value;	
		}
	}

	public static bool IsRateUsNode5Disabled {
		get {
			return m_isRateUsNode5Disabled;
		}
		set {
			m_isRateUsNode5Disabled = value;	
		}
	}

	public static bool IsRateUsRewardDisabled {
		get {
			return m_isRateUsRewardDisabled;
		}
		set {
			m_isRateUsRewardDisabled = value;	
		}
	}

	public static bool IsRateUsRewardAndroidDisabled {
		get {
			return m_isRateUsRewardAndroidDisabled;
		}
		set {
			m_isRateUsRewardAndroidDisabled = value;
		}
	}

	public static string RateUsMessageTextIOS {
		get {
			return m_rateUsMessageTextIOS;
		}
		set {
			m_rateUsMessageTextIOS = value;	
		}
	}
	public static string RateUsMessageTextAndroid {
		get {
			return m_rateUsMessageTextAndroid;
		}
		set {
			m_rateUsMessageTextAndroid = value;	
		}
	}

	public static bool MoreGamesIOSDisabled {
		get {
			return m_MoreGamesIOSDisabled;
		}
		set {
			m_MoreGamesIOSDisabled = value;	
		}
	}
	public static bool MoreGamesAndroidDisabled {
		get {
			return m_MoreGamesAndroidDisabled;
		}
		set {
			m_MoreGamesAndroidDisabled = value;	
		}
	}

	public static string MoreGamesIOSSearchText {
		get {
			return m_MoreGamesIOSSearchText;
		}
		set {
			m_MoreGamesIOSSearchText = value;	
		}
	}
	public static string MoreGamesAndroidSearchText {
		get {
			return m_MoreGamesAndroidSearchText;
		}
		set {
			m_MoreGamesAndroidSearchText = value;	
		}
	}

	public static int MoreGamesIOSReward {
		get {
			return moreGamesIOSReward;
		}
		set {
			moreGamesIOSReward = value;	
		}
	}
	public static int MoreGamesAndroidReward {
		get {
			return moreGamesAndroidReward;
		}
		set {
			moreGamesAndroidReward = value;	
		}
	}
	public static int RateUsRewardIOS {
		get {
			return rateUsRewardIOS;
		}
		set {
			rateUsRewardIOS = value;	
		}
	}
	public static int RateUsRewardAndroid {
		get {
			return rateUsRewardAndroid;
		}
		set {
			rateUsRewardAndroid = value;	
		}
	}

	public static string GPlusText {
		get {
			return gPlusText;
		}
		set {
			gPlusText = value;	
		}
	}

	public static int GPlusReward {
		get {
			return gPlusReward;
		}
		set {
			gPlusReward = value;	
		}
	}

	public static bool GPlusRewardsDisabled {
		get {
			return isGPlusRewardsDisabled;
		}
		set {
			isGPlusRewardsDisabled = value;	
		}
	}

	public static int MoreGamesFrequency {
		get {
			return moreGamesFrequency;
		}
		set {
			moreGamesFrequency = value;	
		}
	}
}
