/*
 * Popup that shows the fight-count bonus a player has earned and credits its gems. ShowPopup
 * stores a callback and activates the object, and ShowScreen looks up the bonus whose fight count
 * equals today's win count, adds its gems to the balance and fills the message and amount texts.
 * Collect plays a particle burst and closes one second later, while tapping the background closes
 * at once. Both ways of closing hide the mini popup, refresh the user data screen and pass an
 * empty string to the stored callback.
 */
using System;
using UnityEngine;

public class DailyBonusCollectionPopUp : PopupBase, IMenuScreen {
    private UIButton m_trans;
    private UIButton m_collectButton;
    private SpriteText m_dailyActivityMsg;
    private SpriteText m_amountText;

    private Action<string> m_callback;
    private GameObject m_gameObject;
    private ParticleSystem m_gemsRewardCollectionVFX;

	// Use this for initialization
	private void Awake () {
        base.Awake();
        m_gameObject = base.gameObject;

        // Every child path must exist in the prefab, because a missing child gives null from Find
        // and the GetComponent call on it then throws.
        m_trans = base.transform.Find("bg/trans").GetComponent<UIButton>();
        m_collectButton = base.transform.Find("collect_button").GetComponent<UIButton>();

        m_gemsRewardCollectionVFX = m_collectButton.transform.Find("GemCollectionVFX").GetComponent<ParticleSystem>();
        m_dailyActivityMsg = base.transform.Find("daily_activity_msg").GetComponent<SpriteText>();
        m_amountText = base.transform.Find("amount").GetComponent<SpriteText>();

        m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);		
	}

    // Use this for initialization
    private void Start () {
        base.Start();
	}

    // Update is called once per frame
	private void Update () {
        base.Update();
	}


    #region Screen Methods

    public void ShowScreen(bool immidiate = false) {
        base.ShowScreen(immidiate);
        int index = DailyRewardManager.Instance.GetDailyBonusIndex();
        // GetDailyBonusIndex returns -1 when the win count equals no threshold; for example, 7
        // wins against thresholds 5, 10 and 25 adds no gems and leaves both texts as they were.
        if (index != -1) {
            int gems = DailyRewardManager.Instance.DailyBonusList[index].BonusGems;
            // Gems are credited when the screen is shown, not when collect is pressed.
            UserData.Instance.BalanceCurrency.AddGems(gems);
            m_dailyActivityMsg.Text = string.Format(GetTextById("daily_activity_msg"), DailyRewardManager.Instance.DailyBonusList[index].Fights);
            m_amountText.Text = "‰ " + gems;
        }
    }

    public bool HideScreen(bool immidiate = false) {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen() {
        base.UpdateScreen();
    }

    public string BackScreenName() {
        base.BackScreenName();
        return string.Empty;
    }
    #endregion

    #region Button Event Method

    private void CloseButtonDelegate(IUIObject obj) {
        if(UISFXHelper.uiSfxDict.Count>0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        ClosePopop();
    }

    /// <summary>
    /// This method is also called by its name as a string from CollectButtonDelegate, so renaming
    /// it means updating that string too.
    /// </summary>
    private void ClosePopop() {
        MenuControllerObject.HideMiniPopupScreen();
        MenuControllerObject.UserDataScreenObject.UpdateScreen();
        //if screen was called with a callback
        if (m_callback != null) {
            //callback with no return value because some screen do not provide return value at all
            m_callback(string.Empty);
        }
    }

    private void CollectButtonDelegate(IUIObject obj) {
        m_gemsRewardCollectionVFX.Emit(25);
        // The one-second delay lets the 25 emitted particles play on the collect button before the
        // popup hides.
        Invoke("ClosePopop", 1.0f);
    }
    #endregion
    public void ShowPopup(Action<string> callback) {
        //if some other pop up is visible then hide it first
        if (GenericPopup.IsAnyPopupVisible)
            GenericPopup.HidePopup();
        //set the callback
        m_callback = callback;
        m_gameObject.SetActive(true);
    }
}
