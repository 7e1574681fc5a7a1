using UnityEngine;
using System;

/// <summary>
/// Small helpers shared by the screens: layer switching (the "GUI" layer is drawn, "HideGUI" is
/// not), child look-ups, time and price formatting, the network check and the AI file name.
/// </summary>
public class Utility
{
	/// <summary>Gems charged per started minute of a delivery or upgrade that is skipped.</summary>
	private const int SECONDS_PER_GEM = 60;

	/// <summary>Gold that one gem is worth when a gold price is paid in gems.</summary>
	private const int GOLD_PER_GEM = 100;

	public static bool NetworkAvailability
	{
		get
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}

	/// <summary>The connection as an analytics label: "wifi", "carrier" or "offline".</summary>
	public static string NetworkStatus
	{
		get
		{
			switch (Application.internetReachability)
			{
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return "wifi";
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					return "carrier";
				default:
					return "offline";
			}
		}
	}

	public static void ChangeLayersRecursively(Transform trans, string layerName)
	{
		ChangeLayersRecursively(trans, LayerMask.NameToLayer(layerName));
	}

	public static void ChangeLayersRecursively(Transform trans, int layer)
	{
		if (trans == null)
		{
			return;
		}

		trans.gameObject.layer = layer;
		for (int i = 0; i < trans.childCount; i++)
		{
			ChangeLayersRecursively(trans.GetChild(i), layer);
		}
	}

	/// <summary>
	/// Searches the whole hierarchy under root (root excluded) for a child with that name, depth
	/// first; a name missing from the hierarchy is looked up as a direct child.
	/// </summary>
	public static Transform FindTransform(Transform root, string name)
	{
		Transform found = FindInChildren(root, name);
		if (found == null && root != null)
		{
			found = root.Find(name);
		}
		return found;
	}

	private static Transform FindInChildren(Transform parent, string name)
	{
		if (parent == null)
		{
			return null;
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}

			Transform found = FindInChildren(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void DisableObjectWithName(Transform root, string name)
	{
		SetActiveWithName(root, name, false);
	}

	public static void EnableObjectWithName(Transform root, string name)
	{
		SetActiveWithName(root, name, true);
	}

	/// <summary>Sets every object under root (root excluded) with that name active or not.</summary>
	private static void SetActiveWithName(Transform parent, string name, bool active)
	{
		if (parent == null)
		{
			return;
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				child.gameObject.SetActive(active);
			}
			SetActiveWithName(child, name, active);
		}
	}

	/// <summary>
	/// The gem price of skipping that many seconds: one gem per started minute, so a 10 s
	/// delivery costs 1 gem and nothing left costs nothing.
	/// </summary>
	public static int ConvertTimeToGems(int seconds)
	{
		if (seconds <= 0)
		{
			return 0;
		}
		return (seconds + SECONDS_PER_GEM - 1) / SECONDS_PER_GEM;
	}

	/// <summary>The gem price of a gold amount, rounded up.</summary>
	public static int ConvertGoldToGems(int gold)
	{
		if (gold <= 0)
		{
			return 0;
		}
		return (gold + GOLD_PER_GEM - 1) / GOLD_PER_GEM;
	}

	/// <summary>
	/// A countdown: "1:05:09" with hours, "05:09" without; time already past shows "00:00".
	/// </summary>
	public static string FormatTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		int hours = seconds / 3600;
		int minutes = (seconds % 3600) / 60;
		int secs = seconds % 60;
		if (hours > 0)
		{
			return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
		}
		return string.Format("{0:00}:{1:00}", minutes, secs);
	}

	/// <summary>
	/// A duration in its two largest units: "2d 3h", "1h 30m", "4m 10s", "10s".
	/// </summary>
	public static string FormatTimeEx(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		int days = seconds / 86400;
		int hours = (seconds % 86400) / 3600;
		int minutes = (seconds % 3600) / 60;
		int secs = seconds % 60;
		if (days > 0)
		{
			return days + "d " + hours + "h";
		}
		if (hours > 0)
		{
			return hours + "h " + minutes + "m";
		}
		if (minutes > 0)
		{
			return minutes + "m " + secs + "s";
		}
		return secs + "s";
	}

	/// <summary>
	/// The AI file for a fight: "tutorial" for the tutorial, otherwise the balanced AI at the
	/// difficulty, e.g. "balanced_easy".
	/// </summary>
	public static string AIFile(eFightType fightType, eDifficulty difficulty)
	{
		if (fightType == eFightType.TUTORIAL)
		{
			return "tutorial";
		}
		return "balanced_" + difficulty.ToString().ToLower();
	}
}
