/*
 * Shows a boss's bonus gold reward on a child label and records in player prefs whether the bonus
 * for each boss has been taken. Setting BossID looks up the label and writes the text; OnEnable
 * rewrites it only once that lookup has happened.
 */
using UnityEngine;

public class BonusRewardSystem : PlayMotionBehaviour
{
	public int m_iBossID;
	SpriteText m_goldReward = null;

	public void OnEnable ()
	{
		if( m_goldReward != null )
		{
			m_goldReward.Text = MenuBaseScreen.GetTextByTextID("bonus_gold")+" ∞ "+MapScreenManager.Instance.BossBonusDataList[BossID].GoldReward.ToString();
		}
	}
	
	public int BossID
	{
		get
		{
			return m_iBossID;
		}
		
		set
		{
			m_iBossID = value;
			SetGoldReward();
		}
	}
	
	public void SetGoldReward()
	{
		m_goldReward = transform.Find("bonus_reward").GetComponent<SpriteText>();
		m_goldReward.Text = MenuBaseScreen.GetTextByTextID("bonus_gold") + " ∞ " +  MapScreenManager.Instance.BossBonusDataList[BossID].GoldReward.ToString();
	}
}

public class BonusRewardManager {

	/// <summary>
	/// Prefix of the pref key, so boss 3 is stored under "PlayerGotBonusReward_3".
	/// </summary>
	const string Key_PlayerGotBonusReward = "PlayerGotBonusReward_";
	static BonusRewardManager m_instance = null;

	BonusRewardManager(){
	}

	/// <summary>
	/// The single instance is created on first access.
	/// </summary>
	public static BonusRewardManager Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = new BonusRewardManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Returns the stored flag cast to eGotBonusReward, giving 0 when nothing is saved.
	/// </summary>
	public eGotBonusReward IsPlayerTakenReward(int bossID)
	{
		int status = 0;
		status = CustomPlayerPref.GetInt(Key_PlayerGotBonusReward+bossID.ToString(), 0);
		return (eGotBonusReward)status;
	}
	
	public void SaveBonusReward(int bossID)
	{
		CustomPlayerPref.SetInt(Key_PlayerGotBonusReward+bossID.ToString(), (int)eGotBonusReward.Yes);
	}
}
