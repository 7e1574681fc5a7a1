using UnityEngine;
using System.Collections;

/// <summary>
/// Photo screen opened from the garage camera button (MenuController pins the garage camera's zoom).
/// The capture button asks the camera's CaptureScreenShot for a screenshot and then opens
/// PhotoSharePopUp; back returns to the garage.
/// </summary>
public class PhotoMode : MenuBaseScreen, IMenuScreen
{
	UIButton m_captureButton;
	UIButton m_backButton;

	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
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
	}

	public bool HideScreen(bool immidiate = false)
	{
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
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		StartCoroutine(CapturePhoto());
	}

	// The shot is written after the camera renders this frame; the share popup follows.
	IEnumerator CapturePhoto()
	{
		Globals.CaptureScreenShot = true;
		yield return new WaitForEndOfFrame();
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
