/*
 * Screen component that drives a boss bonus countdown through a ChampionShipSystem, taking each
 * duration from the BossBonusDataList entry indexed by the cleared boss count, which must
 * therefore be a valid index. UpdateTimer shows the full duration; each later Update shows the
 * seconds left and, at zero or below, hides the bonus object and removes this component.
 */
using UnityEngine;

public class LeagueChampionShip : MenuBaseScreen
{
    SpriteText m_time;

    ChampionShipSystem m_championShipSystem;

    void Awake()
    {
        if (m_championShipSystem == null)
        {
            m_championShipSystem = new ChampionShipSystem();
        }
    }
    public bool IsTimeOver()
    {
        StartBossTimer();
        int timeInSec = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].TimeInSec;
        return m_championShipSystem.IsTimeOver(timeInSec);
    }

    public void StartBossTimer()
    {
        m_championShipSystem.StartBossTimer();
    }

    public void ResetBossTimer()
    {
        int timeInSec = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].TimeInSec;
        if (m_championShipSystem == null) 
        {
            m_championShipSystem = new ChampionShipSystem();
        }
        m_championShipSystem.ResetBossTimer(timeInSec);
    }

    public void UpdateTimer()
    {
        // Setting m_time here is what starts the per-frame countdown in Update.
        m_time = transform.Find("fight_button/bonus/bonus_time").GetComponent<SpriteText>();
        int timeInSec = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].TimeInSec;
        m_time.Text = Utility.FormatTime(timeInSec);
    }

    void Update()
    {
        if(m_time != null)
        {
            int timeRemining = m_championShipSystem.Update();
            m_time.Text = Utility.FormatTime(timeRemining);
            if(timeRemining <= 0)
            {
                transform.Find("fight_button/bonus").gameObject.SetActive(false);
                Destroy(this);
            }
        }
    }

}
