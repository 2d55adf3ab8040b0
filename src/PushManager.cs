/*
 * Routes local notification requests through a single IPushHandlerFactory held by PushManager,
 * here the Android client. PushHandlerAndroidClient forwards calls to Java by method name through
 * AndroidHelper.JavaCall, PushHandlerDummyClient only logs, and PushHandlerFacebookClient sends
 * HTTP requests to the games server, posting WebNotificationEntry rows as packed JSON.
 */
using System;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo.Tools.MySQL;
using UnityEngine;

#region WebNotificationEntry
/// <summary>
/// Row shape for the Notifications table; EntryID is left at -1 because the column is an
/// auto-increment primary key.
/// </summary>
[TableName("Notifications")]
public class WebNotificationEntry
{
    [MySQLField(Length = "100", NotNull = true)]
    public string ID;
    [MySQLField(Length = "200")]
    public string Title;
    [MySQLField(Length = "500", NotNull = true)]
    public string Message;
    [MySQLField(Length = "100", NotNull = true)]
    public string FireDate;
    [MySQLField(PrimaryKey = true, NotNull = true, AutoIncrement = true)]
    public int EntryID = -1;
}
#endregion

#region Push handlers
public class PushHandlerAndroidClient : IPushHandlerFactory
{
    public const string InterfaceFile = "PushManagerInterface.java";
    public const string StartString = "    <!-- PushManagerInterface Start -->";
    public const string EndString = "    <!-- PushManagerInterface End -->";

    public const string onCreateMethodName = "com.RalroRo.PushManagerInterface.Create";
    public const string onCreateMethodImplementation = "		com.RalroRo.PushManagerInterface.Create(this);";

    /// <summary>
    /// The two public methods below pass these names to AndroidHelper.JavaCall; each paired string
    /// holds Java method text that calls com.RalroRo.PushManagerInterface.
    /// </summary>
    public const string ScheduleLocalNotificationMethodName = "ScheduleLocalNotification";
    public const string ScheduleLocalNotificationMethodImplementation = @"
	public boolean ScheduleLocalNotification() {
        com.RalroRo.PushManagerInterface.ScheduleLocalNotification(header, body, tick);
    }";

    public const string ClearLocalNotificationsMethodName = "ClearLocalNotifications";
    public const string ClearLocalNotificationsMethodImplementation = @"
	public boolean ClearLocalNotifications() {
        com.RalroRo.PushManagerInterface.ClearLocalNotifications();
    }";

    #region IPushHandlerFactory implementation
    /// <summary>
    /// Null here, while PushHandlerFacebookClient returns an empty array, so code reading Token
    /// through the interface has to handle both.
    /// </summary>
    public byte[] Token
    {
        get { return null; }
    }

    /// <summary>
    /// Empty on this client; only clearing and scheduling reach Java.
    /// </summary>
    public void RegisterForNotifications() { }
    public void CancelAllLocalNotifications() { }
    public void GetLocalNotification(int index) { }

    public void ClearLocalNotifications()
    {
        AndroidHelper.JavaCall(ClearLocalNotificationsMethodName);
    }

    public void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
    {
        // The fire time is sent as its DateTime.Ticks count, in 100-nanosecond units, written as
        // decimal text.
        AndroidHelper.JavaCall(ScheduleLocalNotificationMethodName, header, body, fireTime.Ticks.ToString());
    }
    #endregion
}

/// <summary>
/// Only logs each call name to the Unity console; Token is null.
/// </summary>
public class PushHandlerDummyClient : IPushHandlerFactory
{
    #region IPushHandlerFactory implementation

    public byte[] Token
    {
        get
        {
            return null;
        }
    }

    public void RegisterForNotifications()
    {
        Debug.Log("RegisterForNotifications");
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log("CancelAllLocalNotifications");
    }

    public void ClearLocalNotifications()
    {
        Debug.Log("ClearLocalNotifications");
    }

    public void GetLocalNotification(int index)
    {
        Debug.Log("GetLocalNotification");
    }

    public void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
    {
        Debug.Log("ScheduleLocalNotification " + header);
    }
    #endregion
}

public class PushHandlerFacebookClient : IPushHandlerFactory
{
    public static string GetDeleteURL()
    {
        return string.Format("{0}/controller.php?operation=DeleteNotificationsForUser&id={1}", URLHelper.BaseGamesURLWithBundle, LoginManager.UserId);
    }

    public static string GetPostURL()
    {
        return string.Format("{0}/controller.php?operation=PostNotification", URLHelper.BaseGamesURLWithBundle);
    }

    #region IPushHandlerFactory implementation
    public byte[] Token
    {
        get { return new byte[0]; }
    }

    public void RegisterForNotifications() { }

    /// <summary>
    /// On this client, clearing happens here: the delete URL, which carries LoginManager.UserId, is
    /// logged and then sent as a GET.
    /// </summary>
    public void CancelAllLocalNotifications()
    {
        DebugHelper.LogMethodName(GetDeleteURL());

        NetworkController.GET(GetDeleteURL());
    }

    public void ClearLocalNotifications() { }
    public void GetLocalNotification(int index) { }

    public void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
    {
        // Posts one entry with ID set to LoginManager.UserId; FireDate subtracts a fixed tick
        // offset, divides by 10,000,000 ticks per second and floors, so a fireTime 90 seconds past
        // that offset gives 900,000,000 ticks and FireDate "90".
        NetworkController.POST(GetPostURL(),
            NetworkController.PackPostData(new WebNotificationEntry
            {
                ID = LoginManager.UserId,
                Title = header,
                Message = body,
                FireDate = Mathf.FloorToInt((fireTime.Ticks - 621355968000000000) / 10000000.0f).ToString()
            }.ToJson()));
    }
    #endregion
}
#endregion

public static class PushManager
{
    /// <summary>
    /// All PushManager calls go to this single Android client instance.
    /// </summary>
    private static readonly IPushHandlerFactory factory = new PushHandlerAndroidClient();

    /// <summary>
    /// Starts with an empty handler so raising it in Initialize works with no subscribers.
    /// </summary>
    public static event Action OnRegisterNotifications = () => {};

    /// <summary>
    /// Registers for notifications, then lets the subscribers schedule theirs.
    /// </summary>
    public static void Initialize()
    {
        factory.RegisterForNotifications();
        OnRegisterNotifications();
    }

    /// <summary>
    /// Registration waits for the first frame, when the subscribers (hooked on load too) are in place.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        CoroutineHandler.OnStart += Initialize;
    }

    public static void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
    {
        factory.ScheduleLocalNotification(header, body, fireTime, badgeCount);
    }

    public static void ClearLocalNotifications()
    {
        // Calls both because the clients split the work: the Android client acts in
        // ClearLocalNotifications, PushHandlerFacebookClient in CancelAllLocalNotifications, and
        // each leaves the other empty.
        factory.ClearLocalNotifications();
        factory.CancelAllLocalNotifications();
    }
}
