/*
 * Shows dialogue from two characters, a support character at the bottom left and an opponent at
 * the bottom right, both speaking through one shared InfoBubble. All state is static and is filled
 * in Awake from this scene object, so the static Show methods need Awake to have run first. A Show
 * call turns on the CC/trans object, stores title, message and callback, and slides a character on
 * screen; when the slide ends it plays a sound and opens the bubble at that character's info
 * point. Closing hides the bubble, waits the bubble's fade time, slides both characters off and
 * runs the stored callback.
 */
using UnityEngine;

public class NPCManager : PlayMotionBehaviour
{
    #region Member Variables
    /// <summary>
    /// Awake replaces this initial value with the scene component.
    /// </summary>
    public static NPCManager Instance = new NPCManager();

    private static GameObject m_gameObject;

    /// <summary>
    /// CC/trans object, turned on by each Show call and off in Start and Close; it differs from
    /// m_trans, the Generic/trans button.
    /// </summary>
    private static GameObject m_objTrans;
    private UIButton m_trans;

    // Player NPC
    private static Transition m_supportCharacter;
    /// <summary>
    /// One bubble shared by both characters, placed at whichever info point the Show call uses.
    /// </summary>
    private static InfoBubble m_infoBubble;
    private static Transform m_infoPointSC;

    // Opponent NPC
    private static Transition m_opponentCharacter;
    private static Transform m_infoPointVC;

    /// <summary>
    /// A single slot: each Show call replaces it, so only the most recent callback runs on Close.
    /// </summary>
    private static System.Action m_callback;
    private static string m_title;
    private static string m_msg;

    /// <summary>
    /// Persisted flag; Awake restores it only when the saved key is 1 and the FTUE stage is not
    /// INTRO.
    /// </summary>
    public static bool doneShowingPlayerNPC = false;

    private static System.Action adv;

    /// <summary>
    /// Returns true if any NPC is currently showing message
    /// </summary>
    public static bool IsNPCVisible
    {
        // m_infoBubble is set in Awake; reading this before then throws.
        get { return m_infoBubble.IsVisibe; }
    }
    #endregion


    #region Monobehaviour Methods
    /// <summary>
    /// awake
    /// </summary>
    private void Awake()
    {
        base.Awake();

        Instance = this;
        m_gameObject = gameObject;

        m_objTrans = transform.Find("CC/trans").gameObject;

        m_supportCharacter = transform.Find("BL/support").GetComponent<Transition>(); ;
        m_infoPointSC = transform.Find("BL/info_point");

        m_opponentCharacter = transform.Find("BR/opponent").GetComponent<Transition>(); ;
        m_infoPointVC = transform.Find("BR/info_point");

        m_infoBubble = transform.Find("Generic").GetComponent<InfoBubble>();

        if (CustomPlayerPref.HasKey("_kDoneShowingPlayerNPC") && CustomPlayerPref.GetInt("_kDoneShowingPlayerNPC", 0) == 1 && FTUE.Instance.CurrentStageFTUE != eFTUE_STAGE.INTRO)
        {
            doneShowingPlayerNPC = true;
        }
    }

    /// <summary>
    /// use this for initialization
    /// </summary>
    private void Start ()
    {
        base.Start();

        // Tapping Generic/trans closes the bubble through CloseButtonDelegate.
        m_trans = transform.Find("Generic/trans").GetComponent<UIButton>();
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);

