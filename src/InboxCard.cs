/*
 * Shows one inbox message as a card. Awake finds the card's title and description texts and its
 * two action buttons, and wires both buttons. SetData then fills the texts from an InboxItem and
 * makes at most one button visible, based on the item's action. Both buttons open the same link,
 * which SetData stores.
 */
using UnityEngine;

public class InboxCard : MenuBaseScreen
{
    InboxItem m_item;

    SpriteText m_msgTitle;
    SpriteText m_msgDesc;
    string m_actionURL;
    UIButton m_watchBtn;
    UIButton m_gotoBtn;

	// Use this for initialization
	void Awake ()
    {
        base.Awake();
        GetAllHandler();
	}

    void Start()
    {
        base.Start();
    }

	// Update is called once per frame
	void Update ()
    {
        base.Update();
	}

    void GetAllHandler()
    {
        m_msgTitle = transform.Find("card_holder/msg_title").GetComponent<SpriteText>();
        m_msgDesc = transform.Find("card_holder/msg_desc").GetComponent<SpriteText>();

        m_watchBtn = transform.Find("card_holder/action/watch_button").GetComponent<UIButton>();
        m_gotoBtn = transform.Find("card_holder/action/goto_button").GetComponent<UIButton>();

        m_watchBtn.SetValueChangedDelegate(WatchDelegate);
        m_gotoBtn.SetValueChangedDelegate(GotoDelegate);
    }

    /// <summary>
    /// Must run after Awake, which fills the widget fields. Both buttons first move to the
    /// "HideGUI" layer. An action of "watch" or "goto" then moves the matching button back to
    /// "GUI". Any other action leaves both buttons hidden.
    /// </summary>
    public void SetData(InboxItem log)
    {
        m_item = log;

        m_msgTitle.Text = m_item.MessageTitle;
        m_msgDesc.Text = m_item.MessageDesc;
        m_actionURL = m_item.AndroidLink;
        
        Utility.ChangeLayersRecursively(m_gotoBtn.transform, "HideGUI");
        Utility.ChangeLayersRecursively(m_watchBtn.transform, "HideGUI");

        if(m_item.Action == "watch")
        {            
            Utility.ChangeLayersRecursively(m_watchBtn.transform, "GUI");          
        }
        if (m_item.Action == "goto")
        {     
            Utility.ChangeLayersRecursively(m_gotoBtn.transform, "GUI");
        }
    }

    void WatchDelegate(IUIObject obj)
    {
        Application.OpenURL(m_actionURL);
    }

    void GotoDelegate(IUIObject obj)
    {        
        Application.OpenURL(m_actionURL);
    }
}
