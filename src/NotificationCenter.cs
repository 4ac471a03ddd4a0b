using System.Collections.Generic;
using UnityEngine;

public delegate void OnNotificationDelegate(Notification note);

/// <summary>
/// Delivers each notification to the listeners of its type only. A handler may add, remove or post
/// while a post runs; the post goes on to the listeners that were there when it began.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter instance;
    private List<OnNotificationDelegate>[] listeners = new List<OnNotificationDelegate>[(int)NotificationType.TotalNotifications];

    private NotificationCenter()
    {
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i] = new List<OnNotificationDelegate>();
        }
    }

    public static NotificationCenter defaultCenter
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationCenter();
            }
            return instance;
        }
    }

    public void addListener(OnNotificationDelegate newListenerDelegate, NotificationType type)
    {
        listeners[(int)type].Add(newListenerDelegate);
    }

    /// <summary>Delegates are equal when they name the same method on the same object, so a new one removes it.</summary>
    public void removeListener(OnNotificationDelegate listenerDelegate, NotificationType type)
    {
        listeners[(int)type].Remove(listenerDelegate);
    }

    public void postNotification(Notification note)
    {
        foreach (OnNotificationDelegate listener in listeners[(int)note.type].ToArray())
        {
            listener(note);
        }
    }
}

public class Notification
{
    public NotificationType type;
    public object userInfo;

    public Notification(NotificationType type)
    {
        this.type = type;
    }
}

public class BoolNotification : Notification
{
    public bool varBool;

    public BoolNotification(NotificationType type, bool value) : base(type)
    {
        varBool = value;
    }
}

public class IntNotification : Notification
{
    public int varInt;

    public IntNotification(NotificationType type, int value) : base(type)
    {
        varInt = value;
    }
}

public class FloatNotification : Notification
{
    public float varFloat;

    public FloatNotification(NotificationType type, float value) : base(type)
    {
        varFloat = value;
    }
}
