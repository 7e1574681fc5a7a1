// Stand-in for the OneSignal push SDK (global OneSignal class): keeps the tags it is sent in OneSignal.Tags for tests to read; the device has no push service, so the ids answer a fixed local player id and no push token.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal : MonoBehaviour
{
	public enum OSInFocusDisplayOption
	{
		Notification
	}

	public class UnityBuilder
	{
		public string appID;
		public OSInFocusDisplayOption displayOption;

		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
		{
			displayOption = display;
			return this;
		}

		public void EndInit()
		{
			Initialized = true;
		}
	}

	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
	public static string PlayerId = "local-onesignal-player";
	public static bool Initialized;

	public static UnityBuilder StartInit(string appID)
	{
		UnityBuilder builder = new UnityBuilder();
		builder.appID = appID;
		return builder;
	}

	public static void IdsAvailable(IdsAvailableCallback callback)
	{
		if (callback != null)
			callback(PlayerId, null);
	}

	public static void SendTag(string key, string value)
	{
		Tags[key] = value;
	}

	public static void SendTags(Dictionary<string, string> tags)
	{
		foreach (KeyValuePair<string, string> tag in tags)
			Tags[tag.Key] = tag.Value;
	}
}
