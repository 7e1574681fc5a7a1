/*
 * Builds an in-game help list from a comma-separated text resource and shows each entry's
 * localized title and description in a scroll list. Awake wires the close controls, hides the
 * screen and then reads the data. Reading the data adds one list item per data row, so item i and
 * m_dataList[i] stay paired. ShowScreen later fills each item's text by that shared index.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameHelp : PopupBase, IMenuScreen
{
    UIButton m_trans;
    UIButton m_closeButton;
    UIScrollList m_helpScrollList;
    List<HelpData> m_dataList;
 
    protected override void Awake()
    {
        // GetAllHandler must run before ReadData, because ReadData adds items to m_helpScrollList,
        // which is only found there.
        base.Awake();
        this.GetAllHandler();
        ReadData();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_trans = transform.Find("help/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("help/bg/close_button").GetComponent<UIButton>();
        m_helpScrollList = transform.Find("help/help_list").GetComponent<UIScrollList>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);

        // The help screen starts hidden right after setup.
        HideScreen();
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        gameObject.SetActive(true);
        // Text is filled in on every show, not when the rows are read, so lookups by text id
        // happen at display time.
        SetData();
        m_helpScrollList.PositionItems();
    }

    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);
        gameObject.SetActive(false);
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

    void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Only deactivates the object and does not call HideScreen, so the base class hide logic
        // is skipped on this path.
        gameObject.SetActive(false);
    }

    void ContactUsButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        Application.OpenURL("mailto:" + "support@mail.example" + "?Subject=" + "Whats%20Your%20Problem%20Dude!");
    }

    void ReadData()
    {
        m_dataList = new List<HelpData>();
        TextAsset data = (TextAsset)Resources.Load("data/help");
        string[] lines = data.text.Split('\n');
        foreach (string line in lines)
        {
            // Skips blank lines and any line containing '#' anywhere, not just at the start.
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
                continue;
            string[] columns = line.Split(',');
            GameObject tempObj = Instantiate(Resources.Load("menu_prefabs/HelpContainer")) as GameObject;
            // Each row needs at least one comma: column 0 is the title id and column 1 is the
            // description id.
            HelpData data1 = new HelpData(columns[0], columns[1]);
            m_dataList.Add(data1);
            m_helpScrollList.AddItem(tempObj);
            m_helpScrollList.PositionItems();
        }
    }

    void SetData()
    {
        // Walks the scroll list by index and relies on each item having a matching m_dataList
        // entry at the same position.
        for (int i = 0; i < m_helpScrollList.Count; i++)
        {
            GameObject tempObj = m_helpScrollList.GetItem(i).gameObject;

            SpriteText title = tempObj.transform.Find("title").GetComponent<SpriteText>();

            title.Text = GetTextById(m_dataList[i].title);
            SpriteText desc = tempObj.transform.Find("desc").GetComponent<SpriteText>();
           
            desc.Text = GetTextById(m_dataList[i].desc);
        }
    }
}
