using UnityEngine;
using System.Collections;

/// <summary>
/// Photo screen opened from the garage camera button. The garage camera stays on the selected
/// robot (MenuController pins its zoom); the capture button asks the camera's CaptureScreenShot for
/// a screenshot at the end of the frame and then opens PhotoSharePopUp to share it. Back returns to
/// the garage.
/// </summary>
public class PhotoMode : MenuBaseScreen, IMenuScreen
{
	UIButton m_captureButton;
	UIButton m_backButton;
	bool m_bIsCapturing;

	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public void GetAllHandler()
	{
		m_captureButton = transform.Find("BC/capture_button").GetComponent<UIButton>();
		m_backButton = transform.Find("TL/back_button").GetComponent<UIButton>();

		m_captureButton.SetValueChangedDelegate(CaptureButtonDelegate);
		m_backButton.SetValueChangedDelegate(BackButtonDelegate);
	}

	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		m_bIsCapturing = false;
		m_captureButton.gameObject.SetActive(true);
		m_backButton.gameObject.SetActive(true);
	}

	public bool HideScreen(bool immidiate = false)
	{
		StopAllCoroutines();
		m_bIsCapturing = false;
		gameObject.SetActive(false);
		return true;
	}

	public void UpdateScreen()
	{
	}

	public string BackScreenName()
	{
		return "GarageScreen";
	}

	void CaptureButtonDelegate(IUIObject obj)
	{
		if (m_bIsCapturing)
			return;

		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "photo_mode_screen", "capture_button", 0);
		StartCoroutine(CapturePhoto());
	}

	/// <summary>
	/// The buttons are hidden for the shot; CaptureScreenShot writes Screenshot.png after the
	/// camera renders and clears the flag. The share popup follows.
	/// </summary>
	IEnumerator CapturePhoto()
	{
		m_bIsCapturing = true;
		m_captureButton.gameObject.SetActive(false);
		m_backButton.gameObject.SetActive(false);

		Globals.CaptureScreenShot = true;
		yield return new WaitForEndOfFrame();
		yield return null;

		m_captureButton.gameObject.SetActive(true);
		m_backButton.gameObject.SetActive(true);
		m_bIsCapturing = false;

		MenuControllerObject.ShowPopupScreen("PhotoSharePopUp");
	}

	void BackButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}

		MenuControllerObject.ShowMenuScreen(BackScreenName());
	}
}
