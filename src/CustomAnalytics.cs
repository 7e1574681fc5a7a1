/*
 * Holds the string labels used to tag analytics events and sends each event to two backends at
 * once: a GameAnalytics design event and a Unity Analytics custom event. Callers choose a subtype
 * constant and a reason or upgrade string, then pass them to one of the two posting methods. Both
 * methods do nothing unless Globals.isAppGenuine is true. The reason and upgrade labels are public
 * static fields rather than constants, so any code can reassign them at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Analytics;

public class CustomAnalytics
{
    /// <summary>
    /// Subtype constants are meant for the first segment (event_st1). Changing a value changes the
    /// keys and parameters reported to both backends.
    /// </summary>
    public const string SUBTYPE_FIRST_PURCHASE_REASON = "first_purchase_reason_v2";
    public const string SUBTYPE_REPEAT_PURCHASE_REASON = "repeat_purchase_reason_v2";
    public const string SUBTYPE_ITEM_TRACKING = "item_tracking_v2";
    public const string SUBTYPE_FIRST_PURHCASE_TIME = "first_purchase_time_v2";
    public const string SUBTYPE_REPEAT_PURCHASE_TIME = "repeat_purchase_time_v2";
    public const string SUBTYPE_FIGHT_TYPE_LEAGUE = "fight_type_league_fight_v2";
    public const string SUBTYPE_FIGHT_TYPE_EVENT = "fight_type_event_fight_v2";
    public const string SUBTYPE_FIGHT_TYPE_RESTRICED = "fight_type_restricted_fight_v2";
    public const string SUBTYPE_FIGHT_TYPE_EXHIBITION = "fight_type_exhibition_fight_v2";
    public const string SUBTYPE_FIGHT_TYPE_PVP = "fight_type_pvp_fight_v2";
    public const string SUBTYPE_LEAGUE_NODE_INFO = "league_node_info_v2";
    public const string SUBTYPE_PROGRESSION_TIME = "progression_time_v2";
    public const string SUBTYPE_GEM_SPEND = "gem_spend_v2";
    public const string SUBTYPE_GOLD_SPEND = "gold_spend_v2";
    public const string SUBTYPE_GEM_EARNED = "gem_earned_v2";
    public const string SUBTYPE_GOLD_EARNED = "gold_earned_v2";
    public const string SUBTYPE_FTUE = "first_time_user_experience_v2";
    public const string SUBTYPE_MISCELLANEOUS_EVENTS = "miscellaneous_events_v2";
    public const string SUBTYPE_USER_ACTIVITY_CLICKS = "user_activity_clicks_v2";
    public const string SUBTYPE_IAP_DISTRIBUTION = "iap_distribution_v2";
    public const string SUBTYPE_REDEEM_CODE_ANALYSIS = "redeem_code_analysis_v2";
    public const string SUBTYPE_EVENT_REWARD_ANALYSIS = "event_reward_analysis_v2";
    public const string SUBTYPE_FIRST_VG_PRCHASE_TIME = "first_vg_purchase_time_v2";
    public const string SUBTYPE_AD_TRACKING = "ad_tracking_v2";
    public const string SUBTYPE_NON_INCENTIVE_AD = "non_incentive_ad_v2";
    public const string SUBTYPE_INCENTIVE_AD = "incentive_ad_v2";
    public const string SUBTYPE_INTERSTITIAL_AD = "interstitial_ad_v2";
    public const string SUBTYPE_RATE_US = "rate_us_v2";
    public const string SUBTYPE_DAILY_LOGIN_BONUS = "daily_login_bonus_v2";
    public const string SUBTYPE_DAILY_ENGAGEMENT_BONUS = "daily_engagement_bonus_v2";
    public const string SUBTYPE_DYNAMIC_ROBOT_PACK_IMP = "Dynamic_robotpack_impression_v2";
    public const string SUBTYPE_DYNAMIC_ROBOT_PACK_IAP = "Dynamic_robotpack_IAP_v2";
    public const string SUBTYPE_SINGLE_DYNAMIC_ROBOT_IAP = "Single_Dynamic_robot_IAP";

    /// <summary>
    /// These four fields start as string.Empty. If one is passed before it is assigned, its segment
    /// comes out empty, as in "gem_spend_v2::x".
    /// </summary>
    public static string PURCHASE_REASON_ST1 = string.Empty;
    public static string PURCHASE_REASON_ST2 = string.Empty;
    public static string PURCHASE_REASON_ST3 = string.Empty;
    public static string PURCHASE_REASON_N = string.Empty;

    /// <summary>
    /// Purchase-reason labels, typically used as the second segment of a purchase event.
    /// </summary>
    public static string PURCHASE_REASON_BUY_ROBOT_VIA_GOLD = "buy_robot_via_gold";
    public static string PURCHASE_REASON_BUY_ROBOT_VIA_GEMS = "buy_robot_via_gems";
    public static string PURCHASE_REASON_BUY_ROBOT_VIA_OneTimeDeal = "buy_robot_via_oneTimeDeal";
    public static string PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD = "buy_upgrade_via_gold";
    public static string PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS = "buy_upgrade_via_gems";
    public static string PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GOLD = "buy_support_card_via_gold";
    public static string PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GEMS = "buy_support_card_via_gems";
    public static string PURCHASE_REASON_SKIP_ROBOT_DELIVERY = "skip_robot_delivery";
    public static string PURCHASE_REASON_SKIP_UPGRADE_DELIVERY = "skip_upgrade_delivery";
    public static string PURCHASE_REASON_SKIP_SUPPORTCARD_DELIVERY = "skip_supportcard_delivery";
    public static string PURCHASE_REASON_SKIP_MISSION = "skip_mission";
    public static string PURCHASE_REASON_BUY_ENERGY = "buy_energy";
    public static string PURCHASE_REASON_BUY_BUFF = "buy_buff";
    public static string PURCHASE_REASON_BUY_STARTERPACK = "buy_starterpack";

    /// <summary>
    /// Upgrade labels, one per upgradeable stat plus a full upgrade. GET_BOSS_BONUS starts empty
    /// like the ST fields.
    /// </summary>
    public static string HEALTH_UPGRADE = "health_upgrade";
    public static string LA_UPGRADE = "light_damage_upgrade";
    public static string HA_UPGRADE = "heavy_damage_upgrade";
    public static string CH_UPGRADE = "critical_hit_upgrade";
    public static string SPEED_UPGRADE = "speed_upgrade";
    public static string RD_UPGRADE = "revenge_damage_upgrade";
    public static string BLOCK_UPGRADE = "block_defence_upgrade";
    public static string FULL_UPGRADE = "full_upgrade";
    public static string GET_BOSS_BONUS = string.Empty;

    /// <summary>
    /// Joins the four strings with colons to build the GameAnalytics key. For example,
    /// ("gem_spend_v2", "buy_energy", "lvl3", "x", 5) gives "gem_spend_v2:buy_energy:lvl3:x" with
    /// value 5.
    /// </summary>
    public static void PostCustomEvent_ST1_ST2_ST3_N_V(string event_st1, string event_st2, string event_st3, string event_name, int event_value = 0)
    {
        // Returns before any backend call, so neither service gets the event.
        if (!Globals.isAppGenuine)
        {
            return;
        }
        StringBuilder strKey = new StringBuilder(event_st1);
        strKey.Append(":");
        strKey.Append(event_st2);
        strKey.Append(":");
        strKey.Append(event_st3);
        strKey.Append(":");
        strKey.Append(event_name);

        // event_value becomes the design event's numeric value. It defaults to 0 when omitted.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strKey.ToString(), event_value);
        
        // Unity Analytics uses event_name alone as its event name, and the segments and value go
        // in as parameters. Events that differ only in st1 to st3 therefore share one name there.
        string eventName = event_name;
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("event_data 1", event_st1);
        analyticsParams.Add("event_data 2", event_st2);
        analyticsParams.Add("event_data 3", event_st3);
        analyticsParams.Add("event_value ", event_value);

        Analytics.CustomEvent(eventName, analyticsParams);
    }

    /// <summary>
    /// Two-segment variant of the method above. ("rate_us_v2", "shown", "x") gives the key
    /// "rate_us_v2:shown:x", and no "event_data 3" parameter is sent.
    /// </summary>
    public static void PostCustomEvent_ST1_ST2_N_V(string event_st1, string event_st2, string event_name, int event_value = 0)
    {
        if (!Globals.isAppGenuine)
        {
            return;
        }
        StringBuilder strKey = new StringBuilder(event_st1);
        strKey.Append(":");
        strKey.Append(event_st2);
        strKey.Append(":");
        strKey.Append(event_name);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strKey.ToString(), event_value);
        
        string eventName = event_name;
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("event_data 1", event_st1);
        analyticsParams.Add("event_data 2", event_st2);
        analyticsParams.Add("event_value ", event_value);

        Analytics.CustomEvent(eventName, analyticsParams);
    }

}
