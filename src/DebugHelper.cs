/*
 * Static debugging helpers for Unity. They clear the editor console, identify a call site, time
 * delegates and log the name of the calling method. ClearConsole caches a reflected editor method
 * in a static field on its first call. The grouped TimeMethod overload appends each measurement to
 * the two shared dictionaries, Ticks and Milliseconds. TimeMethodLog(string) later summarises
 * those dictionaries, so timings for a group must be recorded before they are reported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;

using Debug = UnityEngine.Debug;

public static class DebugHelper
{
    /// <summary>
    /// Filled by reflection on the first ClearConsole call and reused afterwards, so the type
    /// lookup runs only once.
    /// </summary>
    private static MethodInfo ConsoleClearMethodInfo;

    /// <summary>
    /// Both dictionaries always gain the same key together, so a key present in Ticks also has a
    /// Milliseconds list of equal length.
    /// </summary>
    public static Dictionary<string, List<float>> Ticks = new Dictionary<string, List<float>>();
    public static Dictionary<string, List<float>> Milliseconds = new Dictionary<string, List<float>>();

    public static void ClearConsole()
    {
        if (ConsoleClearMethodInfo == null)
        {
            var type = Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");
            ConsoleClearMethodInfo = type.GetMethod("Clear", BindingFlags.Static | BindingFlags.Public);
        }
        ConsoleClearMethodInfo.Invoke(null, null);
    }

    /// <summary>
    /// Returns a hash of the file name joined with the line number, not the line itself. Frame 0 is
    /// this method and frame 1 its caller, so the default of 2 identifies the caller's caller. For
    /// example, "Foo.cs" and 42 hash the string "Foo.cs42".
    /// </summary>
    public static int GetLineNumber(int stackBack = 2)
    {
        var trace = new StackFrame(stackBack, true);
        return (trace.GetFileName() + trace.GetFileLineNumber()).GetHashCode();
    }

    public static string TimeMethod(Action method)
    {
        // Collecting before the stopwatch starts reclaims earlier garbage before timing begins
        // rather than during the measured call.
        GC.Collect();
        GC.Collect();

        var stopWatch = new Stopwatch();

        stopWatch.Start();
        method();
        stopWatch.Stop();

        return "Tick: " + stopWatch.ElapsedTicks + " Ms: " + stopWatch.ElapsedMilliseconds;
    }

    /// <summary>
    /// Unlike the string-returning overload, this one does not collect garbage first.
    /// ElapsedMilliseconds is whole milliseconds, so calls under 1 ms record 0.
    /// </summary>
    public static void TimeMethod(Action method, string group)
    {
        var stopWatch = new Stopwatch();

        stopWatch.Start();
        method();
        stopWatch.Stop();

        if (!Ticks.ContainsKey(group))
        {
            Ticks.Add(group, new List<float>());
            Milliseconds.Add(group, new List<float>());
        }

        Ticks[group].Add(stopWatch.ElapsedTicks);
        Milliseconds[group].Add(stopWatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Logs the count, min, max and average for a group recorded by TimeMethod(method, group). An
    /// unknown group only logs "Invalid group".
    /// </summary>
    public static void TimeMethodLog(string group)
    {
        if (!Ticks.ContainsKey(group))
        {
            Debug.Log("Invalid group");
            return;
        }

        Debug.Log("" + group + ": Count: " + Ticks[group].Count);
        Debug.Log("Ticks: Min: " + Ticks[group].Min() + ", Max: " + Ticks[group].Max() + ", Avg: " + Ticks[group].Average());
        Debug.Log("Milliseconds: Min: " + Milliseconds[group].Min() + ", Max: " + Milliseconds[group].Max() + ", Avg: " + Milliseconds[group].Average());
    }

    public static void TimeMethodLog(Action method, string debugMessage = "")
    {
        Debug.Log(debugMessage + TimeMethod(method));
    }

    public static void LogMethodName()
    {
        var st = new StackTrace();
        // Frame 0 is LogMethodName itself, so frame 1 is the method that called it.
        var sf = st.GetFrame(1);

        Debug.Log(sf.GetMethod().Name);
    }

    public static void LogMethodName(GameObject obj)
    {
        var st = new StackTrace();
        var sf = st.GetFrame(1);

        Debug.Log(sf.GetMethod().Name, obj);
    }

    public static void LogMethodName(string additionalMessage)
    {
        var st = new StackTrace();
        var sf = st.GetFrame(1);

        Debug.Log(sf.GetMethod().Name + ": " + additionalMessage);
    }

    public static void LogMethodName(string additionalMessage, GameObject obj)
    {
        var st = new StackTrace();
        var sf = st.GetFrame(1);

        Debug.Log(sf.GetMethod().Name + ": " + additionalMessage, obj);
    }

    /// <summary>
    /// A backFrameCount of 1 names the direct caller and 2 the caller's caller. An empty message
    /// logs the name alone.
    /// </summary>
    public static void LogMethodName(int backFrameCount, string additionalMessage = "")
    {
        var st = new StackTrace();
        var sf = st.GetFrame(backFrameCount);

        if (string.IsNullOrEmpty(additionalMessage))
        {
            Debug.Log(sf.GetMethod().Name);
        }
        else
        {
            Debug.Log(sf.GetMethod().Name + ": " + additionalMessage);
        }
    }
}
