using System;

/// <summary>
/// Platform specific push and local notifications.
/// </summary>
public interface IPushHandlerFactory
{
    byte[] Token { get; }
    void RegisterForNotifications();
    void CancelAllLocalNotifications();
    void ClearLocalNotifications();
    void GetLocalNotification(int index);
    void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1);
}
