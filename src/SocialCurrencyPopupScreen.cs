/*
 * Provides a popup with two buttons, found at fixed child paths in GetAllHandler, and both of them
 * close it. Everything else is passed through to PopupBase, and BackScreenName always returns an
 * empty string.
 */
using UnityEngine;

public class SocialCurrencyPopupScreen : PopupBase, IMenuScreen
{	
	UIButton m_trans;
	UIButton m_closeButton;
	
    private void Awake()
    {
        base.Awake();

        GetAllHandler();
    }

    // Use this for initialization
    private void Start() 
    {
        base.Start();
    }

    // Update is called once per frame
    private void Update() 
    {
        base.Update();	
    }

    public void GetAllHandler()
    {
        base.GetAllHandler();

		m_trans = transform.Find("socialcurrency/bg_light/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("socialcurrency/close_button").GetComponent<UIButton>();
		
		// Both the trans button and the close button send their presses to CloseButtonDelegate.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
    }
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
    }

    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

 	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}	
	
	private void CloseButtonDelegate(IUIObject obj)
	{
        MenuControllerObject.HidePopupScreen();
	}
}
