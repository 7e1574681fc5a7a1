/*
 * Carries one posted message: the sending component, a name, and optional Hashtable data, which
 * the two-argument constructor sets to null.
 */
using UnityEngine;
using System.Collections;

public class Notification
{
    public Component sender;
    public string name;
    public Hashtable data;

    public Notification(Component aSender, string aName)
    {
        sender = aSender;
        name = aName;
        data = null;
    }
    public Notification(Component aSender, string aName, Hashtable aData)
    {
        sender = aSender;
        name = aName;
        data = aData;
    }
}
