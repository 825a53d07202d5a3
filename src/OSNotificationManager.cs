/*
 * Schedules and cancels local notifications, using each TaskId's numeric value as the notification
 * id so at most one notification per task is pending.
 */
using System;
using UnityEngine;
using Toy;

public class OSNotificationManager
{
	public enum TaskId
	{
		dailyReward     = 3,
		timedChest      = 4,
		timedQuests     = 5,
	}

	public static void ArmNotification(TaskId task, TimeSpan delay)
	{
		// Cancelling first makes re-arming replace the pending notification, and with
		// notifications disabled in Settings the call only clears it.
		LocalNotification.CancelNotification((int)task);

		if (SingletonObject<Settings>.Instance.NotificationsEnabled)
		{
			// The message text is looked up by a key built from the enum name, e.g.
			// "notifier/timedChest".
			LocalNotification.SendNotification((int) task, delay, Application.productName, I2.Loc.ScriptLocalization.Get("notifier/" + task), new Color32(255, 68, 68, 255), true, false, true, "app_icon");
		}
	}

	public static void DisableNotifications()
	{
		foreach (var notificationType in Enum.GetValues(typeof(TaskId)))
			LocalNotification.CancelNotification((int)notificationType);
	}
}
