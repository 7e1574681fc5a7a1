using UnityEngine;

/// <summary>
/// A missile effect that rides on the firing bone until MissileOff turns it off.
/// </summary>
public class MissileEffect : MonoBehaviour
{
	public void turnOff()
	{
		Destroy(gameObject);
	}
}
