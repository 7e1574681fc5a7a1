/*
 * Shows a button with the remaining time of the assigned event and the player's progress through
 * its fights. ShowEvent decides visibility, and Update hides the button once the time runs out.
 */
using UnityEngine;
using System;

public class EventButtonInfo : MenuBaseScreen 
{
    SpriteText m_eventTime;
    UIProgressBar m_eventFightBar;
  
    void Awake()
    {
        base.Awake();

        GetAllHandler();
    }

    void Start()
    {
        base.Start();
    }

    void Update()
    {
        base.Update();

        if(gameObject.activeSelf)
        {
            // Read only while active; at zero or less seconds left the button hides itself.
            TimeSpan eventTime = EventManager.Instance.UpdateAssignedEventStatus();

            m_eventTime.Text = Utility.FormatTime((int)eventTime.TotalSeconds);

            if(eventTime.TotalSeconds <=0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void UpdateInfo()
    {
        // Completed fights over the total: for example, level 3 of 5 fights gives (3 - 1) / 5 =
        // 0.4.
        m_eventFightBar.Value = (float)(EventManager.Instance.CurrentEventFightLevel - 1) / (float)EventManager.Instance.CurrentEventDataList.Count;
    }

    public void GetAllHandler()
    {
        m_eventTime = transform.Find("event_time").GetComponent<SpriteText>();
        m_eventFightBar = transform.Find("fight_bar").GetComponent<UIProgressBar>();
    }

    public void ShowEvent()
    {
        // Hidden with no assigned event, with every fight completed, or below progression level 6.
        if (!EventManager.Instance.IsEventAssigned 
            || EventManager.Instance.IsAllFightCompletes
            || PlayerProgression.Instance.CurrentProgressionLevel < 6)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            UpdateInfo();
        }
    }
}
