/*
 * Tracks the player's first-time-user-experience stage in a lazily created singleton backed by
 * CustomPlayerPref under fixed keys. The constructor loads the stored stage. CheckVersionFTUE
 * compares a stored version with a built-in one: for older saves it forces completion on players
 * past stage 2 and clears a pending salary payout, and it renumbers league star counts once per
 * install. Saving a stage also posts to CustomAnalytics and, for selected stages, sends OneSignal
 * tags.
 */
using UnityEngine;
using System.Collections.Generic;

public class FTUE
{
	const string Key_FTUESTAGE = "FTUESTAGE";
	const string Key_FTUEVERSION = "FTUEVERSION";
	/// <summary>
	/// Any stored version below this value triggers the upgrade branch in CheckVersionFTUE once,
	/// after which this value is written back.
	/// </summary>
	const int m_iCurrentVerisonFTUE = 6;
	const string Key_LEAGUEPROGRESSCHANGE = "LEAGUEPROGRESSCHANGE";

	private static FTUE m_instance;
	private eFTUE_STAGE m_currentStageFTUE;
	private FTUE()
	{
		// The fallback is the field's current value, which is still the enum's default of 0 at
		// this point.
		m_currentStageFTUE = (eFTUE_STAGE)CustomPlayerPref.GetInt(Key_FTUESTAGE,(int)m_currentStageFTUE);

		// On a first run the stage is 0, so it is written back at once, which also posts the
		// analytics event for that stage.
		if((int) m_currentStageFTUE == 0)
		{
			SaveCurrentFTUEStage();
		}
	}

