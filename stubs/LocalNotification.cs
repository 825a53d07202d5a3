// Stand-in for the Android local-notification plugin: records the notifications armed by id.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing is displayed: an entry stays in Notifications past its fireTime until it is cancelled,
/// replaced under its id, or reset.
/// </summary>
public static class LocalNotification
{
    public class Armed
    {
        public int id;
        public TimeSpan delay;
        public DateTime fireTime;
        public string title;
        public string message;
        public Color32 bgColor;
        public bool sound, vibrate, lights;
        public string bigIcon;
    }

    /// <summary>Stand-in record: the notifications armed and not cancelled, by id.</summary>
    public static readonly Dictionary<int, Armed> Notifications = new Dictionary<int, Armed>();

    static LocalNotification() { Engine.Resetting += () => Notifications.Clear(); }

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Notifications[id] = new Armed { id = id, delay = delay, fireTime = DateTime.Now + delay, title = title, message = message, bgColor = bgColor, sound = sound, vibrate = vibrate, lights = lights, bigIcon = bigIcon };
    }

    public static void CancelNotification(int id)
    {
        Notifications.Remove(id);
    }
}
