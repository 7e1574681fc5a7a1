/*
 * Draws a radial fill by counting an integer from the current value toward a target and writing it
 * to the material's _Cutoff. The cutoff is 1 - 0.5 × current / max. TargetNumber sets the goal and
 * picks the step size. CurrentNumber jumps straight to a value. MaxNumber sets the scale.
 */
using UnityEngine;

public class CircularBarFill : PlayMotionBehaviour {

	public bool CountInTime = false;
	public float CountingTimeInSeconds = 2.0f;

	private int m_iMaxNumber = 100;
	private int m_iCurrentNumber = 0;
	private int m_iTargetNumber = 0;
	private int m_iChangingFactor = 10;

	private int changeFactor = 0;
	private bool m_isCountUp;

	/// <summary>
	/// Renderer.material gives this object its own material instance, so _Cutoff changes affect
	/// only this bar.
	/// </summary>
	private Material m_shader;
	
	
	protected override void Awake() {
		base.Awake();

		m_shader = GetComponent<Renderer>().material;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();

	
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();

		if(m_iCurrentNumber == m_iTargetNumber)
			return;

		changeFactor = m_iChangingFactor;

		//solves when FPS drops
		if(CountInTime) {
			// In timed mode m_iChangingFactor is a per-second rate. It is scaled by the frame time
			// and truncated, with a floor of 1 per frame.
			changeFactor = (int)(m_iChangingFactor * DeltaTime);

			if(changeFactor <= 0)
				changeFactor = 1;
		}

		// The count only moves up. If the target is below the current value, the number never
		// moves and only CurrentNumber can lower it.
		if(m_isCountUp) {
			m_iCurrentNumber += changeFactor;
			if(m_iCurrentNumber > m_iTargetNumber)
				m_iCurrentNumber = m_iTargetNumber;
		}

		if(m_shader != null) {
			//setting values
			float fillAmount = 0.5f / m_iMaxNumber;

			// With max 100 and current 50: 0.005 × 50 = 0.25, so the cutoff is 0.75. A count equal
			// to max gives 0.5.
			fillAmount = 1.0f - (fillAmount * m_iCurrentNumber);
			m_shader.SetFloat("_Cutoff", fillAmount);
		}
		
		if (m_iCurrentNumber == m_iTargetNumber) {
			m_isCountUp = false;
		}
		else {

		}
	}


	public int TargetNumber {
		set{ 
		
			m_iTargetNumber = value;  
			int diff = 0;
			// diff stays 0 when the target is not above the current value.
			if(m_iTargetNumber > m_iCurrentNumber) {
				m_isCountUp = true;
				diff = m_iTargetNumber - m_iCurrentNumber;
			}

			// Thresholds are checked in rising order, so the largest match wins; a diff of 30000
			// gives 1000. A diff of 500 or less keeps the previous factor.
			if(diff > 500)
				m_iChangingFactor = 100;
			if(diff > 5000)
				m_iChangingFactor = 500;
			if(diff > 25000)
				m_iChangingFactor = 1000;
			if(diff > 250000)
				m_iChangingFactor = 5000;
			if(diff > 500000)
				m_iChangingFactor = 10000;

			if(CountInTime) {
				//init changing factor
				m_iChangingFactor = (int)(diff / CountingTimeInSeconds);
			}
		}
	}

	public int CurrentNumber {

		set {
			// Setting both values makes Update return early until a new target arrives.
			m_iCurrentNumber = value; 
			m_iTargetNumber  = value;

			if(m_shader != null) {
				//setting values
				float fillAmount = 0.5f / m_iMaxNumber;
				
				fillAmount = 1.0f - (fillAmount * m_iCurrentNumber);
				m_shader.SetFloat("_Cutoff", fillAmount);
			}
		}

	}

	public int MaxNumber {
		set{ m_iMaxNumber = value; }

	}
}
