/*
 * A first-run screen with two buttons. Each button only posts a NotificationCenter notification:
 * "ContinueWithFTUE" for a new user and "LoginToGooglePlay" for the Google Play button. Whatever
 * listens for those names does the rest. HideScreen always returns true, and BackScreenName
 * returns an empty string.
 */
using UnityEngine;

public class GooglePlayLoginMenu : PopupBase, IMenuScreen {

    private UIButton m_newUserButton;
    private UIButton m_gpLoginButton;
	
	// Use this for initialization
	protected override void Awake () {

        base.Awake();

        GetAllHandler();
	}
	
    protected override void Start()
    {

        base.Start();
    }

	// Update is called once per frame
	protected override void Update () {

		base.Update();
	}

    #region IMenuScreen
    /// <summary>
    /// Awake calls this, and it must run before any tap, because it finds both buttons by child
    /// path and binds their handlers.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();

        m_newUserButton = transform.Find("first_time_screen/new_user").GetComponent<UIButton>();
        m_gpLoginButton = transform.Find("first_time_screen/google_play").GetComponent<UIButton>();
        
        m_newUserButton.SetValueChangedDelegate(NewUserButtonDelegate);
        m_gpLoginButton.SetValueChangedDelegate(GPLoginButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        
    }

    public bool HideScreen(bool immidiate = false)
    {
        return true;
    }

    public void UpdateScreen()
    {
        
    }

    public string BackScreenName()
    {
        return string.Empty;
    }
    #endregion

    private void NewUserButtonDelegate(IUIObject obj)
    {
        NotificationCenter.Instance.PostNotification(this, "ContinueWithFTUE");
    }

    private void GPLoginButtonDelegate(IUIObject obj)
    {
        NotificationCenter.Instance.PostNotification(this, "LoginToGooglePlay");
    }
}
