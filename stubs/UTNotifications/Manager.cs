// Stand-in for the UTNotifications local notifications asset (UTNotifications.Manager): keeps the scheduled notifications in Manager.Scheduled for tests to read; nothing is shown on this device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class ScheduledNotification
	{
		public int id;
		public int triggerInSeconds;
		public string title;
		public string text;
		public string profile;
		public IDictionary<string, string> userData;
	}

	public class Manager : MonoBehaviour
	{
		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
		private static Manager m_instance;

		public static Manager Instance
		{
			get
			{
				if (m_instance == null)
				{
					GameObject go = new GameObject("UTNotificationsManager");
					DontDestroyOnLoad(go);
					m_instance = go.AddComponent<Manager>();
				}
				return m_instance;
			}
		}

		public bool Initialized { get; private set; }

		public bool Initialize(bool willHandleReceivedNotifications)
		{
			Initialized = true;
			return true;
		}

		// A notification with the same id replaces the earlier one.
		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
		{
			CancelNotification(id);
			ScheduledNotification notification = new ScheduledNotification();
			notification.id = id;
			notification.triggerInSeconds = triggerInSeconds;
			notification.title = title;
			notification.text = text;
			notification.profile = notificationProfile;
			notification.userData = userData;
			Scheduled.Add(notification);
		}

		public void CancelNotification(int id)
		{
			Scheduled.RemoveAll(n => n.id == id);
		}
	}
}
