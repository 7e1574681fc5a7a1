/*
 * Keeps a robot's ability point total and mirrors it to an optional progress bar as a fraction of
 * the maximum. Increases are quadrupled in tutorial fights and capped at MaxAbilityPoints,
 * decreases ignore negative amounts, and each change or Reset refreshes the bar.
 */
using UnityEngine;

public class AbilityManager : PlayMotionBehaviour 
{
	public UIProgressBar AbilityBar;

	private float m_fAbilityPoints = 0.0f;
	private float m_fMaxAbilityPoints = 100.0f;
		
	protected override void Awake()
	{
		base.Awake();

	}
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
		UpdateAbilityBar();
	}
	
	// Update is called once per frame
	protected override void Update() 
	{
		base.Update();
	}
	
	
	public float AbilityPoints
	{
		get { return m_fAbilityPoints; }
	}
	
	public float MaxAbilityPoints
	{
		get { return m_fMaxAbilityPoints;}
		set { m_fMaxAbilityPoints = value; }
	}
	
	public void ReduceAbilityPoints(float points)
	{
		// A negative amount becomes zero so this call can never add points; no lower bound is
		// applied to the total.
		if(points < 0)
		{	
			points = 0;
		}
		
		m_fAbilityPoints -= points;
		
		UpdateAbilityBar();
	}
	
	public void IncreaseAbilityPoints(float points)
	{
        if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
        {
            // In a tutorial fight 5 points become 20 before the cap is applied.
            points *= 4.0f;
        }

		m_fAbilityPoints += points;
		
		// If the increased points exceed max value, set it to max value
		if(m_fAbilityPoints > m_fMaxAbilityPoints)
		{	
			m_fAbilityPoints = m_fMaxAbilityPoints;
		}
		
		UpdateAbilityBar();
	}
	
	public void Reset()
	{
		m_fAbilityPoints = 0.0f;
		
		UpdateAbilityBar();
	}
	
	private void UpdateAbilityBar()
	{
		if(AbilityBar != null)
		{
			// The bar takes a fraction, so 40 of 100 points gives 0.4.
			AbilityBar.Value = m_fAbilityPoints/m_fMaxAbilityPoints;
		}
	}
}
