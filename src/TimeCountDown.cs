/*
 * Shows a wall-clock countdown to TargetTime, redrawing the text and circular bar about once per
 * second of game time. Setting TargetTime primes the bar and resets the refresh clock so the next
 * Update redraws at once. When the target time has passed, the assigned screen's UpdateScreen is
 * called once and the reference cleared.
 */
using UnityEngine;
using System;

public class TimeCountDown : PlayMotionBehaviour 
{
    public IMenuScreen UpdateScreen = null;

    private int m_maxDuration = 0;
    private DateTime m_targetTime;
    private SpriteText m_stTimeCounter = null;

	private CircularBarFill m_bar = null;

    public DateTime TargetTime
    {
        set
        {
            m_targetTime = value;

            if (m_bar != null)
            {
                // Remaining whole seconds; the cast drops the fractional part.
                m_bar.CurrentNumber = (int)(m_targetTime - DateTime.Now).TotalSeconds;
            }

            // Makes the next Update redraw immediately instead of waiting for the previous tick.
            tempTime = Time.time;
        }
    }
    
	public int MaxDuration
    {
        set
        {
            m_maxDuration = value;

            if (m_bar != null)
            {
                m_bar.MaxNumber = m_maxDuration;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_stTimeCounter = GetComponentInChildren<SpriteText>();
		m_bar = GetComponentInChildren<CircularBarFill> ();
    }

    // Use this for initialization
    protected override void Start() 
    {
        base.Start();
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // tempTime holds the game time of the next redraw.
        if (Time.time < tempTime)
        {
            return;
        }

        // Steps from the previous tick rather than from Time.time, so ticks stay on a one-second
        // grid; a tick due at 10 schedules the next at 11.
        tempTime = tempTime + refreshTime;
        // Without a SpriteText child nothing is drawn and the expiry call below is never reached.
        if (m_stTimeCounter != null)
        {
            if (m_targetTime.Ticks > DateTime.Now.Ticks)
            {
                TimeSpan diff = (m_targetTime - DateTime.Now);
				int totalSecs = (int)diff.TotalSeconds;
				m_stTimeCounter.Text = Utility.FormatTime(totalSecs);

				if(m_bar != null){
					m_bar.CurrentNumber = totalSecs;
				}

            }
            else
            {
                if (UpdateScreen != null)
                {
                    UpdateScreen.UpdateScreen();
                    // Cleared so the screen is only notified once per assignment.
                    UpdateScreen = null;
                }
            }
            
        }
    }

    float tempTime = 0;
    float refreshTime = 1;
}
