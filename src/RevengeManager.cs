/*
 * Keeps a revenge point total capped at a settable maximum and flags when the cap is reached.
 * After each change it shows total divided by maximum on an optional progress bar.
 */
using UnityEngine;

public class RevengeManager : PlayMotionBehaviour
{
	public UIProgressBar RevengeBar;

	/// <summary>
	/// Tutorial fights multiply gained points by this, so 5 becomes 30.
	/// </summary>
	private const float TUTORIAL_FIGHT_MULTIPLIER = 6;

    // Cache
	private float m_fRevengePoints = 0.0f;
	private bool m_isBarFull = false;
	private float m_fMaxRevengePoints = 100.0f;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		UpdateRevengeBar();
	}

	protected override void Update()
	{
		base.Update();
	}

	public float RevengePoints
	{
		get { return m_fRevengePoints; }
	}

	public float MaxRevengePoints
	{
		get { return m_fMaxRevengePoints; }
		set { m_fMaxRevengePoints = value; }
	}

	public bool IsBarFull
	{
		get { return m_isBarFull; }
	}
	
	public void ReduceRevengePoints(float points)
	{
		// Negative amounts count as zero, and any call clears the full flag, even a zero
		// reduction.
		if (points < 0f)
		{
			points = 0f;
		}
		m_fRevengePoints -= points;
		m_isBarFull = false;
		UpdateRevengeBar();
	}

	public void IncreaseRevengePoints(float points)
	{
		// SPECIAL CASE FOR TUTORIAL
		if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
		{
			points *= TUTORIAL_FIGHT_MULTIPLIER;
		}
		
		m_fRevengePoints += points;
		// The full flag is set when the total reaches or goes over the maximum.
		if (m_fRevengePoints >= m_fMaxRevengePoints)
		{
			m_fRevengePoints = m_fMaxRevengePoints;
			m_isBarFull = true;
		}
		UpdateRevengeBar();
	}

	public void Reset()
	{
		m_fRevengePoints = 0;
		m_isBarFull = false;
		UpdateRevengeBar();
	}

	private void UpdateRevengeBar()
	{
		if (RevengeBar != null)
		{		
			// Fill fraction: 25 of 100 gives 0.25.
			RevengeBar.Value = m_fRevengePoints / m_fMaxRevengePoints;
		}
	}
}
