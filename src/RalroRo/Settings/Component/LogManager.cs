/*
 * Captures Unity log messages other than warnings into one shared text buffer while capturing is
 * enabled. When the setting is on, the whole buffer is posted to the server whenever an error is
 * logged, and an on-screen toggle can show it. StartCapturing must run once to hook
 * Application.logMessageReceived, while StopCapturing only gates the handler. The settings partial
 * adds the flag that enables sending.
 */
using RalroRo.Attributes;
using System;
using System.Text;
using UnityEngine;

namespace RalroRo.Settings.Component
{
    public partial class ComponentSettings
    {
        /// <summary>
        /// Checked on each captured error; it is off by default.
        /// </summary>
        public bool SendLogOnError = false;
    }
}

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class LogManager : RalroRoSingleton<LogManager>
{
    public const int SendLogThreshold = 10;
    private const float Padding = 5f;

    public static float LastLogSent = 0f;
    /// <summary>
    /// Created once per run, so every log sent during a session goes to the same id in SendLogURL.
    /// </summary>
    static readonly string LOGGUID = Guid.NewGuid().ToString();
    public static string SendLogURL
    {
        get { return string.Format("{0}/controller.php?operation=SendLog&id={1}", URLHelper.BaseGamesURLWithBundle, LOGGUID); }
    }
    /// <summary>
    /// Grows for the whole run, so each error post sends everything captured so far rather than
    /// just the new entry.
    /// </summary>
    static StringBuilder sb = new StringBuilder();
    public static bool LogPanelEnabled = true;

    bool capturingAllowed = false;
    bool registered = false;
    bool ShowGUI = false;
    Vector2 ScrollVector;

    /// <summary>
    /// Enable capturing and hook the log callback once.
    /// </summary>
    public static void StartCapturing()
    {
        RalroRoSingleton<LogManager>.Instance.capturingAllowed = true;
        // registered keeps the handler from being subscribed twice when StartCapturing is called
        // repeatedly.
        if (!RalroRoSingleton<LogManager>.Instance.registered)
            RegisterCallback();
        RalroRoSingleton<LogManager>.Instance.registered = true;
    }

    /// <summary>
    /// Disable It
    /// </summary>
    public static void StopCapturing()
    {
        // The handler stays subscribed; it just drops messages while this is false.
        RalroRoSingleton<LogManager>.Instance.capturingAllowed = false;
    }

    static void RegisterCallback()
    {
        Application.logMessageReceived += LogCallBackHandler;
        OnRegisterFinished();
    }

    /// <summary>
    /// Collects log messages except warnings and passes them on
    /// to the server on errors
    /// </summary>
    static void LogCallBackHandler(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Warning) return;
        if (!RalroRoSingleton<LogManager>.Instance.capturingAllowed) return;
        sb.AppendLine(condition).AppendLine(stackTrace).AppendLine(string.Empty);
        // Exceptions arrive as LogType.Exception and are stored without triggering a send; only
        // LogType.Error sends.
        if (type == LogType.Error && RalroRo.Settings.Component.ComponentSettings.Instance.SendLogOnError)
            NetworkController.POST(SendLogURL, NetworkController.PackPostData(sb.ToString()));
    }

    public static void OnRegisterFinished()
    {
    }

    public void OnGUI()
    {
        if (!LogPanelEnabled) return;
        if (ShowGUI) /* Code for display Log On Screen */
        {
            ScrollVector = GUILayout.BeginScrollView(ScrollVector,ScreenResolutionHelper.GetSize(100, 95));
            GUILayout.TextArea(sb.ToString());
            GUILayout.EndScrollView();
        }
        // The button sits 30 pixels above the bottom-left corner and toggles the scrollable panel.
        if (GUI.Button(new Rect(Padding, Screen.height - 30, 80, 20), "Show Log"))
        {
            ShowGUI = !ShowGUI;
        }
    }
}
