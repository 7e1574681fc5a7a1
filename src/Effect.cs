using UnityEngine;

/// <summary>
/// A spawned effect that plays until it is turned off (AnimEventListner Off / SwitchOffTrails).
/// </summary>
public class Effect : MonoBehaviour
{
	public void turnOff()
	{
		Destroy(gameObject);
	}
}
