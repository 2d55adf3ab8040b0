/*
 * Records app sessions and log events in a persisted SessionHistory and uploads them to the games
 * server when online. Session and SessionInfo read their ids, user, device UUID and time stamp
 * from static helpers at construction, so each captures the values current when created.
 * StartSession first uploads pending entries, then adds a start entry, creates the one-time
 * SessionUserInfo and records or refreshes a single end entry; LogEvent adds a SessionInfo and
 * refreshes that end entry too, and each path ends in Save.
 */
using System.Collections.Generic;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo.Tools.MySQL;
using UnityEngine;

[System.Serializable]
public class Session : SynchronizedObject
{
    /// <summary>
    /// No initializer, so new Session() gets 0, which is SessionTypes.TYPE_START; EndSession sets
    /// TYPE_END explicitly.
    /// </summary>
    [MySQLField(NotNull = true)]
    public int Type;
    [MySQLField(Index = true, Length = "50", NotNull = true)]
    public string Id = SessionManager.SessionId;
    [MySQLField(Length = "50", NotNull = true)]
    public string UserId = StorageManager.Data<User>().UserId;
    [MySQLField(Length = "50", NotNull = true)]
    public string UUID = UUIDHelper.ID;
    [MySQLField(Length = "14", NotNull = true)]
    public string TimeStamp = DateHelper.GetTimeStamp();
}

public class SessionTypes
{
    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    [MySQLField(Ignore = true)]
    public const int TYPE_START = 0;
    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    [MySQLField(Ignore = true)]
    public const int TYPE_END = 1;
}

[System.Serializable]
public class SessionHistory
{
    public bool SessionUserInfoSent = false;
    public bool UserIdSent = false;
    public SessionUserInfo UserInfo;
    public List<Session> Sessions = new List<Session>();
    public List<SessionInfo> SessionInfos = new List<SessionInfo>();
}

[System.Serializable]
public class SessionInfo : SynchronizedObject
{
    /// <summary>
    /// Defaults to 0, SessionInfoTypes.TYPE_LOG, and LogEvent does not set it, so every logged
    /// event is TYPE_LOG.
    /// </summary>
    [MySQLField(NotNull = true)]
    public int Type;
    /// <summary>
    /// A Guid.ToString() value has 36 characters, fitting this column exactly.
    /// </summary>
    [MySQLField(Index = true, Length = "36", NotNull = true)]
    public string SessionId = SessionManager.SessionId;
    [MySQLField(Length = "1000", NotNull = true)]
    public string Description = string.Empty;
    [MySQLField(Length = "14", NotNull = true)]
    public string TimeStamp = DateHelper.GetTimeStamp();
}

public class SessionInfoTypes
{
    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    [MySQLField(Ignore = true)]
    public const int TYPE_LOG = 0;
    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    [MySQLField(Ignore = true)]
    public const int TYPE_ERROR = 1;
}

public static class SessionManager
{
    /// <summary>
    /// Generated once per load of this class, so every Session and SessionInfo created in a run
    /// shares it.
    /// </summary>
    public static string SessionId = System.Guid.NewGuid().ToString();

    private static SessionHistory sessionHistory;
    private static SessionHistory History
    {
        get { return sessionHistory ?? (sessionHistory = StorageManager.Data<SessionHistory>()); }
    }
    /// <summary>
    /// The single end entry for this run; after the first EndSession only its TimeStamp moves
    /// forward.
    /// </summary>
    private static Session sessionEnd;

    #region URL
    public static string GetSessionUrl()
    {
        return string.Format("{0}/crud.php?operation=Session",
            URLHelper.BaseGamesURLWithBundle);
    }

    public static string GetSessionInfoUrl()
    {
        return string.Format("{0}/crud.php?operation=SessionInfo",
            URLHelper.BaseGamesURLWithBundle);
    }

    public static string GetSessionUserInfoUrl()
    {
        return string.Format("{0}/crud.php?operation=SessionUserInfo",
            URLHelper.BaseGamesURLWithBundle);
    }

