using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Observers receive notifications by name through SendMessage; the notification name is also the
/// method name that gets called.
/// </summary>
public class NotificationCenter: MonoBehaviour
{
    private static NotificationCenter m_instance;
    private Hashtable notifications = new Hashtable();

    public static NotificationCenter Instance
    {
        get
        {
            // Unity's bool check also treats a destroyed instance as missing, so a new one is
            // created.
            if (!m_instance)
            {
                GameObject obj = new GameObject("Default Notification Center");
                m_instance = obj.AddComponent<NotificationCenter>(); // As this is a MonoBehavior, we can't create a new instance
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Adds the observer.
    /// </summary>
    /// <param name="observer">Observer.</param>
    /// <param name="name">Name.</param>
    public void AddObserver(Component observer, string name)
    {
        AddObserver(observer, name, null);
    }
    /// <summary>
    /// Adds the observer.
    /// </summary>
    /// <param name="observer">Observer.</param>
    /// <param name="name">Name.</param>
    /// <param name="sender">Sender.</param>
    public void AddObserver(Component observer, string name, Component sender)
    {
        // Null or empty names are ignored; sender is accepted but not stored, so observers get
        // every post for that name.
        if (string.IsNullOrEmpty(name))
            return;

        if (notifications[name] == null)
        {
            notifications[name] = new List<Component>();
        }

        List<Component> list = notifications[name] as List<Component>;
        // Avoids double entry
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    /// <summary>
    /// Removes the observer.
    /// </summary>
    /// <param name="observer">Observer.</param>
    /// <param name="name">Name.</param>
    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list = (List<Component>)notifications[name];

        if (list != null)
        {
            if (list.Contains(observer))
                list.Remove(observer);

            // The key is dropped when its list empties, so AddObserver creates it again later.
            if (list.Count == 0)
                notifications.Remove(name);
        }
    }

    /// <summary>
    /// Posts the notification.
    /// </summary>
    /// <param name="aSender">A sender.</param>
    /// <param name="aName">A name.</param>
    public void PostNotification(Component aSender, string aName)
    {
        // Just a wraper for comfort
        PostNotification(aSender, aName, null);
    }
    /// <summary>
    /// Posts the notification.
    /// </summary>
    /// <param name="aSender">A sender.</param>
    /// <param name="aName">A name.</param>
    /// <param name="aData">A data.</param>
    public void PostNotification(Component aSender, string aName, Hashtable aData)
    {
        PostNotification(new Notification(aSender, aName, aData));
    }
    /// <summary>
    /// Posts the notification.
    /// </summary>
    /// <param name="aNotification">A notification.</param>
    public void PostNotification(Notification aNotification)
    {
        if (string.IsNullOrEmpty(aNotification.name))
            return;

        List<Component> list = (List<Component>)notifications[aNotification.name];
        if (list == null)
            return;

        List<Component> removeList = new List<Component>();

        foreach (Component observer in new List<Component>(list))
        {
            // Destroyed observers are collected and removed after the loop, because removing while
            // iterating a List throws.
            if (!observer)
            {
                removeList.Add(observer);
                continue;
            }

            // DontRequireReceiver makes observers without a matching method be skipped silently.
            observer.SendMessage(aNotification.name, aNotification, SendMessageOptions.DontRequireReceiver);
        }

        foreach (Component r in removeList)
        {
            list.Remove(r);
        }
    }
}
