// Replacement for the EZ GUI asset: UIManager, the EZ GUI input manager (settings the game writes; the host sends input to controls itself).
using System;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE
	{
		None,
		Momentary,
		Continuous
	}

	public bool disableMultiTouch;

	private static UIManager s_instance;
	private RAY_ACTIVE_STATE m_rayActive = RAY_ACTIVE_STATE.None;

	/// <summary>The scene's UIManager; one is made when there is none.</summary>
	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	public RAY_ACTIVE_STATE RayActive
	{
		get { return m_rayActive; }
		set { m_rayActive = value; }
	}

	private void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	private void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}
}
