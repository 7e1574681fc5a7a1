/*
 * Builds a help list from the "data/help" text resource. Each usable line gives a title id and a
 * description id, kept in order and shown as one HelpContainer item in a scroll list. GetTextById
 * resolves the ids in Awake and again on every ShowScreen, so the shown texts are refreshed each
 * time the screen opens. The buttons close the popup, return to the settings popup or open a mail
 * link.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds text ids rather than display text, and GetTextById turns them into strings.
/// </summary>
public struct HelpData
{
    public string title;
    public string desc;

    public HelpData(string _title, string _desc)
    {
        title = _title;
        desc = _desc;
    }
}

public class HelpPopUp : PopupBase ,IMenuScreen  {

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_backButton;
    private UIButton m_contactButton;

    private UIScrollList m_helpScrollList;
    private List<HelpData> m_dataList = null;
	
	// Use this for initialization
	protected override void Awake () {
        base.Awake();

        GetAllHandler();

        ReadData();
    }
	
	protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

    #region IMenuScreen
    public void GetAllHandler()
    {
        base.GetAllHandler();
       
        m_trans = transform.Find("help/bg/trans").GetComponent<UIButton>();

        m_closeButton = transform.Find("help/bg/close_button").GetComponent<UIButton>();
        m_backButton = transform.Find("help/back_button").GetComponent<UIButton>();
        m_contactButton = transform.Find("help/contactus_button").GetComponent<UIButton>();
        m_helpScrollList = transform.Find("help/help_list").GetComponent<UIScrollList>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);

		m_contactButton.SetValueChangedDelegate (ContactUsButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        SetData();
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

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    /// <summary>
    /// Opens the "SettingsPopupScreen" popup instead of just closing this one.
    /// </summary>
    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
    }

    /// <summary>
    /// Opens a mailto link through the platform's mail handler.
    /// </summary>
    private void ContactUsButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        Application.OpenURL("mailto:support@studio.example?Subject=How%20can%20we%20help%20you?");
    }

    /// <summary>
    /// Skips any line that contains "#" anywhere or holds only whitespace, such as "# header" or a
    /// blank last line. Each other line is split on commas into a title id (tokens[0]) and a
    /// description id (tokens[1]). A line without a comma has no tokens[1] and raises
    /// IndexOutOfRangeException. The list is repositioned after every added item.
    /// </summary>
    private void ReadData()
    {
        m_dataList = new List<HelpData>();
        TextAsset file = (TextAsset)Resources.Load("data/help");
        string[] lines = file.text.Split('\n');

        foreach (string line in lines)
        {
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }
            string[] tokens = line.Split(',');
            GameObject content = Instantiate(Resources.Load("menu_prefabs/HelpContainer")) as GameObject;
			HelpData data = new HelpData(tokens[0], tokens[1]);
            m_dataList.Add(data);

            SpriteText t = content.transform.Find("title").GetComponent<SpriteText>();
            t.Text = GetTextById(data.title);

            SpriteText d = content.transform.Find("desc").GetComponent<SpriteText>();
            d.Text = GetTextById(data.desc);

            m_helpScrollList.AddItem(content);

            m_helpScrollList.PositionItems();
        }
    }

    /// <summary>
    /// The list items and m_dataList are in the same order, because ReadData adds them together.
    /// The i-th item gets the i-th pair of ids.
    /// </summary>
    private void SetData()
    {
        for (int i = 0; i < m_helpScrollList.Count; i++)
        {
            GameObject content = m_helpScrollList.GetItem(i).gameObject;

            SpriteText t = content.transform.Find("title").GetComponent<SpriteText>();
            t.Text = GetTextById(m_dataList[i].title);

            SpriteText d = content.transform.Find("desc").GetComponent<SpriteText>();
            d.Text = GetTextById(m_dataList[i].desc);
        }

        m_helpScrollList.PositionItems();
    }
}
