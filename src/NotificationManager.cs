using System;
using UnityEngine;

/// <summary>Sends the game's one-off local notifications, when the player allows notifications.</summary>
public class NotificationManager : SingletonObject<NotificationManager>
{
    public int notificationId = 10;

    public void SendNotification(string message, int delaySeconds)
    {
        if (!SingletonObject<Settings>.Instance.NotificationsEnabled) return;
        LocalNotification.SendNotification(notificationId, TimeSpan.FromSeconds(delaySeconds), Application.productName, message, new Color32(255, 68, 68, 255), true, false, true, "app_icon");
    }
}
