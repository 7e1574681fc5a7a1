using UnityEngine;

/// <summary>
/// An ability effect with a lifetime: AbilityEffectDuration(seconds) makes it remove itself after
/// that much game time. A duration of 0 or less keeps it until the ability effects are killed.
/// </summary>
public class EffectAbilities : MonoBehaviour
{
	private float m_timeLeft;
	private bool m_bIsTimed;

	public void AbilityEffectDuration(float duration)
	{
		m_bIsTimed = duration > 0f;
		m_timeLeft = duration;
	}

	void Update()
	{
		if (!m_bIsTimed)
			return;

		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
		{
			m_bIsTimed = false;
			Destroy(gameObject);
		}
	}
}
