/*
 * Drives one shared modal popup through static state. Awake caches the child widgets and wires the
 * button handlers, and Start hides the popup. Callers open it with a static ShowPopup that records
 * a PopupType and a callback. The type decides which buttons appear and which close paths work.
 * Button handlers close the popup first and then pass "yes", "no" or an empty string to the
 * callback. The widgets used are those of the instance that most recently ran Awake.
 */
using UnityEngine;
using System;

public class GenericPopup : MenuBaseScreen {

	public enum PopupType {
		None,
		Confirm,
		Buy,
        YesNo,
        Ok,
        Retry,
        Connecting
	};

	/// <summary>
	/// All of these are filled by Awake. ShowPopup returns early until then, but HidePopup and
	/// HidePopupUsingBack go straight to ClosePopop and need these references set.
	/// </summary>
	private static GameObject m_popup;
    private static GameObject m_loader;
	private static UIButton m_trans;
	private static UIButton m_closeButton;
	private static SpriteText m_title;
	private static SpriteText m_msg1;
	private static SpriteText m_msg2;
	private static SpriteText m_confirmText;
	private static SpriteText m_gemsText;
	private static UIButton m_confirmButton;
	private static UIButton m_buyButton;
    private static UIButton m_yesButton;
    private static UIButton m_noButton;
    // The yes/no captions that a custom-caption popup replaced; put back when it closes.
    private static string m_yesDefaultTxt;
    private static string m_noDefaultTxt;
	/// <summary>
	/// Closing does not reset this, so the close rules keep following the last shown type until the
	/// next ShowPopup.
	/// </summary>
	private static PopupType m_popupType;
	/// <summary>
	/// Each ShowPopup replaces this callback, and closing never clears it.
	/// </summary>
	private static Action<string> m_callback;
	private static GameObject m_gameObject;
    private static GameObject m_arrowObject;
    private static bool m_isAnyPopupVisible = false;

	protected override void Awake() {
		base.Awake();
	
		m_gameObject = gameObject;
		m_popup = transform.Find("popup").gameObject;
        m_loader = transform.Find("loader").gameObject;
        m_trans = transform.Find("trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("popup/bg/close_button").GetComponent<UIButton>();
		m_confirmButton = transform.Find("popup/confirm_button").GetComponent<UIButton>();
		m_buyButton = transform.Find("popup/buy_button").GetComponent<UIButton>();
        m_yesButton = transform.Find("popup/yes_button").GetComponent<UIButton>();
        m_noButton = transform.Find("popup/no_button").GetComponent<UIButton>();
		m_title = transform.Find("popup/title").GetComponent<SpriteText>();
		m_msg1 = transform.Find("popup/msg1").GetComponent<SpriteText>();
		m_msg2 = transform.Find("popup/msg2").GetComponent<SpriteText>();
		m_confirmText = transform.Find("popup/confirm_button/confirm_text").GetComponent<SpriteText>();
		m_gemsText = transform.Find("popup/buy_button/gems_text").GetComponent<SpriteText>();
        m_arrowObject = transform.Find("popup/arrow").gameObject;
		
		m_confirmButton.SetValueChangedDelegate(ConfirmButtonDelegate);
		m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
        m_yesButton.SetValueChangedDelegate(YesButtonDelegate);
        m_noButton.SetValueChangedDelegate(NoButtonDelegate);
		// The backdrop and the close button share one handler, so both follow the same type-based
		// rules.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
	}

	protected override void Start () {
		base.Start();
		ClosePopop();
	}
	
	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// Does nothing for None, Retry and Connecting, so those popups stay open. Ok and YesNo popups
	/// close and send an empty string to the callback. Buy and Confirm popups close without calling
	/// it.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj) {
        if (m_popupType == GenericPopup.PopupType.None || m_popupType == GenericPopup.PopupType.Retry || m_popupType == GenericPopup.PopupType.Connecting)
            return;

        if (m_popupType == PopupType.Ok || m_popupType == PopupType.YesNo)
        {
            if (UISFXHelper.uiSfxDict.Count > 0) {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }
            ClosePopop();
            if (m_callback != null) {
                m_callback("");
            }
            return;
        }

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        ClosePopop();
	}

    /// <summary>
    /// Restores any replaced yes/no captions, hides every button and deactivates the root object.
    /// The loader and popup children are left as they are, because ShowPopup sets them again on the
    /// next open.
    /// </summary>
    private static void ClosePopop() {
        m_isAnyPopupVisible = false;
        // This is non-null only after a custom-caption YesNo popup, so the restore runs once and
        // then clears the saved texts.
        if (m_yesDefaultTxt != null) {
            m_yesButton.GetComponentInChildren<SpriteText>(true).Text = m_yesDefaultTxt;
            m_noButton.GetComponentInChildren<SpriteText>(true).Text = m_noDefaultTxt;
            m_yesDefaultTxt = null;
            m_noDefaultTxt = null;
        }
		m_confirmButton.gameObject.SetActive(false);
		m_buyButton.gameObject.SetActive(false);
        m_yesButton.gameObject.SetActive(false);
        m_noButton.gameObject.SetActive(false);
		m_closeButton.gameObject.SetActive(false);
		m_gameObject.SetActive(false);
	}

	/// <summary>
	/// Confirm, Buy, Yes and No all close before calling back. A callback that opens a new popup
	/// therefore keeps it open.
	/// </summary>
	private void ConfirmButtonDelegate(IUIObject obj) {
		ClosePopop();
		if (m_callback != null) {
			m_callback("");
		}
	}
	
	private void BuyButtonDelegate(IUIObject obj) {
		ClosePopop();
		if (m_callback != null) {
			m_callback ("");
		}
	}

    private void YesButtonDelegate(IUIObject obj)
    {
        ClosePopop();
        if (m_callback != null)
        {
            m_callback("yes");
        }
    }

