/*
 * Runs the same min/max pulse as a blink, but writes the value into red, green, blue and alpha
 * together. Nodes therefore dim toward black as they turn transparent, and their original tint is
 * lost. Deactivate fades to 0 and hides the object. Activate re-shows a hidden object from 0.
 */
using UnityEngine;

public class BlinkColor : PlayMotionBehaviour
{
    public float MaxFadeValue = 1;
    public float MinFadeValue;
    public float fadeSpeed = 1;
    private float fadeValue = 1;
    bool isGamePaused;
    private bool m_fadeout = true;

    private SpriteRoot[] srNodes;
    private SpriteText[] stNodes;
    private int ctr;
    private bool m_deactivate;

    protected override void Awake()
    {
        base.Awake();

    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Direction comes from the current value: at 0.9 or above it fades out, at 0.1 or below it
        // fades in, and in between it keeps the preset.
        if (fadeValue >= 0.9f)
            m_fadeout = true;
        if (fadeValue <= 0.1f)
            m_fadeout = false;

        srNodes = GetComponentsInChildren<SpriteRoot>(true);
        stNodes = GetComponentsInChildren<SpriteText>(true);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (m_fadeout)
        {
            fadeValue -= fadeSpeed * Time.deltaTime;

            // Once Deactivate was called, a falling value ignores MinFadeValue and stops at 0,
            // where the object is deactivated.
            if (m_deactivate)
            {
                if (fadeValue <= 0)
                {
                    fadeValue = 0;
                    gameObject.SetActive(false);
                }
            }
            else
                if (fadeValue <= this.MinFadeValue)
                    m_fadeout = false;
        }
        else
        {
            fadeValue += fadeSpeed * Time.deltaTime;
            if (fadeValue >= this.MaxFadeValue)
                m_fadeout = true;
        }

        ctr = 0;
        while (ctr < srNodes.Length)
        {
            Color col = srNodes[ctr].Color;
            // The same value goes into all channels. For example, fadeValue 0.5 yields the colour
            // (0.5, 0.5, 0.5, 0.5).
            col.r = fadeValue;
            col.g = fadeValue;
            col.b = fadeValue;
            col.a = fadeValue;
            srNodes[ctr].Color = col;
            ctr++;
        }
        ctr = 0;
        while (ctr < stNodes.Length)
        {
            Color col = stNodes[ctr].Color;
            col.r = fadeValue;
            col.g = fadeValue;
            col.b = fadeValue;
            col.a = fadeValue;
            stNodes[ctr].Color = col;
            ctr++;
        }
    }

    public void Activate()
    {
        m_deactivate = false;
        // The fade resets only when the object was inactive. On an active object this call just
        // cancels a pending Deactivate.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            fadeValue = 0;
            m_fadeout = true;
            m_deactivate = false;
        }
    }

    /// <summary>
    /// Takes effect on the next falling phase of the pulse.
    /// </summary>
    public void Deactivate()
    {
        m_deactivate = true;
    }
}
