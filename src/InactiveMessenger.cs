/*
 * Schedules reminder local notifications 1, 3, 7 and 14 days after the current UTC time, with
 * localized bodies and empty titles. Init runs automatically at startup and hooks PushManager's
 * registration event, so the four are scheduled whenever that event fires. RegisterMessages
 * schedules the same four on demand.
 */
using System;
using UnityEngine;

public static class InactiveMessenger
{
    /// <summary>
    /// Unity calls this static method automatically at startup, so no scene object is needed.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
        PushManager.OnRegisterNotifications += PushManager_OnRegisterNotifications;
    }
    
    private static void PushManager_OnRegisterNotifications()
    {
        Subscribe1DayMessage();
        Subscribe3DayMessage();
        Subscribe7DayMessage();
        Subscribe14DayMessage();
    }

	private static void Subscribe1DayMessage()
	{
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_1day_body"), DateTime.UtcNow.AddDays(1), 1);
	}

	private static void Subscribe3DayMessage()
	{
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_3day_body"), DateTime.UtcNow.AddDays(3), 1);
	}

	private static void Subscribe7DayMessage()
	{
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_7day_body"), DateTime.UtcNow.AddDays(7), 1);
	}

	private static void Subscribe14DayMessage()
	{
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_14day_body"), DateTime.UtcNow.AddDays(14), 1);
	}

	/// <summary>
	/// Same four notifications as the event handler, for callers outside the registration event.
	/// </summary>
	public static void RegisterMessages()
	{
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_1day_body"), DateTime.UtcNow.AddDays(1), 1);
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_3day_body"), DateTime.UtcNow.AddDays(3), 1);
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_7day_body"), DateTime.UtcNow.AddDays(7), 1);
		PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("inactivemessage_14day_body"), DateTime.UtcNow.AddDays(14), 1);
	}
}
