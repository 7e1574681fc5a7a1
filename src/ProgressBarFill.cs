/*
 * Fills a UIProgressBar toward a target at one unit per second. When a new target is below the
 * current value, the bar first fills to 1, then wraps to 0 and rises to the real target; a real
 * target of exactly 1 stays full.
 */
using UnityEngine;

public class ProgressBarFill : MonoBehaviour 
{

	private float m_targetValue;
	private float m_actualTargetVal;

	private UIProgressBar m_progressBar;

	void Awake()
	{
		m_progressBar = GetComponent<UIProgressBar>();
	}

	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_progressBar == null) 
		{
			return;
		}
		if (m_progressBar.Value == m_targetValue && m_targetValue == m_actualTargetVal)
		{
			return ;
		}

		m_progressBar.Value += Time.deltaTime;
		
		if (m_progressBar.Value > m_targetValue)
		{
			m_progressBar.Value = m_targetValue;
		}
		
		if (m_progressBar.Value >= 1)
		{
            if( m_actualTargetVal != 1.0f )
            {
			    m_targetValue = m_actualTargetVal;
			    m_progressBar.Value = 0;
            }
		}
	}

	public float CurrentValue
	{
		set
		{
			if(m_progressBar != null) 
			{
				m_progressBar.Value = value;
			}
		}
	}

	public float TargetValue
	{
		set
		{
			m_targetValue = value;
			m_actualTargetVal = value;
			// At 0.8, a target of 0.3 sets the interim target to 1, and Update then wraps the bar
			// to 0 and climbs to 0.3.
			if (m_progressBar.Value > m_targetValue)
			{
				m_targetValue = 1.0f;
			}
		}
	}
}
