/*
 * Wraps the Heyzap ad SDK behind static calls that any scene can use. OnEnable starts the SDK and
 * registers three listener delegates. Those listeners set the static interstitial flags, grant the
 * reward that ShowRewardedAd chose once a rewarded video completes, and hide a banner that
 * finishes loading after it is no longer wanted. A daily cap on free videos is kept in
 * CustomPlayerPref under a day key and a counter key; CanWatchFreeVideoAd checks it and
 * ShowRewardedAd raises it.
 */
using UnityEngine;
using Heyzap;

public class CustomHeyzap : MonoBehaviour
{
    /// <summary>
    /// Shared banner options: a position set by ShowBannerAd stays here for every later banner
    /// until it is changed again.
    /// </summary>
    private static HZBannerShowOptions m_BannerShowOption = new HZBannerShowOptions();

    /// <summary>
    /// Only show, hide, failed, available and fetch_failed change state, and every one of them
    /// except available clears isAvaiableInterstitial, so a shown ad must be fetched again before
    /// it reads as available.
    /// </summary>
    private Heyzap.HZInterstitialAd.AdDisplayListener CallBackInterstitialAd = delegate(string adState, string adTag)
    {

        if (adState.Equals("show"))
        {
            isInterstitialVisible = true;
            isAvaiableInterstitial = false;
        }
        if (adState.Equals("hide"))
        {
            isInterstitialVisible = false;
            isAvaiableInterstitial = false;
        }
        if (adState.Equals("click"))
        {
        }
        if (adState.Equals("failed"))
        {
            isAvaiableInterstitial = false;
        }
        if (adState.Equals("available"))
        {
            isAvaiableInterstitial = true;
        }
        if (adState.Equals("fetch_failed"))
        {
            isAvaiableInterstitial = false;
        }
        if (adState.Equals("audio_starting"))
        {
        }
        if (adState.Equals("audio_finished"))
        {
        }
    };
    
   
    /// <summary>
    /// Only the two result states act, and both reset m_rewardType, so the pending reward is used
    /// at most once per ShowRewardedAd call.
    /// </summary>
    private Heyzap.HZIncentivizedAd.AdDisplayListener CallBackRewardedVideoAd = delegate(string adState, string adTag)
    {

        if (adState.Equals("show"))
        {
        }
        if (adState.Equals("hide"))
        {
        }
        if (adState.Equals("click"))
        {
        }
        if (adState.Equals("failed"))
        {
        }
        if (adState.Equals("available"))
        {
        }
        if (adState.Equals("fetch_failed"))
        {
        }
        if (adState.Equals("audio_starting"))
        {
        }
        if (adState.Equals("audio_finished"))
        {
        }
        if (adState.Equals("incentivized_result_complete"))
        {
            // The reward kind was stored by ShowRewardedAd just before the ad was shown; None
            // grants nothing.
            if (m_rewardType == eAdRewardType.Energy)
            {
                EnergyRefillPopUp.GrantBatteryEnergy();
            }
            else if (m_rewardType == eAdRewardType.Gems)
            {
                MenuController.GrantGems(Globals.WatchVideoGemReward);
            }
            m_rewardType = eAdRewardType.None;
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            m_rewardType = eAdRewardType.None;
        }
    };

    private Heyzap.HZBannerAd.AdDisplayListener CallBackBannerAd = delegate(string adState, string adTag)
    {
        if (adState == "loaded")
        {
            Debug.Log("Do something when the banner ad is loaded : " + m_ShowBanner);
            // A banner can finish loading after HideBannerAd or DestroyBannerAd has cleared
            // m_ShowBanner, so it is hidden here to honour that later request.
            if (!m_ShowBanner)
                HideBannerAd();
        }
        if (adState == "error")
        {
        }
        if (adState == "click")
        {
        }
    };
    private static eAdRewardType m_rewardType = eAdRewardType.None;
    public static bool isInterstitialVisible = false;
    public static bool isAvaiableInterstitial = false;
    public static bool isAvaiableRewardedVideo = false;
    private static bool m_ShowBanner = false;
    
    /// <summary>
    /// Daily cap checked by CanWatchFreeVideoAd against the stored counter.
    /// </summary>
    private static int m_MaxFreeGemsVideoCount = 10;

