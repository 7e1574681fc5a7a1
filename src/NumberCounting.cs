/*
 * Animates a SpriteText number from its current value toward a target. Setting TargetNumber picks
 * a step size from the distance, and Update adds or subtracts that step each frame, clamps at the
 * target and redraws the text. While counting, the transform is scaled by 1.1 and a looping tally
 * sound plays. Both stop when the target is reached, and the sound also stops when the object is
 * disabled. Setting CurrentNumber jumps straight to a value with no counting.
 */
using UnityEngine;

public class NumberCounting : TorriMexBehaviour 
{
	public float CountingTimeInSeconds = 2.0f;
	public bool CountInTime = false;
	
	private int m_iCurrentNumber;
	private int m_iTargetNumber;
	
	/// <summary>
	/// Step per frame, or per second when CountInTime is set; it is 10 until TargetNumber chooses
	/// another.
	/// </summary>
	private int m_iChangingFactor = 10 ;
	private int changeFactor;
	
	private bool m_isCountUp;
	private bool m_isCountDown;

	private bool m_pingPong = true;

	private string m_prefix = string.Empty;

    private SpriteText m_stNumber;

	private Transform m_myTransform;
	private Vector3 m_baseScale;

    private float m_tempTime;
	
	protected override void Awake()
    {
		base.Awake();
		m_myTransform = transform;
		m_stNumber = GetComponent<SpriteText>();
	}
	protected override void Start()
    {
        base.Start();
		m_baseScale = m_myTransform.localScale;
        m_tempTime = Time.time + 1.0f;
		if(m_stNumber != null)
        {
            // Zero is formatted separately because the custom format "###,###,###" renders 0 as an
            // empty string; other values get group separators, as in 12,345.
            m_stNumber.Text = (m_iCurrentNumber == 0) ? m_prefix + m_iCurrentNumber.ToString() : m_prefix + m_iCurrentNumber.ToString("###,###,###");
        }
	}
	
	protected override void Update()
    {
        base.Update();
		// tallyClipPlayed makes the loop sound start and stop once per count rather than every
		// frame.
		if (m_iCurrentNumber == m_iTargetNumber)
        {
            if(tallyClipPlayed == true)
            {
                ShouldLoopCountingSFX(false);
            }
            return ;
        }
        else
        {
            if(tallyClipPlayed == false)
            {
                ShouldLoopCountingSFX(true);
            }
        }
		changeFactor = m_iChangingFactor;
		
		if (CountInTime)
		{
			// Turns the per-second rate into this frame's step, truncated to an int and raised to
			// at least 1; 15000 per second at 0.0167 s per frame gives 250.
			changeFactor =  (int)(m_iChangingFactor * DeltaTime);
			if (changeFactor <= 0)
			{
				changeFactor = 1;
			}
		}

		if (m_isCountUp)
		{
			m_iCurrentNumber += changeFactor;
			if (m_iCurrentNumber > m_iTargetNumber)
			{
				m_iCurrentNumber = m_iTargetNumber;
			}						
		}
		
		if (m_isCountDown)
		{
			m_iCurrentNumber -= changeFactor;
			if (m_iCurrentNumber < m_iTargetNumber)
			{
				m_iCurrentNumber = m_iTargetNumber;
			}	
		}

        if(m_stNumber != null)
        {
            m_stNumber.Text = (m_iCurrentNumber == 0) ? m_prefix + m_iCurrentNumber.ToString() : m_prefix + m_iCurrentNumber.ToString("###,###,###");
        }

		if (m_iCurrentNumber == m_iTargetNumber)
		{
			m_isCountUp = false;
			m_isCountDown = false;
			m_myTransform.localScale = m_baseScale;
		}
		else
		{
			m_myTransform.localScale = m_baseScale * 1.1f;
		}
	}
    
    protected override void OnDisable()
    {
        base.OnDisable();
        if(tallyClipPlayed == true)
        {
            ShouldLoopCountingSFX(false);
        }
    }

    bool tallyClipPlayed = false;
    public void ShouldLoopCountingSFX(bool shouldLoop)
    {
        tallyClipPlayed = shouldLoop;

        if(shouldLoop == true) 
        {
            // Nothing plays or stops until the UI sound dictionary has entries; the playing check
            // keeps a second loop instance from starting.
            if(UISFXHelper.uiSfxDict.Count > 0)
            {
                if(AudioManager.isClipPlaying(UISFXHelper.uiSfxDict["_UI_TALLY_LP"].name) == false)
                {
                    AudioManager.PlayClipLoopInfinite(UISFXHelper.uiSfxDict["_UI_TALLY_LP"],
                                     Globals.SFXVol,
                                     true,
                                     (string)"amtag_SFX");
                }
            }
        }
        else
        {
            if(UISFXHelper.uiSfxDict.Count > 0) 
            {
                if(AudioManager.isClipPlaying(UISFXHelper.uiSfxDict["_UI_TALLY_LP"].name) == true) 
                {
                    AudioManager.StopAllInstancesWithClip(UISFXHelper.uiSfxDict["_UI_TALLY_LP"].name);
                }
            }
        }
    }

    //set the target value
	public int TargetNumber
	{
		set
		{	m_iTargetNumber = value;
			int countChange = 0;

			// The step grows with the distance: over 500 gives 100, over 5000 gives 500, over
			// 25000 gives 1000, over 250000 gives 5000 and over 500000 gives 10000; smaller
			// distances keep the previous step. Counting from 0 to 30000 uses 1000, so it takes 30
			// frames.
			if (m_iTargetNumber > m_iCurrentNumber)
			{
				m_isCountUp = true;
				countChange = m_iTargetNumber - m_iCurrentNumber;
			}
			
			if (m_iTargetNumber < m_iCurrentNumber)
			{
				m_isCountDown = true;
				countChange = m_iCurrentNumber - m_iTargetNumber;
			}
			
			if (countChange > 500)
			{
				m_iChangingFactor = 100;
			}
			
			if (countChange > 5000)
			{
				m_iChangingFactor = 500;
			}
			
			if (countChange > 25000)
			{
				m_iChangingFactor = 1000;
			}

			if (countChange > 250000)
			{
				m_iChangingFactor = 5000;
			}			

			if (countChange > 500000)
			{
				m_iChangingFactor = 10000;
			}			
			
			if (CountInTime)
			{
				// With CountInTime the step becomes a per-second rate, so the whole count takes
				// about CountingTimeInSeconds; 30000 over 2 seconds gives 15000.
				m_iChangingFactor = (int)(countChange / CountingTimeInSeconds);
			}
		}
	}

    //sets the current value of the text.
	public int CurrentNumber
	{
		get
		{	return m_iCurrentNumber;
		}
		
		set
		{
			m_iCurrentNumber = value;
			// Target equals current, so Update has nothing to count.
			m_iTargetNumber = m_iCurrentNumber;

            if(m_stNumber != null)
            {
                m_stNumber.Text = (m_iCurrentNumber == 0) ? m_prefix + m_iCurrentNumber.ToString() : m_prefix + m_iCurrentNumber.ToString("###,###,###");
            }
		}
	}

    //to give prefix to the value, like "$100" where "$" is a prefix.
	public string Prefix
	{
		get
		{
			return m_prefix;
		}
		
		set
		{
			m_prefix = value;
		}
	}
}
