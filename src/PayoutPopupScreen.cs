/*
 * Shows the championship fund popup and keeps it in step with SalaryPayoutSystem. Awake resolves
 * every child widget by a fixed path and wires the buttons. ShowScreen applies the tutorial gate
 * through ButtonControl and then fills the popup, and Update refreshes the gold and countdown once
 * a second. Each button changes SalaryPayoutSystem or the player's currency and then calls
 * UpdateScreen, which reads everything back, so the popup holds no copy of the fund's state.
 */
using UnityEngine;
using System;

/// <summary>
/// Championship fund popup for SalaryPayoutSystem: the gold accrued so far out of the storage
/// capacity, the rate, the time until storage is full and a collect button; below it the next
/// rate mission (total stars) and the next capacity mission (total upgrades). A mission whose
/// condition is met is collected for free and raises the rate or the capacity; one not yet met can
/// be skipped for its gem price. During the tutorial only collect is enabled (MapScreen enables the
/// rest when the tutorial ends), and collecting moves the FTUE from the championship fund stage on
/// to the second fight, which nothing else does.
/// </summary>
public class PayoutPopupScreen : PopupBase, IMenuScreen
{
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_collectButton;
	SpriteText m_salaryText;
	SpriteText m_rateText;
	SpriteText m_fullTimeText;

	UIButton m_rateCollectButton;
	UIButton m_rateSkipButton;
	SpriteText m_rateMissionText;
	SpriteText m_rateSkipPrice;

	UIButton m_capacityCollectButton;
	UIButton m_capacitySkipButton;
	SpriteText m_capacityMissionText;
	SpriteText m_capacitySkipPrice;

	/// <summary>
	/// Remembered so that every RefreshMissions call can give the mission buttons the same enabled
	/// state that ButtonControl last set.
	/// </summary>
	bool m_bButtonsEnabled = true;
	/// <summary>
	/// Starts at 0, so the first Update refreshes at once; after that it refreshes each time
	/// Time.time passes this mark.
	/// </summary>
	float m_fNextRefreshTime;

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

