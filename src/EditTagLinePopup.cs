/*
 * Runs one shared text-entry popup for editing a player name or tag line. All state is static and
 * set by the single instance's Awake, so the static ShowEnterTextPopup only works after that Awake
 * has run. The cancel, close and backdrop controls hide the popup and pass an empty string to the
 * callback. Done passes the trimmed text only when it is not empty, and otherwise leaves the popup
 * open.
 */
using UnityEngine;
using System;


public class EditTagLinePopup : MenuBaseScreen
{
    #region enum
    public enum E_PopupType
    {
        None,
        EditPlayerName,
        EditTagLine
    }
    #endregion

    #region Private Variables
    static E_PopupType m_popupType;
    //static UI Components
    static UITextField m_EnterText;
    static UIButton m_trans;
    static UIButton m_CancelButton;
    static UIButton m_close_button;
    static UIButton m_DoneButton;
    static SpriteText m_PopupTitle;
    static SpriteText m_PopupMessage;
    //Call back
    static System.Action<string> m_callback;

    public static GameObject m_gameObject = null;

    # endregion
    #region PublicVariables
    #endregion
    #region UNITY_CallBacks

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Static fields take this instance's references, so a second instance would overwrite
        // them.
        m_gameObject = base.gameObject;
        m_EnterText  = transform.Find("EnterText").GetComponent<UITextField>();
        m_PopupTitle = transform.Find("popup_title").GetComponent<SpriteText>();
        m_PopupMessage = transform.Find("popup_message").GetComponent<SpriteText>();
        m_trans = transform.Find("bg/trans").GetComponent<UIButton>();
        m_CancelButton = transform.Find("cancel_button").GetComponent<UIButton>();
        m_close_button = transform.Find("bg/close_button").GetComponent<UIButton>();
        m_DoneButton = transform.Find("done_button").GetComponent<UIButton>();
        
        // The backdrop, cancel and close controls all share the cancel handler.
        m_trans.SetValueChangedDelegate(CancelButtonClicked);
        m_CancelButton.SetValueChangedDelegate(CancelButtonClicked);
        m_close_button.SetValueChangedDelegate(CancelButtonClicked);
        m_DoneButton.SetValueChangedDelegate(DoneButtonClicked);
        
        // The popup starts hidden after wiring.
        HidePopup();
    }

    // Use this for initialization
    protected override void Start ( )
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update ( )
    {
        base.Update();
    }

    #endregion

    #region Public_Methods
    

    /// <summary>
    /// The maximum length is set before the starting text, and a null starting text becomes empty.
    /// </summary>
    public static void ShowEnterTextPopup(System.Action<string> callback,E_PopupType a_PopupType,string a_OriginalText,string a_PopupTitle, string a_PopupMessage,int a_MaxCharLenght)
    {
        m_callback = callback;
        m_gameObject.SetActive(true);
        m_EnterText.maxLength = a_MaxCharLenght;
        m_popupType = a_PopupType;
        m_PopupTitle.Text = a_PopupTitle;
        m_PopupMessage.Text = a_PopupMessage;
        if(string.IsNullOrEmpty(a_OriginalText))
        {
            a_OriginalText = string.Empty;
        }
        m_EnterText.Text = a_OriginalText;
    }

    public static void HidePopup()
    {
       m_gameObject.SetActive(false); 
    }
    #endregion

    #region Get_Properties
    /// <summary>
    /// activeSelf ignores the parents' state, so this reports true even when a parent is inactive.
    /// </summary>
    public static bool IsPopupVisible
    {
        get
        {
            return m_gameObject.activeSelf;
        }
    }
    #endregion

    #region Private_Methods
    
    #endregion

    #region Event_Handlers
    /// <summary>
    /// Done never passes an empty string, so the empty string sent here tells the caller the popup
    /// was cancelled.
    /// </summary>
    void CancelButtonClicked(IUIObject obj)
    {
         EditTagLinePopup.HidePopup();
        
         if (UISFXHelper.uiSfxDict.Count > 0)
         {
             AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
         }
       if (m_callback != null)
        {
            m_callback.Invoke("");
        } 
    }

    void DoneButtonClicked(IUIObject obj)
    {
      // Surrounding whitespace is dropped, so "  hi " becomes "hi". Whitespace-only input does
      // nothing: no hide, no sound, no callback.
      string text = m_EnterText.Text.Trim();
      if(!string.IsNullOrEmpty(text))
      {
          EditTagLinePopup.HidePopup();
          
          if (UISFXHelper.uiSfxDict.Count > 0)
          {
              AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
          }
          if (m_callback != null)
          {
              m_callback.Invoke(text);
          }
      }
    }
    #endregion
}
