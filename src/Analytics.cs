/*
 * Routes the game's analytics calls to Unity Analytics and a GoogleAnalytics logger, each switched
 * on or off by a flag on ComponentSettings.Instance that is read again on every call. Custom
 * events also need Init to have run first, while the other methods check only the flags. A
 * purchase goes to both back ends when both flags are set.
 */
using RalroRo.Settings;
using RalroRo.Settings.Component;
using RalroRo.Settings.Servers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class Analytics
{
    /// <summary>
    /// Set once by Init and never cleared; until then CustomEvent drops every event.
    /// </summary>
    private static bool Initialized = false;

    public static void Init()
    {
        Initialized = true;
    }


    public static void CustomEvent(string name, Dictionary<string, object> dictionary)
    {
        if (Initialized && ComponentSettings.Instance.Analytics_Unity)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(name, dictionary);
        }
    }

    /// <summary>
    /// Unity gets the full receipt, but Google gets only the product ID under a "Buy" event, so
    /// amount, currency and signature reach Unity alone.
    /// </summary>
    public static void Transaction(string productID, decimal amount, string currency, string receiptPurchaseData, string signature)
    {
        if(ComponentSettings.Instance.Analytics_Unity)
        {
            UnityEngine.Analytics.Analytics.Transaction(productID, amount, currency, receiptPurchaseData, signature);
        }

        if(ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogEvent("Buy", productID);
        }
    }

    internal static void OnQuit()
    {
        if (ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogEvent("Session", "Stop");
        }
    }

    /// <summary>
    /// Logs the same "Session"/"Stop" event as OnQuit, so a pause and a quit look alike in Google
    /// data.
    /// </summary>
    internal static void OnPause()
    {
        if (ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogEvent("Session", "Stop");
        }
    }

    internal static void LogScreen(string screen)
    {
        if (ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogScreen(screen);
        }
    }

    internal static void LogEvent(string category, string action, string label = null, string value = null)
    {
        if (ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogEvent(category, action, label, value);
        }
    }


    public static void LogButton(string action, string label = null, string value = null)
    {
        if (ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogButtonPressed(action, label, value);
        }
    }
}
