// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics, GA_Resource, GA_Progression): keeps every event it is sent, as one text line each, in GameAnalytics.SentEvents for tests to read.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GA_Resource
	{
		public enum GAResourceFlowType
		{
			GAResourceFlowTypeSource,
			GAResourceFlowTypeSink
		}
	}

	public class GA_Progression
	{
		public enum GAProgressionStatus
		{
			GAProgressionStatusComplete
		}
	}

	public class GameAnalytics : MonoBehaviour
	{
		// e.g. "resource:GAResourceFlowTypeSource:GOLD:100:GOLD:League Fight Reward", "design:some_key:1", "progression:GAProgressionStatusComplete:a:b:c:5".
		public static readonly List<string> SentEvents = new List<string>();

		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			SentEvents.Add(string.Join(":", "resource", flowType.ToString(), currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId));
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			SentEvents.Add(string.Join(":", "design", eventName, eventValue.ToString(CultureInfo.InvariantCulture)));
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
		{
			SentEvents.Add(string.Join(":", "progression", status.ToString(), progression01, progression02, progression03, score.ToString(CultureInfo.InvariantCulture)));
		}
	}
}
