using UnityEngine;

/// <summary>
/// The "Spotlight" child of the special-move light effect. It waits disabled; SwitchOffLight
/// enables it, and it then fades the light out over fadeTime seconds and removes the whole light
/// effect (its parent).
/// </summary>
public class LightFadeOut : MonoBehaviour
{
	public float fadeTime = 0.5f;

	private float m_intensity = 1f;

	void Awake()
	{
		// Starts switched off whatever the prefab says; only SwitchOffLight turns it on.
		enabled = false;
	}

	void Update()
	{
		m_intensity -= Time.deltaTime / Mathf.Max(0.01f, fadeTime);
		if (m_intensity <= 0f)
		{
			m_intensity = 0f;
			enabled = false;
			Destroy(transform.parent != null ? transform.parent.gameObject : gameObject);
		}
	}
}