    /// <summary>
    /// Key to Store the Current Day
    /// </summary>
    private static string KEY_CURRENT_DAY = "currentDay";

    /// <summary>
    /// Key to Stored the number of Free Gems video watched for the day
    /// </summary>
    private static string KEY_FREE_GEMS_VIDEO_COUNT = "FreeGemsVideoCount";

    public static int MaxFreeGemsVideoCount
    {
        get { return m_MaxFreeGemsVideoCount; }
    }

    public static string FREE_GEMS_VIDEO_COUNT
    {
        get { return KEY_FREE_GEMS_VIDEO_COUNT; }
    }

    void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
        
        m_BannerShowOption.Position = HZBannerShowOptions.POSITION_BOTTOM;
        
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZInterstitialAd.SetDisplayListener(CallBackInterstitialAd);
        HZIncentivizedAd.SetDisplayListener(CallBackRewardedVideoAd);
        HZBannerAd.SetDisplayListener(CallBackBannerAd);
    }
    /// <summary>
    /// When the stored value differs from today's day of the month, the counter is reset to 0 and
    /// the video is allowed; otherwise the video is allowed only while the count is below the cap.
    /// Example: stored day 14 and today 15 resets the counter and returns true; on the same day, a
    /// count of 10 against a cap of 10 returns false.
    /// </summary>
    public static bool CanWatchFreeVideoAd()
    {
        System.DateTime today = System.DateTime.Now;

        //Reset the day
        if(CustomPlayerPref.GetInt(KEY_CURRENT_DAY, 0) != today.Day)
        {
            CustomPlayerPref.SetInt(KEY_CURRENT_DAY, today.Day);
            CustomPlayerPref.SetInt(KEY_FREE_GEMS_VIDEO_COUNT, 0);
            
            return true;
        }
        else
        {
            //Check if the free gems count was below max count
            if(CustomPlayerPref.GetInt(KEY_FREE_GEMS_VIDEO_COUNT, 0) < m_MaxFreeGemsVideoCount)
                return true;
        }

        return false;
    }

    public static void FetchInterstitialAd()
    {
        HZInterstitialAd.Fetch();
    }

    public static bool InterstitialAdAvailable()
    {
        // Posts a requested event with the current network status on every call, before asking the
        // SDK; the two video checks below follow the same pattern.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("interstitial_ad_v2", "global", "requested", Utility.NetworkStatus, 0);
        return HZInterstitialAd.IsAvailable();
    }

    public static void FetchVideoAd()
    {
        HZVideoAd.Fetch();
    }

    public static bool VideoAdAvailable()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("non_incentive_ad_v2", "global", "requested", Utility.NetworkStatus, 0);
        return HZVideoAd.IsAvailable();
    }

    public static bool RewardedVideoAdAvailable()
    {
       CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "requested", Utility.NetworkStatus, 0);
        return HZIncentivizedAd.IsAvailable();
    }

    public static void ShowInterstitialAd()
    {
        HZInterstitialAd.Show();
    }

    public static void ShowVideoAd()
    {
        HZVideoAd.Show();
    }

    /// <summary>
    /// The reward type must be stored before Show so the rewarded listener knows what to grant; the
    /// free video counter is raised here at show time, before any result arrives.
    /// </summary>
    public static void ShowRewardedAd(eAdRewardType rewardType)
    {
        m_rewardType = rewardType;
        HZIncentivizedAd.Show();
        CustomPlayerPref.SetInt(KEY_FREE_GEMS_VIDEO_COUNT, CustomPlayerPref.GetInt(KEY_FREE_GEMS_VIDEO_COUNT, 0) + 1);
    }

    public static void ShowBannerAd(string options = "")
    {
        // Nothing happens when non-incentive ads are disabled; an empty options string keeps the
        // last position used.
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            if (!string.IsNullOrEmpty(options))
                m_BannerShowOption.Position = options;
            // Set before showing so that the loaded listener does not hide this banner.
            m_ShowBanner = true;
            HZBannerAd.ShowWithOptions(m_BannerShowOption);
        }
    }

    public static void HideBannerAd()
    {
        // Clearing the flag also makes the banner listener hide a banner that is still loading.
        m_ShowBanner = false;
        HZBannerAd.Hide();
    }

    public static void DestroyBannerAd()
    {
        m_ShowBanner = false;
        HZBannerAd.Destroy();
    }
}
