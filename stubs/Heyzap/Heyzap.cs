// Stand-in for the Heyzap ads SDK (Heyzap.HeyzapAds, HZInterstitialAd, HZVideoAd, HZIncentivizedAd, HZBannerAd): an ad is always available, shows at once and reports that it completed through the display listener the game set.
using System;
using System.Collections.Generic;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int options)
		{
		}

		public static void ShowMediationTestSuite()
		{
		}
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_BOTTOM = "bottom";
		public string Position { get; set; } = POSITION_BOTTOM;
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		private static AdDisplayListener m_listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			m_listener = listener;
		}

		public static void Fetch()
		{
			if (m_listener != null)
				m_listener("available", "default");
		}

		public static bool IsAvailable()
		{
			// Always true in this stub, whereas the Heyzap SDK reports whether an ad has been
			// fetched and is ready to show.
			return true;
		}

		public static void Show()
		{
			if (m_listener != null)
			{
				m_listener("show", "default");
				m_listener("hide", "default");
			}
		}
	}

	public class HZVideoAd
	{
		public static void Fetch()
		{
		}

		public static bool IsAvailable()
		{
			return true;
		}

		/// <summary>
		/// Empty in this stub: nothing plays, unlike the Heyzap SDK, which shows a fetched video.
		/// </summary>
		public static void Show()
		{
		}
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		private static AdDisplayListener m_listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			m_listener = listener;
		}

		public static bool IsAvailable()
		{
			return true;
		}

		// The video plays to its end at once: show, completed, hide.
		public static void Show()
		{
			if (m_listener != null)
			{
				m_listener("show", "default");
				m_listener("incentivized_result_complete", "default");
				m_listener("hide", "default");
			}
		}
	}

	public class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		private static AdDisplayListener m_listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			m_listener = listener;
		}

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			if (m_listener != null)
				m_listener("loaded", "default");
		}

		public static void Hide()
		{
		}

		public static void Destroy()
		{
		}
	}
}