		// The accrued gold and the countdown move with time, as on the garage: refreshed once a
		// second.
		if (Time.time >= m_fNextRefreshTime)
		{
			m_fNextRefreshTime = Time.time + 1.0f;
			RefreshSalary();
		}
	}

	public override void GetAllHandler()
	{
		base.GetAllHandler();

		// Each path must exist under the popup: otherwise Find returns null and the GetComponent
		// call on it throws.
		m_trans = transform.Find("payout/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("payout/bg/close_button").GetComponent<UIButton>();
		m_collectButton = transform.Find("payout/collect_button").GetComponent<UIButton>();
		m_salaryText = transform.Find("payout/salary_text").GetComponent<SpriteText>();
		m_rateText = transform.Find("payout/rate_text").GetComponent<SpriteText>();
		m_fullTimeText = transform.Find("payout/full_time_text").GetComponent<SpriteText>();

		m_rateCollectButton = transform.Find("payout/rate_mission/collect_button").GetComponent<UIButton>();
		m_rateSkipButton = transform.Find("payout/rate_mission/skip_button").GetComponent<UIButton>();
		m_rateMissionText = transform.Find("payout/rate_mission/mission_text").GetComponent<SpriteText>();
		m_rateSkipPrice = transform.Find("payout/rate_mission/skip_button/gems_text").GetComponent<SpriteText>();

		m_capacityCollectButton = transform.Find("payout/capacity_mission/collect_button").GetComponent<UIButton>();
		m_capacitySkipButton = transform.Find("payout/capacity_mission/skip_button").GetComponent<UIButton>();
		m_capacityMissionText = transform.Find("payout/capacity_mission/mission_text").GetComponent<SpriteText>();
		m_capacitySkipPrice = transform.Find("payout/capacity_mission/skip_button/gems_text").GetComponent<SpriteText>();

		// The backdrop button and the close button share one delegate, so both close the popup and
		// refresh the garage badge in the same way.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
		m_rateCollectButton.SetValueChangedDelegate(RateCollectDelegate);
		m_rateSkipButton.SetValueChangedDelegate(RateSkipDelegate);
		m_capacityCollectButton.SetValueChangedDelegate(CapacityCollectDelegate);
		m_capacitySkipButton.SetValueChangedDelegate(CapacitySkipDelegate);
	}

	public override void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

		// Runs before UpdateScreen so that m_bButtonsEnabled is already set when the missions are
		// drawn; ButtonControl also refreshes the missions itself.
		ButtonControl(FTUE.Instance.IsFTUEComplete);

		UpdateScreen();
	}

	public new bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		return true;
	}

	public override void UpdateScreen()
	{
		base.UpdateScreen();

		RefreshSalary();
		RefreshMissions();
	}

	public override string BackScreenName()
	{
		// The base is called for its side effects and its result is dropped, so the back key never
		// leaves this popup.
		base.BackScreenName();
		return string.Empty;
	}

	/// <summary>
	/// Enables or disables every button but collect, which stays usable for the tutorial.
	/// </summary>
	public void ButtonControl(bool enable)
	{
		m_bButtonsEnabled = enable;

		// In the tutorial these stay disabled, so the player cannot close the popup before
		// collecting.
		m_trans.controlIsEnabled = enable;
		m_closeButton.controlIsEnabled = enable;
		// Reapplies the new state at once, because the mission buttons read m_bButtonsEnabled only
		// when they are refreshed.
		RefreshMissions();
	}

	void RefreshSalary()
	{
		SalaryPayoutSystem salary = SalaryPayoutSystem.Instance;
		int accumulated = salary.SalaryAccumulated;

		// For example, 120 accrued with a capacity of 500 reads as the gold symbol followed by
		// "120 / 500".
		m_salaryText.Text = Globals.GoldSymbol + accumulated + " / " + salary.StorageCapacity;
		m_rateText.Text = string.Format(GetTextById("payout_rate_text"), Globals.GoldSymbol + salary.GererationRate);

		if (salary.IsPayoutFull)
			m_fullTimeText.Text = GetTextById("payout_full_text");
		else
			m_fullTimeText.Text = GetTextById("payout_time_text") + " " + Utility.FormatTime(salary.MaxTimeInSecondsToFullSalary);

		// With nothing accrued the collect button is disabled. The once-a-second refresh enables
		// it again as gold comes in.
		m_collectButton.controlIsEnabled = accumulated > 0;
	}

	void RefreshMissions()
	{
		SalaryPayoutSystem salary = SalaryPayoutSystem.Instance;

		// When the index is past the last mission, the max text is shown instead and both buttons
		// are hidden.
		if (salary.GenerationRateMissionIndex < SalaryPayoutSystem.MAX_RATE_MISSIONS)
		{
			SalaryPayoutSystem.MissionData mission = salary.GenerationRateMissionData;
			bool done = IsRateMissionDone;
			// The progress count is capped at the condition: with 14 stars and a condition of 10
			// it reads "(10/10)".
			m_rateMissionText.Text = string.Format(GetTextById("payout_rate_mission"), mission.ConditionValue, mission.IncrementValue)
				+ " (" + Mathf.Min(PlayerProgression.Instance.PlayerTotalStarCount(), mission.ConditionValue) + "/" + mission.ConditionValue + ")";
			m_rateSkipPrice.Text = Globals.GemSymbol + mission.SkipPrice;
			// Only one button of the pair is visible: collect when the condition is met, skip when
			// it is not.
			ShowMissionButtons(m_rateCollectButton, m_rateSkipButton, done);
		}
		else
		{
			m_rateMissionText.Text = GetTextById("payout_rate_max");
			m_rateCollectButton.gameObject.SetActive(false);
			m_rateSkipButton.gameObject.SetActive(false);
		}

		if (salary.StorageCapacityMissionIndex < SalaryPayoutSystem.MAX_CAPACITY_MISSIONS)
		{
			SalaryPayoutSystem.MissionData mission = salary.StorageCapacityMissionData;
			bool done = IsCapacityMissionDone;
			m_capacityMissionText.Text = string.Format(GetTextById("payout_capacity_mission"), mission.ConditionValue, mission.IncrementValue)
				+ " (" + Mathf.Min(Globals.TotalUpgradeCount, mission.ConditionValue) + "/" + mission.ConditionValue + ")";
			m_capacitySkipPrice.Text = Globals.GemSymbol + mission.SkipPrice;
			ShowMissionButtons(m_capacityCollectButton, m_capacitySkipButton, done);
		}
		else
		{
			m_capacityMissionText.Text = GetTextById("payout_capacity_max");
			m_capacityCollectButton.gameObject.SetActive(false);
			m_capacitySkipButton.gameObject.SetActive(false);
		}
	}

	void ShowMissionButtons(UIButton collect, UIButton skip, bool done)
	{
		collect.gameObject.SetActive(done);
		skip.gameObject.SetActive(!done);
		// The enabled state goes to both buttons, including the hidden one, so it is already
		// correct when the pair swaps.
		collect.controlIsEnabled = m_bButtonsEnabled;
		skip.controlIsEnabled = m_bButtonsEnabled;
	}

	bool IsRateMissionDone
	{
		// Compares against the current mission's condition, the same value the progress text
		// shows.
		get { return PlayerProgression.Instance.PlayerTotalStarCount() >= SalaryPayoutSystem.Instance.GenerationRateMissionData.ConditionValue; }
	}

	bool IsCapacityMissionDone
	{
		get { return Globals.TotalUpgradeCount >= SalaryPayoutSystem.Instance.StorageCapacityMissionData.ConditionValue; }
	}

	void PlaySfx(string sfx)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[sfx], Globals.SFXVol, false, "amtag_SFX");
		}
	}

	void CloseButtonDelegate(IUIObject obj)
	{
		PlaySfx("_UI_HOME_EXIT");
		MenuControllerObject.HidePopupScreen();
		MenuControllerObject.GarageScreenObject.ShowPayoutBadge();
	}

	void CollectButtonDelegate(IUIObject obj)
	{
		// CollectSalary returns the amount, which is then added to the gold balance and posted to
		// analytics under that same number.
		int gold = SalaryPayoutSystem.Instance.CollectSalary();
		PlaySfx("_UI_BUTTON_TAP_QUICK");
		UserData.Instance.BalanceCurrency.AddGold(gold);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "championship_fund", gold);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		MenuControllerObject.GarageScreenObject.ShowPayoutBadge();

		// Collecting in the tutorial's championship fund stage moves it on to the second league
		// fight, which the garage then starts.
		if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
		{
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			// Hides the popup and hands control to the garage's FTUE flow. The return skips
			// UpdateScreen, since the popup is no longer shown.
			MenuControllerObject.HidePopupScreen();
			MenuControllerObject.GarageScreenObject.CallFTUE();
			return;
		}

		UpdateScreen();
	}

	void RateCollectDelegate(IUIObject obj)
	{
		PlaySfx("_UI_BUTTON_TAP_QUICK");
		// A free collect also takes one from the pending payout count. The gem skips below do not,
		// so only free collects lower that count.
		SalaryPayoutSystem.Instance.IncreaseGenerationRate();
		TakeOnePendingPayout();
		UpdateScreen();
	}

	void CapacityCollectDelegate(IUIObject obj)
	{
		PlaySfx("_UI_BUTTON_TAP_QUICK");
		SalaryPayoutSystem.Instance.IncreaseStorageCapacity();
		TakeOnePendingPayout();
		UpdateScreen();
	}

	void RateSkipDelegate(IUIObject obj)
	{
		int price = SalaryPayoutSystem.Instance.GenerationRateMissionData.SkipPrice;
		// When PayGems returns false, the mission stays as it is and the player is offered the
		// shop instead.
		if (PayGems(price, "payout_rate"))
		{
			SalaryPayoutSystem.Instance.UpgradeGenerationRate();
			UpdateScreen();
		}
	}

	void CapacitySkipDelegate(IUIObject obj)
	{
		int price = SalaryPayoutSystem.Instance.StorageCapacityMissionData.SkipPrice;
		if (PayGems(price, "payout_capacity"))
		{
			SalaryPayoutSystem.Instance.UpgradeStorageCapacity();
			UpdateScreen();
		}
	}

	void TakeOnePendingPayout()
	{
		// Guarded at zero, so repeated collects never push the pending count below 0.
		if (SalaryPayoutSystem.Instance.RemainingPayoutToCollect > 0)
			SalaryPayoutSystem.Instance.RemainingPayoutToCollect--;
		MenuControllerObject.GarageScreenObject.ShowPayoutBadge();
	}

	/// <summary>
	/// Takes the gems, or offers the shop on its gems tab when there are not enough.
	/// </summary>
	bool PayGems(int price, string reason)
	{
		// An exact balance is enough: with 50 gems and a price of 50 the purchase goes through and
		// leaves 0.
		if (UserData.Instance.BalanceCurrency.Gems >= price)
		{
			PlaySfx("_UI_BUTTON_TAP_QUICK");
			UserData.Instance.BalanceCurrency.SubtractGems(price);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", reason, price);
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			return true;
		}

		PlaySfx("_UI_MENU");
		GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm,
			(status) =>
			{
				PlaySfx("_UI_MENU");
				// Set before the shop is shown, so the shop opens on the gems tab.
				ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
				MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
			}, false);
		return false;
	}
}