	public static FTUE Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new FTUE();
			}
			
			return m_instance;
		}
	}

	public void CheckVersionFTUE()
	{
		int iVersionPreviouslyStored = CustomPlayerPref.GetInt(Key_FTUEVERSION,0);
		m_currentStageFTUE = (eFTUE_STAGE)CustomPlayerPref.GetInt(Key_FTUESTAGE,(int)m_currentStageFTUE);

		if(iVersionPreviouslyStored < m_iCurrentVerisonFTUE)
		{
			// Example: a save at stage 3 with stored version 5 is moved straight to
			// COMPLETE_STAGE, while stages 0 to 2 keep their value.
			if((int)m_currentStageFTUE > 2)
			{
				m_currentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
				
				SaveCurrentFTUEStage();
			}

			SalaryPayoutSystem.Instance.RemainingPayoutToCollect = 0;
		}
	
		// This guard is separate from the version check: the marker key is set right after, so the
		// conversion runs only while the key is absent.
		if (!CustomPlayerPref.HasKey(Key_LEAGUEPROGRESSCHANGE))
		{				
			UpdateOldLeagueProgression();
		}
		CustomPlayerPref.SetInt(Key_LEAGUEPROGRESSCHANGE,1);

		CustomPlayerPref.SetInt(Key_FTUEVERSION,m_iCurrentVerisonFTUE);
	}

	public eFTUE_STAGE CurrentStageFTUE
	{
		get
		{
			return m_currentStageFTUE;
		}

		set
		{
			m_currentStageFTUE = value;
		}
	}

	public void SaveCurrentFTUEStage()
	{
		CustomPlayerPref.SetInt(Key_FTUESTAGE,(int)m_currentStageFTUE);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", m_currentStageFTUE.ToString(), 0);

		// Analytics is posted for every stage, but OneSignal tags go out only for the stages
		// listed here.
		switch(m_currentStageFTUE)
		{
			case eFTUE_STAGE.INTRO_HIT_LIST:
			case eFTUE_STAGE.BUY_ROBOT_STAGE:
			case eFTUE_STAGE.DELIEVERY_ROBOT_STAGE:
			case eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE:
			case eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND:
            case eFTUE_STAGE.UPGRADE_LA_STAGE:
            case eFTUE_STAGE.UPGRADE_HEALTH_STAGE:
			case eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE:
			case eFTUE_STAGE.COMPLETE_STAGE:

				Dictionary<string,string> dictTags = new Dictionary<string, string>();
				dictTags.Add("event_name ", m_currentStageFTUE.ToString());
				dictTags.Add("event_data 1", "first_time_user_experience_v2");
				dictTags.Add("event_data 2", "current_stage");
				dictTags.Add("event_value ", "0");
				OneSignal.SendTags(dictTags);
				break;
		}
	}

	/// <summary>
	/// Writes and reports the given stage without changing m_currentStageFTUE or sending OneSignal
	/// tags, so CurrentStageFTUE and IsFTUEComplete keep the old value until the constructor or
	/// CheckVersionFTUE reads the pref again.
	/// </summary>
	public void SaveCurrentFTUEStage(eFTUE_STAGE stage)
	{
		CustomPlayerPref.SetInt(Key_FTUESTAGE,(int)stage);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", stage.ToString(), 0);
	}

	public bool IsFTUEComplete
	{
		get
		{
			// eFTUE_STAGE.COMPLETE_STAGE == 16
			if((int)m_currentStageFTUE >= (int)eFTUE_STAGE.COMPLETE_STAGE)
			{
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Walks levels 1 to one below the old current level, deleting each stored star count. Levels
	/// in the skip list are dropped, and every other level's count is saved again at
	/// SelectedProgressionLevel, which then advances, so the kept levels are renumbered
	/// consecutively from 1. Example: old level 8 keeps 1 to 4, skips 5 and 6, and saves level 7 as
	/// level 5, which leaves the selected level at 6.
	/// </summary>
	private void UpdateOldLeagueProgression()
	{                
	    int iOldProgression				= PlayerProgression.Instance.CurrentProgressionLevel;
		int iStarCount					= 0;
		PlayerProgression.Instance.SelectedProgressionLevel = 1;

		for(int iCurrentLevel=1; iCurrentLevel<iOldProgression; iCurrentLevel++)
		{
		    iStarCount					= PlayerProgression.Instance.GetStarCount(iCurrentLevel);
			PlayerProgression.Instance.DeleteStarCount(iCurrentLevel);

			if(iCurrentLevel			== 5 || 
			   iCurrentLevel			== 6 || 
			   iCurrentLevel			== 12 || 
			   iCurrentLevel			== 13 || 
			   iCurrentLevel			== 14 || 
			   iCurrentLevel			== 20 || 
			   iCurrentLevel			== 21 || 
			   iCurrentLevel			== 27 || 
			   iCurrentLevel			== 28 ||
			   iCurrentLevel			== 29 ||
			   iCurrentLevel			== 35 ||
			   iCurrentLevel			== 36 ||
			   iCurrentLevel			== 42 ||
			   iCurrentLevel			== 43 ||
			   iCurrentLevel			== 44 ||
			   iCurrentLevel			== 50 ||
			   iCurrentLevel			== 51 ||
			   iCurrentLevel			== 57 ||
			   iCurrentLevel			== 58 ||
			   iCurrentLevel			== 59 ||
			   iCurrentLevel			== 65 ||
			   iCurrentLevel			== 66 ||
			   iCurrentLevel			== 72 ||
			   iCurrentLevel			== 73 ||
			   iCurrentLevel			== 74 ||
			   iCurrentLevel			== 80 ||
			   iCurrentLevel			== 81 ||
			   iCurrentLevel			== 87 ||
			   iCurrentLevel			== 88 ||
               iCurrentLevel            == 89)
			{
				continue;
			}

			PlayerProgression.Instance.SaveStarCount(iStarCount);
			PlayerProgression.Instance.SelectedProgressionLevel ++;
		}

		PlayerProgression.Instance.CurrentProgressionLevel				= PlayerProgression.Instance.SelectedProgressionLevel;

		// The reached fight is one below the new current level.
		AchievementManager.Instance.ReachFightOnMap						= PlayerProgression.Instance.CurrentProgressionLevel - 1;

		// Old levels 87 to 90 all end at 60 because levels 87 to 89 are skipped. iStarCount then
		// holds the count read for the last level walked, even when that level was a skipped one.
		if(PlayerProgression.Instance.CurrentProgressionLevel			== 60 && 
		   iStarCount													> 0)
		{
			PlayerProgression.Instance.SaveStarCount(iStarCount);
			AchievementManager.Instance.ReachFightOnMap					= PlayerProgression.Instance.CurrentProgressionLevel;
		}
	}
}
