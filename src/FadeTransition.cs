/*
 * Fades all child sprites and texts by moving one alpha at 2 per second, so a full fade takes 0.5
 * s. It then fires a one-shot callback. Activate fades up to 1. Dectivate fades down to 0 and then
 * deactivates the object. Both enable the object first. Immediate mode sets alpha at once and does
 * not use the callback.
 */
using UnityEngine;

public class FadeTransition : MonoBehaviour
{
    private SpriteRoot[] m_allSRNodes;
    private SpriteText[] m_allSTNodes;

    private bool m_activating;
    private bool m_deactivating;
    private System.Action m_callback;

    private float m_fadeAlpha = 1.0f;
    private float m_fadeSpeed = 2.0f;

    void Start()
    {
        // Children are gathered once at Start and inactive ones are skipped, so nodes added or
        // hidden then are never faded.
        LoadAllChildHandles();
    }

    void Update()
    {
        if (m_activating)
        {
            m_fadeAlpha += Time.deltaTime * m_fadeSpeed;

            if (m_fadeAlpha >= 1.00f)
            {
                m_fadeAlpha = 1.00f;
                m_activating = false;

                if(m_callback != null)
                {
                    // The field is cleared before the call, so a callback that starts another fade
                    // can store its own callback without it being wiped.
                    System.Action callback = m_callback;
                    m_callback = null;
                    callback();
                }
            }

            ChangeAlpha();
        }

        if (m_deactivating)
        {
            m_fadeAlpha -= Time.deltaTime * m_fadeSpeed;

            if (m_fadeAlpha <= 0.00f)
            {
                m_fadeAlpha = 0.00f;
                m_deactivating = false;
                // The object is deactivated before the callback runs, and no further Update calls
                // arrive while it is inactive.
                gameObject.SetActive(false);

                if(m_callback != null)
                {
                    System.Action callback = m_callback;
                    m_callback = null;
                    callback();
                }
            }

            ChangeAlpha();
        }
    }

    protected void LoadAllChildHandles()
    {
        m_allSRNodes = this.GetComponentsInChildren<SpriteRoot>();
        m_allSTNodes = this.GetComponentsInChildren<SpriteText>();
    }

    private void ChangeAlpha()
    {
        // The arrays stay null until Start, so an immediate change made earlier does nothing.
        if (m_allSRNodes != null)
        {
            for (int i = 0; i < m_allSRNodes.Length; i++)
            {
                Color c = m_allSRNodes[i].Color;
                c.a = m_fadeAlpha;
                m_allSRNodes[i].SetColor(c);
            }
        }

        if (m_allSTNodes != null)
        {
            for (int i = 0; i < m_allSTNodes.Length; i++)
            {
                Color c = m_allSTNodes[i].Color;
                c.a = m_fadeAlpha;
                m_allSTNodes[i].SetColor(c);
            }
        }
    }

    public void Activate(System.Action callback, bool immidate = false)
    {
        gameObject.SetActive(true);

        // Immediate mode leaves the fade flags untouched, so a fade-out already running continues
        // afterwards.
        if (!immidate)
        {
            m_callback = callback;
            m_activating = true;
            m_deactivating = false;
        }
        else
        {
            m_fadeAlpha = 1.00f;
            ChangeAlpha();
        }
    }

    public void Dectivate(System.Action callback, bool immidate = false)
    {
        // Enabled first so Update can drive the fade-out even when the object was hidden.
        gameObject.SetActive(true);

        if (!immidate)
        {
            m_callback = callback;
            m_deactivating = true;
            m_activating = false;
        }
        else
        {
            m_fadeAlpha = 0.00f;
            ChangeAlpha();
            gameObject.SetActive(false);
        }
    }
}