    public static string GetSessionUpdateCyritiaIdUrl()
    {
        return string.Format("{0}/crud.php?operation=SessionUpdateCyritiaId",
            URLHelper.BaseGamesURLWithBundle);
    }
    #endregion

    public static void StartSession()
    {
        Synchronize();

        var session = new Session();
        History.Sessions.Add(session);

        // UserInfo is created at most once across runs, since it is persisted with the history and
        // left non-null after sending.
        if (!History.SessionUserInfoSent &&
            History.UserInfo == null)
        {
            History.UserInfo = new SessionUserInfo();

        }

        EndSession();
    }

    public static void EndSession()
    {
        if (sessionEnd == null)
        {
            sessionEnd = new Session
            {
                Type = SessionTypes.TYPE_END
            };
            History.Sessions.Add(sessionEnd);
        }
        else
        {
            sessionEnd.TimeStamp = DateHelper.GetTimeStamp();
        }

        Save();
    }

    public static void LogEvent(string description)
    {
        History.SessionInfos.Add(new SessionInfo()
        {
            Description = description,
        });

        EndSession();
    }

    public static void Save()
    {
        StorageManager.Save<SessionHistory>(true);
    }

    /// <summary>
    /// Does nothing offline. Entries already marked Synced are removed first, then each remaining
    /// entry is posted and marked Synced right after its POST call, so the next Synchronize drops
    /// it.
    /// </summary>
    public static void Synchronize()
    {
        if (!NetworkController.IsInternetAvailable())
        {
            return;
        }

        // Drop entries that were already synced
        History.Sessions.RemoveAll(item => item.Synced);
        History.SessionInfos.RemoveAll(item => item.Synced);

        for (int i = 0; i < History.Sessions.Count; i++)
        {
            if (History.Sessions[i].Synced)
            {
                continue;
            }

            NetworkController.POST(GetSessionUrl(), NetworkController.PackPostData(History.Sessions[i].ToJson()));
            History.Sessions[i].Synced = true;
        }

        for (int j = 0; j < History.SessionInfos.Count; j++)
        {
            if (History.SessionInfos[j].Synced)
            {
                continue;
            }

            NetworkController.POST(GetSessionInfoUrl(), NetworkController.PackPostData(History.SessionInfos[j].ToJson()));
            History.SessionInfos[j].Synced = true;
        }

        // UserInfo is posted once; after that SessionUserInfoSent stays true and later id changes
        // go through the update URL instead.
        if (History.UserInfo != null && !History.UserInfo.Synced)
        {
            NetworkController.POST(GetSessionUserInfoUrl(), NetworkController.PackPostData(History.UserInfo.ToJson()));
            History.UserInfo.Synced = true;
            History.SessionUserInfoSent = true;
        }

        Save();
    }

    /// <summary>
    /// Requires History.UserInfo, which StartSession creates; an unchanged id returns without
    /// saving. If UserInfo is not yet synced, only the stored value changes and the next
    /// Synchronize sends it with the full record.
    /// </summary>
    public static void HandleAuthenticateComplete(User user)
    {
        if (History.UserInfo.CyritiaID == user.ID)
        {
            return;
        }

        History.UserInfo.CyritiaID = user.ID;
        if (History.UserInfo.Synced)
        {
            NetworkController.POST(GetSessionUpdateCyritiaIdUrl(),
                NetworkController.PackPostData(History.UserInfo.ToJson()));
        }

        Save();
    }

    public static void HandleFacebookUpdate(UpdateInfo info)
    {
        if (History.UserInfo.CyritiaID == info.ServerID)
        {
            return;
        }

        History.UserInfo.CyritiaID = info.ServerID;
        // Same as HandleAuthenticateComplete, but the update is posted only when info.Code equals
        // 2; otherwise the new id is just saved.
        if (History.UserInfo.Synced &&
            info.Code == 2)
        {
            NetworkController.POST(GetSessionUpdateCyritiaIdUrl(),
                NetworkController.PackPostData(History.UserInfo.ToJson()));
        }

        Save();
    }
}