    private void NoButtonDelegate(IUIObject obj)
    {
        ClosePopop();
        if (m_callback != null)
        {
            m_callback("no");
        }
    }

    public static bool IsAnyPopupVisible
    {
        get { return m_isAnyPopupVisible; }
    }

    /// <summary>
    /// True once an instance has run Awake. A destroyed GameObject compares equal to null in Unity,
    /// so this turns false after destruction.
    /// </summary>
    public static bool IsAvailable
    {
        get
        {
            if (m_gameObject != null)
            {
                return true;
            }

            return false;
        }
    }

	/// <summary>
	/// The single caption becomes the confirm button's text and, for Buy, the gems text as well.
	/// All four action buttons are hidden first, and the switch shows only those of the given type.
	/// Retry shows the confirm button with no close button. Connecting shows only the loader, so
	/// HidePopup or HidePopupUsingBack must end it.
	/// </summary>
	public static void ShowPopup(string title, string msg1, string msg2, string buttonCaption, PopupType type, Action<string> callback , bool showArrow = false) {
        if (m_gameObject == null) {
            return;
        }

        m_isAnyPopupVisible = true;

        m_arrowObject.SetActive(false);

        if (m_gameObject == null) return;
		m_popupType = type;
		m_callback = callback;
		m_gameObject.SetActive(true);
		m_popup.SetActive(true);
        m_loader.SetActive(false);
		m_title.Text = title;
		m_msg1.Text = msg1;
		m_msg2.Text = msg2;
		m_confirmText.Text = buttonCaption;
		

		m_confirmButton.gameObject.SetActive(false);
		m_buyButton.gameObject.SetActive(false);
        m_yesButton.gameObject.SetActive(false);
        m_noButton.gameObject.SetActive(false);
		
		switch(m_popupType) {
		case PopupType.None:

			break;
		case PopupType.Buy:
			m_buyButton.gameObject.SetActive(true);
			m_closeButton.gameObject.SetActive(true);
			m_gemsText.Text = buttonCaption;
			break;
		case PopupType.Confirm:
			m_confirmButton.gameObject.SetActive(true);
			m_closeButton.gameObject.SetActive(true);
			break;
        case PopupType.YesNo:
            m_yesButton.gameObject.SetActive(true);
            m_noButton.gameObject.SetActive(true);
            m_closeButton.gameObject.SetActive(true);
            break;
        case PopupType.Ok:
            m_confirmButton.gameObject.SetActive(true);
            m_closeButton.gameObject.SetActive(true);
            break;
        case PopupType.Retry:
            m_confirmButton.gameObject.SetActive(true);
            break;
        case PopupType.Connecting:
            m_loader.SetActive(true);
            break;
        }
	}

    /// <summary>
    /// Follows the same flow as the other overload. The two captions are used only for YesNo, where
    /// they replace the yes and no texts. The confirm caption is left as it was.
    /// </summary>
    public static void ShowPopup(string title, string msg1, string msg2, string button1Txt, string button2Txt, PopupType type, Action<string> callback, bool showArrow = false)
    {
        if (m_gameObject == null) {
            return;
        }

        m_isAnyPopupVisible = true;

        m_arrowObject.SetActive(false);

        if (m_gameObject == null) return;
        m_popupType = type;
        m_callback = callback;
        m_gameObject.SetActive(true);
        m_popup.SetActive(true);
        m_loader.SetActive(false);
        m_title.Text = title;
        m_msg1.Text = msg1;
        m_msg2.Text = msg2;

        m_confirmButton.gameObject.SetActive(false);
        m_buyButton.gameObject.SetActive(false);
        m_yesButton.gameObject.SetActive(false);
        m_noButton.gameObject.SetActive(false);

        switch (m_popupType)
        {
            case PopupType.None:

                break;
            case PopupType.Buy:
                m_buyButton.gameObject.SetActive(true);
                m_closeButton.gameObject.SetActive(true);
                break;
            case PopupType.Confirm:
                m_confirmButton.gameObject.SetActive(true);
                m_closeButton.gameObject.SetActive(true);
                break;
            case PopupType.YesNo:
                m_yesButton.gameObject.SetActive(true);
                m_noButton.gameObject.SetActive(true);
                m_closeButton.gameObject.SetActive(true);
                // Saves the original captions only if none are saved yet. Two custom YesNo popups
                // in a row then still restore the originals on close.
                if (m_yesDefaultTxt == null) {
                    m_yesDefaultTxt = m_yesButton.GetComponentInChildren<SpriteText>().Text;
                    m_noDefaultTxt = m_noButton.GetComponentInChildren<SpriteText>().Text;
                }
                m_yesButton.GetComponentInChildren<SpriteText>().Text = button1Txt;
                m_noButton.GetComponentInChildren<SpriteText>().Text = button2Txt;
                Debug.Log(button1Txt + " " + button2Txt);
                break;
            case PopupType.Ok:
                m_confirmButton.gameObject.SetActive(true);
                m_closeButton.gameObject.SetActive(true);
                break;
            case PopupType.Retry:
                m_confirmButton.gameObject.SetActive(true);
                break;
            case PopupType.Connecting:
                m_loader.SetActive(true);
                break;
        }
    }

	/// <summary>
	/// Closes any popup except a Retry popup, including Connecting and None.
	/// </summary>
	public static void HidePopup() {
        if (m_popupType != PopupType.Retry) {
            ClosePopop();
        }
	}

    /// <summary>
    /// Also leaves a None popup open, so the back key cannot dismiss it.
    /// </summary>
    public static void HidePopupUsingBack() {
        if (m_popupType != PopupType.None && m_popupType != PopupType.Retry) {
            ClosePopop();
        }
    }
}
