using UnityEngine;

/// <summary>
/// Base of the game's behaviours (PlayMotionBehaviour is the same class under its other name).
/// Subclasses override Awake, Start, Update and OnDisable and call the base first. DeltaTime is
/// the real time of the last frame, so effects and counters keep moving while Time.timeScale is
/// slowed or 0 (pause, slow motion).
/// </summary>
public class TorriMexBehaviour : MonoBehaviour
{
	public const int ZERO_I = 0;
	public const int SEVEN_I = 7;

	/// <summary>
	/// A frame longer than this (a load, a stall) counts as this long, as Unity caps its own
	/// delta time.
	/// </summary>
	private const float MAX_DELTA_TIME = 1f / 3f;

	// Shared by all behaviours: the real time at which the current frame was first seen, and the
	// real time between it and the frame before.
	private static float m_frameRealTime = -1f;
	private static float m_deltaTime = 0f;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		UpdateDeltaTime();
	}

	protected virtual void OnDisable()
	{
	}

	public float DeltaTime
	{
		get
		{
			UpdateDeltaTime();
			return m_deltaTime;
		}
	}

	/// <summary>
	/// The real-time clock moves once per frame, so the first reader in a frame takes the step
	/// from the frame before; later readers in the same frame get the same value.
	/// </summary>
	private static void UpdateDeltaTime()
	{
		float now = Time.realtimeSinceStartup;
		if (now == m_frameRealTime)
		{
			return;
		}

		if (m_frameRealTime < 0f || now < m_frameRealTime)
		{
			m_deltaTime = 0f;
		}
		else
		{
			m_deltaTime = Mathf.Min(now - m_frameRealTime, MAX_DELTA_TIME);
		}
		m_frameRealTime = now;
	}
}
