// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; events are kept in a list a test can read.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
	}

	public static class Analytics
	{
		public class SentEvent
		{
			public string Name;
			public Dictionary<string, object> Data;
		}

		public static readonly List<SentEvent> SentEvents = new List<SentEvent>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			SentEvents.Add(new SentEvent { Name = customEventName, Data = eventData == null ? null : new Dictionary<string, object>(eventData) });
			return AnalyticsResult.Ok;
		}
	}
}
