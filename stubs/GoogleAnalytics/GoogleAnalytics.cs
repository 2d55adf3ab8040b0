// Stand-in for the Google Analytics plug-in for Unity (GoogleAnalytics: events, screens, button
// presses, Dispatch). Every hit is accepted and logged, then held until Dispatch, which empties
// the queue; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleAnalytics
{
    static readonly List<string> pending = new List<string>();

    public static void LogEvent(string category, string action, string label = null, string value = null)
    {
        Accept("event " + category + "/" + action + Optional(label) + Optional(value));
    }

    public static void LogScreen(string screen)
    {
        Accept("screen " + screen);
    }

    public static void LogButtonPressed(string action, string label = null, string value = null)
    {
        Accept("button " + action + Optional(label) + Optional(value));
    }

    public static void Dispatch()
    {
        Debug.Log("GoogleAnalytics: dispatched " + pending.Count + " hit(s), sent nowhere");
        pending.Clear();
    }

    static void Accept(string hit)
    {
        pending.Add(hit);
        Debug.Log("GoogleAnalytics " + hit);
    }

    static string Optional(string part)
    {
        return part == null ? string.Empty : "/" + part;
    }
}
