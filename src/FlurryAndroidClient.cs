/*
 * Drives Flurry on Android. The constants are Java source fragments that an editor step injects
 * into the Android activity. The instance methods then call the injected Java methods by the names
 * Flurry declares. Functions lists the start and stop method names for that injection.
 */
using RalroRo.Advertise;
using RalroRo.Advertise.Interfaces;
using RalroRo.Helpers;
using System;
using UnityEngine;

public class FlurryAndroidClient : IFlurryFactory
{
    //This one is for the automatic editor injection.
    public static string[] Functions = new string[] { FlurryAnalyticsStartMethodName, FlurryAnalyticsStopMethodName };
    /// <summary>
    /// Names an Android string resource: the injected start method reads R.string.flurryAnalyticsId
    /// to get the key it passes to onStartSession.
    /// </summary>
    public const string AnalyticsId = "flurryAnalyticsId";

    public const string Import = "com.flurry.android.FlurryAgent";

    public const string FlurryAnalyticsStartMethodName = "FlurryAnalyticsStart";
    public const string FlurryAnalyticsStartMethodInStart = "\t\t" + FlurryAnalyticsStartMethodName + "();";
    /// <summary>
    /// The generated method turns off location reporting before it opens the session.
    /// </summary>
    public const string FlurryAnalyticsStartMethod = "\n\tpublic void " + FlurryAnalyticsStartMethodName + "() {\n\t\tFlurryAgent.setReportLocation(false);\n\t\tFlurryAgent.onStartSession(this, getText(R.string." + AnalyticsId + ").toString());\n\t}";

    public const string FlurryAnalyticsStopMethodName = "FlurryAnalyticsStop";
    public const string FlurryAnalyticsStopMethodInStop = "\t\t" + FlurryAnalyticsStopMethodName + "();";
    public const string FlurryAnalyticsStopMethod = "\n\tpublic void " + FlurryAnalyticsStopMethodName + "() {\n\t\tFlurryAgent.onEndSession(this);\n\t}";
    public const string LogEventMethod = "\n\tpublic void LogEvent(String logtext) {\n\t\tFlurryAgent.logEvent(logtext);\n\t}";

    /// <summary>
    /// Forwards eventName to the Java method named by Flurry.LogEventFlurryMethodName, which
    /// LogEventMethod defines as a wrapper around FlurryAgent.logEvent.
    /// </summary>
    public void Log(string eventName)
    {
        AndroidHelper.JavaCall(Flurry.LogEventFlurryMethodName, eventName);
    }

    public void Show()
    {
        AndroidHelper.JavaCall(Flurry.ShowFlurryMethodName);
    }

    public bool IsAvailable()
    {
        return AndroidHelper.JavaCall<bool>(Flurry.CheckFlurryMethodName);
    }

    public bool CheckReward()
    {
        return AndroidHelper.JavaCall<bool>(Flurry.CheckFlurryRewardMethodName);
    }
}
