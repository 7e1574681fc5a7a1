using UnityEngine;

/// <summary>
/// An ability effect that lasts while its animation state plays; AbilityTriggerStepOff calls Off
/// at the end of the state.
/// </summary>
public class EffectAbilitiesSteps : MonoBehaviour
{
	public void Off()
	{
		Destroy(gameObject);
	}
}
