using UnityEngine;

/// <summary>
/// One entry of the EffectManager table, and the record AnimEventListner keeps of a spawned
/// effect: the effect's name, the bone it spawns on by default, the prefab it is made from, whether
/// it follows the bone, and the spawned object.
/// </summary>
public class EffectType
{
	public string effectName;
	public string boneReference = string.Empty;
	public GameObject assetBundleReference;
	public bool attach = true;
	public GameObject reference_LOD0;
}