        // Hidden until a Show call turns it on.
        m_objTrans.SetActive(false);
    }
	
    /// <summary>
    /// Update is called once per frame
    /// </summary>
	private void Update ()
    {
        base.Update();
    }
    #endregion


    #region Public Methods/Delegates
    /// <summary>
    /// Closes the support.
    /// </summary>
    public void CloseSupport()
    {
        // Passes m_trans, so the drawer reset runs just as it does for a tap.
        CloseButtonDelegate(m_trans);
    }

    /// <summary>
    /// Close_s the button delegate.
    /// </summary>
    /// <param name="obj">Object.</param>
    public void CloseButtonDelegate(IUIObject obj)
    {
        // Only the trans button resets OpenRobotDrawerGeneration; other senders skip this.
        if (obj == m_trans)
        {
            Globals.OpenRobotDrawerGeneration = eGenerationType.NONE;
        }
        m_infoBubble.HideInfoBubble();

        // Delays Close until the bubble's fade time has passed; Invoke finds Close by name, so
        // renaming it stops the close.
        Invoke("Close", m_infoBubble.fadeTime);
    }
    #endregion


    #region Support Character & Opponent Character Functions
    /// <summary>
    /// Close this instance. 
    /// </summary>
    private void Close()
    {
        // Both characters are sent off screen, whichever one was shown.
        m_supportCharacter.TransitToOffScreen(null);
        m_opponentCharacter.TransitToOffScreen(null);

        m_objTrans.SetActive(false);

        // The callback is not cleared afterwards; it stays until the next Show call replaces it.
        if (m_callback != null)
        {
            m_callback();
        }
    }

    /// <summary>
    /// Shows the player support character.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="msg">Message.</param>
    public static void ShowPlayerSupportCharacter(string title, string msg, InfoBubble.eCallOfAction callOfAtion, System.Action callback = null)
    {
        // Saved and set at once, before the slide-in starts.
        CustomPlayerPref.SetInt("_kDoneShowingPlayerNPC", 1);
        doneShowingPlayerNPC = true;

        m_objTrans.SetActive(true);
        m_objTrans.GetComponent<UIButton>().controlIsEnabled = true;
        m_title = title;
        m_msg = msg;
        m_callback = callback;

        // The bubble opens only in the transition's completion delegate, after the character has
        // arrived.
        m_supportCharacter.TransitToOnScreen(delegate
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DIALOG_APPEAR"], Globals.SFXVol, false, "amtag_SFX");
            }

            m_infoBubble.ShowInfoBubble(m_infoPointSC.position, InfoBubble.eBubbleAlignement.BottomLeft, m_title, m_msg, 8f, callOfAtion);
        });
    }

    /// <summary>
    /// Shows the opponent support character.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="msg">Message.</param>
    /// <param name="npc">Npc.</param>
    public static void ShowNPCSupportCharacter(string title, string msg, string npc, System.Action callback)
    {
        m_objTrans.SetActive(true);
        m_objTrans.GetComponent<UIButton>().controlIsEnabled = true;
        m_title = title;
        m_msg = msg;
        m_callback = callback;

        // The opponent's texture is loaded from Resources under boss/map/ plus the npc name.
        m_opponentCharacter.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/map/" + npc);

        m_opponentCharacter.TransitToOnScreen(delegate
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DIALOG_APPEAR"], Globals.SFXVol, false, "amtag_SFX");
            }

            // This overload always passes no call-of-action; the other overload takes one as a
            // parameter.
            m_infoBubble.ShowInfoBubble(m_infoPointVC.position, InfoBubble.eBubbleAlignement.BottomRight, m_title, m_msg, 8f, InfoBubble.eCallOfAction.None);
        });
    }

    /// <summary>
    /// Shows the opponent support character.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="msg">Message.</param>
    /// <param name="npc">Npc.</param>
    public static void ShowNPCSupportCharacter(string title, string msg, string npc, InfoBubble.eCallOfAction callOfAtion, System.Action callback)
    {
        m_objTrans.SetActive(true);
        m_title = title;
        m_msg = msg;
        m_callback = callback;

        m_opponentCharacter.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/map/" + npc);

        m_opponentCharacter.TransitToOnScreen(delegate
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DIALOG_APPEAR"], Globals.SFXVol, false, "amtag_SFX");
            }

            m_infoBubble.ShowInfoBubble(m_infoPointVC.position, InfoBubble.eBubbleAlignement.BottomRight, m_title, m_msg, 8f, callOfAtion);
        });
    }
    #endregion
}
