using UnityEngine;
using System;

/// <summary>
/// Loads the robots, their animation clips and the cameras either from the downloaded asset
/// bundle or, when bundles are off, from Resources. This build ships no bundles, so the splash
/// goes straight to the menu and every load reads Resources.
/// </summary>
public class CustomResources
{
	public static bool UseAssetsBundle = false;

	public static UnityEngine.Object Load(string path, Type type, AssetBundle bundle)
	{
		// The bundle is only filled by the splash download, which runs when UseAssetsBundle is
		// on; without it the asset comes from Resources under the same path.
		return Resources.Load(path, type);
	}

	public static UnityEngine.Object Load(string path, AssetBundle bundle)
	{
		return Resources.Load(path);
	}
}
