/*
 * Schedules local notifications through UTNotifications. On start and on each resume it queues
 * return reminders one, three and seven days ahead, plus event reminders on the next Monday,
 * Wednesday and Friday. On pause it queues a salary-full reminder for when the salary store will
 * fill. Each notification's id is its eNotificationIds value cast to int, so scheduling and
 * cancelling match up by enum member.
 */
using UnityEngine;
using System.Collections.Generic;
using UTNotifications;

public class CustomLocalNotificationManager : MenuBaseScreen
{
    #region NotificationsISettings

    /// <summary>
    /// Values are cast to int and used as notification ids, so reordering or inserting members
    /// changes the ids that already-scheduled notifications carry.
    /// </summary>
    public enum eNotificationIds
    {
        single_dynamic_robot_pack,
        dynamic_robot_pack,
        robot_delivering,
        support_card_delivering,
        upgrade_complete,
        salary_full,
        day1,
        day3,
        day7,
        event_node_day1,
        event_node_day2,
        event_node_day3,
        robot_battery_full,
        exhibition_event,
    }

    public const string SND_NO_SOUND = "no_sound";
    public const string SND_DEFAULT_OS_SOUND = "default_os_sound";
    public const string SND_IRONKILL_NOTIFICATION_SOUND = "ironkill_notification_sound";
    public const string SND_IRONKILL_NOTIFICATION_SOUND_2 = "ironkill_notification_sound_2";

    #endregion

    protected virtual void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);

        // The manager is initialized here, before Start queues any scheduling.
        bool success = UTNotifications.Manager.Instance.Initialize(true);
    }

    // Use this for initialization
    protected virtual void Start()
    {
        base.Start();
        // Queues the full reminder set 0.05 s later through SearchForFiredNotification.
        Invoke("SearchForFiredNotification", 0.05f);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        base.Update();
    }

    #region Notification Calls

    public static void ScheduleLocalNotification(eNotificationIds id, string message, System.DateTime deliveryTime, string soundName = SND_NO_SOUND, int badgeNumber = 0, string launchImageName = "noimage", bool hasAction = true)
    {
        Dictionary<string, string> customData = new Dictionary<string, string>();
        customData.Add("user", "IronKillNotifications");

        // Seconds from now until deliveryTime, truncated by the int cast below: 90.7 s becomes 90,
        // and a deliveryTime in the past gives a negative count.
        double secsTillFire = deliveryTime.Subtract(System.DateTime.Now).TotalSeconds;

        // The enum value becomes the notification id, so a later RemoveNotification with the same
        // member cancels this notification.
        UTNotifications.Manager.Instance.ScheduleNotification((int)secsTillFire, "Iron Kill", message, (int)id, null, "ironkilllocalnotifications");
    }

    /// <summary>
    /// Debug and Test Method to print all currently scheduled notifications
    /// </summary>
    /// <returns></returns>
    public static string PrintNotification()
    {
        return string.Empty;
    }

    /// <summary>
    /// Remove a notification
    /// </summary>
    /// <param name="id"></param>
    public static void RemoveNotification(eNotificationIds id)
    {
        UTNotifications.Manager.Instance.CancelNotification((int)id);
    }
    #endregion

    #region Notification Generic Methods

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            Invoke("SearchForFiredNotification", 0.05f);
        }
        else
        {
            // Acts only while the salary store is not yet full. The old salary_full notification
            // is cancelled first, so only one stays pending, timed MaxTimeInSecondsToFullSalary
            // seconds from now.
            if (SalaryPayoutSystem.Instance.SalaryAccumulated < SalaryPayoutSystem.Instance.StorageCapacity)
            {
                RemoveNotification(eNotificationIds.salary_full);

                int secondsLeft = SalaryPayoutSystem.Instance.MaxTimeInSecondsToFullSalary;
                System.DateTime deliveryTime = System.DateTime.Now.AddSeconds(secondsLeft);
                string message = GetTextByTextID("salary_full_notification");
                ScheduleLocalNotification(eNotificationIds.salary_full, message, deliveryTime, SND_IRONKILL_NOTIFICATION_SOUND, 1);
            }
        }
    }

    void SearchForFiredNotification()
    {
        RemoveNotifications();
    }

    void ReceivedNewLocalNotification()
    {
    }

    /// <summary>
    /// Schedules three fixed-delay return reminders and three weekly event reminders, and the event
    /// reminders share one message.
    /// </summary>
    void RemoveNotifications()
    {
        string message = GetTextByTextID("come_back_notification_text1");
        ScheduleLocalNotification(eNotificationIds.day1, message, System.DateTime.Now.AddDays(1), SND_IRONKILL_NOTIFICATION_SOUND, 1);
        message = GetTextByTextID("come_back_notification_text2");
        ScheduleLocalNotification(eNotificationIds.day3, message, System.DateTime.Now.AddDays(3), SND_IRONKILL_NOTIFICATION_SOUND, 1);
        message = GetTextByTextID("come_back_notification_text3");
        ScheduleLocalNotification(eNotificationIds.day7, message, System.DateTime.Now.AddDays(7), SND_IRONKILL_NOTIFICATION_SOUND, 1);

        message = GetTextByTextID("event_node_available_notification");
        ScheduleLocalNotification(eNotificationIds.event_node_day1, message, GetNextDateForDay(System.DateTime.Now, System.DayOfWeek.Monday), SND_IRONKILL_NOTIFICATION_SOUND, 1);
        ScheduleLocalNotification(eNotificationIds.event_node_day2, message, GetNextDateForDay(System.DateTime.Now, System.DayOfWeek.Wednesday), SND_IRONKILL_NOTIFICATION_SOUND, 1);
        ScheduleLocalNotification(eNotificationIds.event_node_day3, message, GetNextDateForDay(System.DateTime.Now, System.DayOfWeek.Friday), SND_IRONKILL_NOTIFICATION_SOUND, 1);
    }

    /// <summary>
    /// Returns 08:00 on the first desiredDay after startDate's date. Example: Monday 07:00 asking
    /// for Monday gives the following Monday at 08:00, and Sunday 23:00 asking for Monday gives the
    /// next day at 08:00. The loop runs at most six times.
    /// </summary>
    public static System.DateTime GetNextDateForDay(System.DateTime startDate, System.DayOfWeek desiredDay)
    {
        if (startDate.DayOfWeek == desiredDay)
        {
            startDate = startDate.AddDays(1);
        }
        var date = startDate;
        while (date.DayOfWeek != desiredDay)
            date = date.AddDays(1);

        // Date drops the time of day, so the result is always exactly 08:00.
        date = date.Date.Add(new System.TimeSpan(8, 0, 0));//Set to 8 O'Clock on the desired day
        return date;
    }

    #endregion
}
