/*
 * Counts a seconds value down or up each frame while enabled and writes it with at least two
 * digits to a SpriteText. In countdown mode it clamps at zero and fires TimeUpEvent, and once
 * below the warning time the text blinks red by fading alpha between 0.1 and 1. Setting TimerVal
 * restores the base colour and setting TimerEnabled stops the blinking, so a restart sets both.
 */
using UnityEngine;
using System;

public class Timer : PlayMotionBehaviour 
{
    public enum eTimerType
    {
        CountDown,
        CountUp
    }

    public eTimerType TimerType;
    public Action TimeUpEvent;

    private bool m_bTimerEnabled = false;

    private float m_timerVal = 0;
    /// <summary>
    /// Seconds left below which a countdown starts blinking.
    /// </summary>
    private float m_warningTime = 10;
    /// <summary>
    /// Current alpha of the blinking text; m_fadeout gives whether it is falling or rising.
    /// </summary>
    private float fadeValue = 1;
    private bool m_fadeout = true;
    private float fadeSpeed = 2.0f;

    private SpriteText m_stTimer = null;
    private Color m_timerBaseColor;

    bool m_startBlinking = false;

    public float TimerVal
    {
        get { return m_timerVal; }
        set
        {
            m_timerVal = value;
            if (m_stTimer != null)
            {
                // m_stTimer is only found in Start, so a value set before Start skips this colour
                // reset.
                m_stTimer.Color = m_timerBaseColor;
            }
        }
    }

    public bool TimerEnabled
    {
        get { return m_bTimerEnabled; }
        set 
        { 
            m_bTimerEnabled = value;
            // The last blink colour stays on the text until TimerVal is set again.
            m_startBlinking = false;
        }
    }

    protected override void Awake()
    {
        base.Awake();		
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        m_stTimer = GetComponent<SpriteText>();

        if (m_stTimer == null)
        {
            m_stTimer = this.GetComponentInChildren<SpriteText>();
        }
        
        if (m_stTimer != null)
        {
            m_timerBaseColor = m_stTimer.Color;
            // The "0#" format pads to two digits and rounds, so 7.6 shows as "08".
            m_stTimer.Text = m_timerVal.ToString("0#");
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (!m_bTimerEnabled)
        {
            return;
        }

        if (TimerType == eTimerType.CountDown)
        {
            m_timerVal -= Time.deltaTime;
            if (m_timerVal <= 0)
            {
                m_timerVal = 0;
                // Without a listener the timer stays enabled and is clamped to zero every frame;
                // it is only disabled after the event has run.
                if (TimeUpEvent != null)
                {
                    TimeUpEvent();
                    m_bTimerEnabled = false;
                }
            }

            if (m_timerVal < m_warningTime)
            {
                m_startBlinking = true;
            }
        }
        else if (TimerType == eTimerType.CountUp)
        {
            m_timerVal += Time.deltaTime;
        }
        

        if (m_stTimer != null)
        {
            m_stTimer.Text = m_timerVal.ToString("0#");
        }

        if (m_startBlinking && m_stTimer != null)
        {
            if (m_fadeout)
            {
                // With fadeSpeed 2 a swing from 1 down to 0.1 takes about 0.45 s.
                fadeValue -= fadeSpeed * DeltaTime;
                if (fadeValue <= 0.1f)
                {
                    m_fadeout = false;
                }
            }
            else
            {
                fadeValue += fadeSpeed * DeltaTime;
                if (fadeValue >= 1.0f)
                {
                    m_fadeout = true;
                }
            }

            // Only the base colour's red channel is kept, so the text turns red while its alpha
            // follows the fade.
            Color c = m_timerBaseColor;
            c.g = 0;
            c.b = 0;
            c.a = fadeValue;
            m_stTimer.Color = c;
        }
    }
}
