using UnityEngine;

/// <summary>
/// The other name of TorriMexAB: PlayMotionAB.mainBundle is TorriMexAB.mainBundle.
/// </summary>
public class PlayMotionAB : TorriMexAB
{
}
