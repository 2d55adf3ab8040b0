using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using RalroRo.Settings.Component;

/// <summary>
/// Unifying logging interface to decide what logger to use. Currently set up
/// to use Unity's standard logging, so all log messages will show up in Unity's editor console.
/// </summary>
public static class RalroRoLogger
{
    public const string ConsoleLogFunctionName = "Debug";

    [RuntimeInitializeOnLoadMethod]
    public static void InitializeLogger()
    {
    }

    /// <summary>
    /// Log to the Unity console.
    /// </summary>
    public static void Log(string msg)
    {
        // Routine logs appear when roles are turned off, or for admins when they are on; this
        // reads both ComponentSettings.Instance and RoleManager.Instance on every call.
        if (!ComponentSettings.Instance.Roles || (ComponentSettings.Instance.Roles && RoleManager.Instance.IsAdmin))
        {
            Debug.Log(msg);
        }
    }

    /// <summary>
    /// Log to the Unity console, with a context.
    /// </summary>
    public static void Log(string msg, UnityEngine.Object go)
    {
        if (!ComponentSettings.Instance.Roles || (ComponentSettings.Instance.Roles && RoleManager.Instance.IsAdmin))
        {
            Debug.Log(msg, go);
        }
    }

    /// <summary>
    /// Log to the Unity console, with a higher than normal priority.
    /// Note that log messages that are higher priority will always appear.
    /// </summary>
    public static void LogAlways(string msg)
    {
        // Bypasses the role check so the message is written for every user.
        Debug.Log(msg);
        LogToConsole(msg);
    }

    /// <summary>
    /// Log to the Unity console, with a context and higher than normal priority.
    /// Note that log messages that are higher priority will always appear.
    /// </summary>
    public static void LogAlways(string msg, UnityEngine.Object go)
    {
        Debug.Log(msg, go);
        LogToConsole(msg);
    }

    /// <summary>
    /// Log to the Unity console as an error
    /// </summary>
    public static void LogError(string msg)
    {
        // Errors pass through the same role filter, so non-admins see no errors when roles are on.
        if (!ComponentSettings.Instance.Roles || (ComponentSettings.Instance.Roles && RoleManager.Instance.IsAdmin))
        {
            Debug.LogError(msg);
        }
    }

    /// <summary>
    /// Log to the Unity console as an error, with a context
    /// </summary>
    public static void LogError(string msg, UnityEngine.Object go)
    {
        if (!ComponentSettings.Instance.Roles || (ComponentSettings.Instance.Roles && RoleManager.Instance.IsAdmin))
        {
            Debug.LogError(msg, go);
        }
    }
    
    /// <summary>
    /// Log to the OOPS internal console.
    /// </summary>
    public static void LogToConsole(string msg)
    {
    }
}
