/*
 * Shows achievement toasts one at a time. ShowNotification displays a toast and sets
 * m_bNotificationShown, or queues the request if a toast is already up. Timed Invoke calls fill
 * the final star after two seconds and clear the flag after three. Update then shows queued
 * entries once the flag is clear. Awake assigns the static Instance, so the most recently awakened
 * copy is the one reached through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowAchievementNotification : PopupBase
{
		AchievementNotificationEffect notification;
		SpriteText m_achievementName;
		AchievementStars m_achievementStars;
	int m_iStarCount;
        private List<PendingNotification> m_pendingNotificationList = new List<PendingNotification>();
	bool m_bNotificationShown;
	public	static	ShowAchievementNotification Instance;
		
    private void Awake() 
    {
		Instance = this;
		notification = transform.Find("notification").GetComponent<AchievementNotificationEffect>();
		m_achievementName = transform.Find("notification/bg/achievement_name").GetComponent<SpriteText>();
		m_achievementStars = transform.Find("notification/bg/stars").GetComponent<AchievementStars>();
    }
		
        public void ShowNotification(string achievementName, int starCount)
        {
            if (m_bNotificationShown)
            {
                // While a toast is showing, the request is stored and shown later by Update.
                PendingNotification pn = new PendingNotification(achievementName, starCount);
                m_pendingNotificationList.Add(pn);
                return;
            }

			m_iStarCount = starCount;		
			m_achievementName.Text = GetTextById(achievementName+"_name");
			// The stars start at one below the earned count and reach the full count in SetStar.
			// For example, 3 earned stars start at 2 and fill to 3 after two seconds.
			m_achievementStars.AlreadyFilledStars(starCount-1);
	
			Invoke("SetStar",2f);
			Invoke("Reset",3.0f);

                        notification.Activate(null);
			
			MenuControllerObject.GarageScreenObject.ShowAchievementBadge();
			m_bNotificationShown = true;
        }
		
		private void SetStar()
		{
		
			m_achievementStars.FillStars(m_iStarCount);
		}
		
		/// <summary>
		/// Clearing the flag lets Update show the next queued notification.
		/// </summary>
		private void Reset()
		{
			m_bNotificationShown = false;
		}
		
		private void Update()
		{
			if (m_pendingNotificationList.Count <= 0)
				return;
			
			for (int i = 0; i < m_pendingNotificationList.Count; ++i)
			{
				// Showing one entry sets the flag again, so any further entries in the list wait
				// until the next Reset.
				if (!m_bNotificationShown)
				{
					ShowNotification(m_pendingNotificationList[i].achievementName, m_pendingNotificationList[i].starCount);
					m_pendingNotificationList.RemoveAt(i);
				}
			}
		}
}


/// <summary>
/// Holds the achievement name and star count for a toast that is waiting in the queue.
/// </summary>
public class PendingNotification
{
    public string achievementName;
    public int starCount;

    public PendingNotification(string name, int count)
    {
        achievementName = name;
        starCount = count;
    }
}
