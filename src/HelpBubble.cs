/*
 * Wraps one shared InfoBubble behind static calls, and a tap on the backdrop button hides it.
 * ShowBubbleFTUE blocks dismissal by shrinking the backdrop's box collider to zero size and
 * disabling the bubble's "trans_1" collider. HideBubble restores both before hiding the bubble.
 */
using UnityEngine;

public class HelpBubble : TorriMexBehaviour {

    private static UIButton m_transButton = null;
    private static InfoBubble m_popup = null;
    private static BoxCollider m_ftueCol = null;
    private static Vector3 m_ftueColSize;
    private static Collider m_ftueTransCol = null;

	// Use this for initialization
	protected override void Awake () {
        base.Awake();

        m_popup = GetComponentInChildren<InfoBubble>();

        m_transButton = transform.Find("Generic/trans").GetComponent<UIButton>();
	}

    protected override void Start()
    {
        base.Start();

        m_transButton.SetValueChangedDelegate(HideDelegate);
    }

	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

    private void HideDelegate(IUIObject obj)
    {
        m_popup.HideInfoBubble();
    }

    /// <summary>
    /// Calls HideBubble first, so any collider changes left by an earlier FTUE bubble are undone
    /// before the new bubble shows.
    /// </summary>
    public static void ShowBubble(Vector3 position, InfoBubble.eBubbleAlignement align, string heading, string msg, float min_width = 4)
    {
        HideBubble();

        m_popup.ShowInfoBubble(position, align, heading, msg, min_width, InfoBubble.eCallOfAction.None);
    }

    public static void ShowBubbleFTUE(Vector3 position, InfoBubble.eBubbleAlignement align, string heading, string msg, float min_width = 4)
    {
        HideBubble();

        m_popup.ShowInfoBubble(position, align, heading, msg, min_width, InfoBubble.eCallOfAction.None);

        BoxCollider col;
        // Uses the backdrop's existing collider when present and otherwise adds a BoxCollider. Its
        // size is saved so HideBubble can restore it.
        if (m_transButton.GetComponent<Collider>() == null)
        {
            col = m_transButton.gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            col = (BoxCollider)m_transButton.GetComponent<Collider>();
        }
        m_ftueCol = col;
        m_ftueColSize = col.size;
        col.size = Vector3.zero;

        Transform ft = m_popup.transform.Find("trans_1");
        if (ft != null)
        {
            m_ftueTransCol = ft.GetComponent<Collider>();
            m_ftueTransCol.enabled = false;
        }
    }

    /// <summary>
    /// Restores only what ShowBubbleFTUE changed and clears the saved references. A second call
    /// therefore only hides the bubble again.
    /// </summary>
    public static void HideBubble()
    {
        if (m_ftueCol != null)
        {
            m_ftueCol.size = m_ftueColSize;
            m_ftueCol = null;
        }
        if (m_ftueTransCol != null)
        {
            m_ftueTransCol.enabled = true;
            m_ftueTransCol = null;
        }
        m_popup.HideInfoBubble();
    }
}
