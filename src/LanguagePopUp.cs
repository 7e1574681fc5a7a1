/*
 * Shows a language picker whose rows are built in Awake from a text resource of name~label lines.
 * Each row keeps the parsed name in a hidden label; tapping the row parses that name into an
 * eLanguages value, applies it, sends it to the server and refreshes the player name and the
 * garage screen. Close and trans hide the popup, while back switches to the settings popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguagePopUp : PopupBase, IMenuScreen
{
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_backButton;

	UIScrollList m_languageScrollList;

	#region MonoBehaviour methods

	void Awake()
	{		
		base.Awake();		
		GetAllHandler();
	}
	
	void Start()
	{
		base.Start();			
	}

	void Update ()
	{
		base.Update();
	}
	#endregion
	
	#region PublicMembers
	public void GetAllHandler()
	{
		base.GetAllHandler();
		
		m_trans = transform.Find("language/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("language/bg/close_button").GetComponent<UIButton>();
		m_backButton = transform.Find("language/back_button").GetComponent<UIButton>();

		m_languageScrollList = transform.Find("language/language_scroll_list").GetComponent<UIScrollList>();
		
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_backButton.SetValueChangedDelegate(BackButtonDelegate);

		// The rows are built as part of wiring the handlers, after the scroll list reference has
		// been set.
		ReadDataAndMakeList();
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
		// The items are laid out again each time the popup opens.
		m_languageScrollList.PositionItems();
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
	#endregion
	
	#region Delegates
	
	void BackButtonDelegate(IUIObject obj)
	{	
		if (UISFXHelper.uiSfxDict.Count > 0)
		{ 
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
	}

	void CloseButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{ 
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.HidePopupScreen();
	}
	#endregion
	
	#region UISupportClasses
	void ReadDataAndMakeList()
	{
		List<string> languages = new List<string>();
		List<string> language = new List<string>();
		TextAsset languagesData =  (TextAsset)Resources.Load("data/multilangual/languages");

		// Lines are split on '\n' only; Trim then removes a trailing '\r', so CRLF files parse as
		// well. Any line with a '#' anywhere in it, or one that is blank after trimming, is
		// skipped.
		string[] lines = languagesData.text.Split('\n');
		foreach (string line in lines) 
		{
			if (line.Contains ("#") || string.IsNullOrEmpty(line.Trim ())) {
				continue;
			}
			
			// Every kept line needs a '~', because field 1 is read without a check; field 0 is the
			// name that is later parsed, and field 1 is the visible text.
			string[] subLine = line.Split ('~');
			languages.Add(subLine[0].Trim ());
			language.Add(subLine[1].Trim ());
		}

		for(int i=0; i< languages.Count; i++)
		{
			// One Language_container prefab is created per language, and its button is wired
			// before the item is added to the scroll list.
			GameObject go = Instantiate(Resources.Load("menu_prefabs/Language_container")) as GameObject;

			UIButton changeLangButton = go.transform.Find("language_button").GetComponent<UIButton>();
			changeLangButton.SetValueChangedDelegate(ChangeLanguageDelegate);

			m_languageScrollList.AddItem(go);
			m_languageScrollList.PositionItems();

			SpriteText languageLabel = go.transform.Find("language_button/lang_label").GetComponent<SpriteText>();
			languageLabel.Text = language[i];

			SpriteText languageUsedLabel = go.transform.Find("language_button/language_used").GetComponent<SpriteText>();
			languageUsedLabel.Text = languages[i];

			// The HideGUI layer keeps the name label out of view, while its text stays readable
			// for ChangeLanguageDelegate.
			languageUsedLabel.gameObject.layer = LayerMask.NameToLayer("HideGUI");
		}
	}
	
	void ChangeLanguageDelegate(IUIObject obj) 
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{ 
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		UIButton button = (UIButton) obj;
		// The row's hidden label holds the name written by ReadDataAndMakeList; this Enum.Parse
		// overload is case-sensitive and throws when the text matches no eLanguages member.
		Transform t_langSelected = button.transform.Find("language_used");

		string str = t_langSelected.GetComponent<SpriteText>().Text;
		eLanguages m_language = (eLanguages)Enum.Parse(typeof(eLanguages), str);

		MenuBaseScreen.ChangeLanguage(m_language);

        // The value sent is read back from MenuBaseScreen.SelectedLanguage after ChangeLanguage,
        // not from the locally parsed value.
        ServerCodeWrapper.Instance.UpdateRequest("UpdateSelectedLang", "lang", MenuBaseScreen.SelectedLanguage.ToString());
		
		MenuControllerObject.UserDataScreenObject.SetPlayerName();
		MenuControllerObject.GarageScreenObject.UpdateScreen();
	}
	
	#endregion

}
