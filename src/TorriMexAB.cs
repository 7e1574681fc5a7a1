using UnityEngine;

/// <summary>
/// The game's asset bundle (PlayMotionAB is the same class under its other name). The splash
/// fills mainBundle when CustomResources.UseAssetsBundle is on; CustomResources.Load reads it.
/// </summary>
public class TorriMexAB
{
	public static AssetBundle mainBundle = null;
}
