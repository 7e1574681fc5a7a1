/*
 * Sets the _GrayScale and _Opacity shader floats. Renderer.material gives this object its own
 * material copy, so other objects sharing the material are not affected.
 */
using UnityEngine;

public class GrayScale : MonoBehaviour 
{
	private Renderer m_renderer;

	void Awake()
	{
		m_renderer = GetComponent<Renderer>();
	}

	public void ChangeGrayScale(float value)
	{
		m_renderer.material.SetFloat("_GrayScale", value);
	}

	public void ChangeOpacityScale(float value)
	{
		m_renderer.material.SetFloat("_Opacity", value);
	}
}
