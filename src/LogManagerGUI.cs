/*
 * Captures Unity log messages other than warnings into an in-memory list and shows them in a
 * toggleable on-screen panel, optionally filtered to errors. A button posts the text to a server.
 * Init places the panel under MainCanvas, collects its rect transforms for showing and hiding,
 * hides it and, while the application is playing, hooks Application.logMessageReceived.
 * StopCapturing pauses capture without unhooking the handler; OnDestroy unhooks it and stops
 * capture.
 */
using RalroRo.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(DontDestroyOnLoad = true, LoadFromPrefab = true, PrefabName = "GUI/LogManagerGUI")]
public class LogManagerGUI : RalroRoSingleton<LogManagerGUI>
{
	private class LogEntry
	{
		public LogType Type;

		public string Message;
	}

	public const int SendLogThreshold = 10;

	private const string ShowTrigger = "showlog";

	private const string HideTrigger = "hidelog";

	/// <summary>
	/// This id is made once per run, so every log sent in one run carries the same id in
	/// SendLogURL.
	/// </summary>
	private static readonly string LOGGUID = Guid.NewGuid().ToString();

	public Canvas MainCanvas;

	public static float LastLogSent;

	public Text LogText;

	public RectTransform RootRectTransform;

	private List<RectTransform> rectTransforms = new List<RectTransform>();

	private List<LogEntry> logEntries = new List<LogEntry>();

	private static bool capturingAllowed;

	private static string InputString;

	public Toggle ShowOnlyErrorsToggle;

	public Text ShowOnlyErrorsToggleText;

	private bool registered;

	private bool isGUIOpen;

	private bool onlyError;

	public static string SendLogURL => string.Format("{0}/controller.php?operation=SendLog&id={1}", URLHelper.BaseGamesURLWithBundle, LOGGUID);

	public override void OnSingletonInitComplete()
	{
		Debug.Log("OnSingletonInitComplete");
		base.OnSingletonInitComplete();
		RalroRoSingleton<LogManagerGUI>.Instance.transform.position = RalroRoSingleton<LogManagerGUI>.Instance.transform.position.SetZ(MainCanvas.transform.position.z * -1f);
		RalroRoSingleton<LogManagerGUI>.Instance.cachedTransform.SetParent(MainCanvas.transform, false);
		rectTransforms.Add(RootRectTransform);
		// Enumerating a Transform visits only its direct children, so deeper objects are shown and
		// hidden with their parents.
		foreach (RectTransform rootRectTransform in RootRectTransform)
		{
			rectTransforms.Add(rootRectTransform);
		}
		Hide();
		if (Application.isPlaying)
		{
			StartCapturing();
		}
	}

	public static void StartCapturing()
	{
		capturingAllowed = true;
		// The registered flag keeps the handler from being added twice when capturing restarts.
		if (!RalroRoSingleton<LogManagerGUI>.Instance.registered)
		{
			RegisterCallback();
		}
	}

	public static void StopCapturing()
	{
		capturingAllowed = false;
	}

	private static void RegisterCallback()
	{
		Application.logMessageReceived += LogCallBackHandler;
		OnRegisterFinished();
		RalroRoSingleton<LogManagerGUI>.Instance.registered = true;
	}

	public static void LogCallBackHandler(string condition, string stackTrace, LogType type)
	{
		MonoBehaviour.print("LogCallBackHandler");
		if (Application.isPlaying && type != LogType.Warning && capturingAllowed)
		{
			// Each entry stores the message and the stack trace, each ending with a newline;
			// GetLogText's AppendLine adds one more, leaving a blank line between entries. While
			// the panel is open, the whole text is rebuilt for every new message.
			RalroRoSingleton<LogManagerGUI>.Instance.logEntries.Add(new LogEntry
			{
				Message = condition + Environment.NewLine + stackTrace + Environment.NewLine,
				Type = type
			});
			if (RalroRoSingleton<LogManagerGUI>.Instance.isGUIOpen)
			{
				RalroRoSingleton<LogManagerGUI>.Instance.LogText.text = RalroRoSingleton<LogManagerGUI>.Instance.GetLogText();
			}
		}
	}

	public static void OnRegisterFinished()
	{
	}

	public void OnSendButtonClick()
	{
		// The text sent follows the errors-only filter, because it is built by GetLogText.
		NetworkController.POST(SendLogURL, NetworkController.PackPostData(GetLogText()));
	}

	public void OnSendButtonClickForm()
	{
		NetworkController.POST(SendLogURL, NetworkController.PackPostData(GetLogText()));
	}

	public void OnOpenButtonClick()
	{
		if (isGUIOpen)
		{
			Hide();
		}
		else
		{
			Show();
		}
		// The flag is flipped after the call; Show fills the text itself, and later messages
		// update it only while the flag is true.
		isGUIOpen = !isGUIOpen;
	}

	public void Update()
	{
		// The developer key bound as "showlog" (UserData's key mapping) opens the viewer and
		// closes it again.
		if (Input.GetKeyDown(UserData.GetKey(ShowTrigger)))
		{
			OnOpenButtonClick();
		}
	}

	public void Hide()
	{
		SetRectActive(isActive: false);
	}

	public void Show()
	{
		RalroRoSingleton<LogManagerGUI>.Instance.LogText.text = GetLogText();
		// Only LogType.Error counts here and in the filter; exceptions and assertions are stored
		// but are neither counted nor shown under errors-only.
		RalroRoSingleton<LogManagerGUI>.Instance.ShowOnlyErrorsToggleText.text = "Show Errors Only (" + logEntries.Count((LogEntry p) => p.Type == LogType.Error) + ")";
		SetRectActive(isActive: true);
	}

	private string GetLogText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		for (int count = logEntries.Count; i < count; i++)
		{
			if (!onlyError || logEntries[i].Type == LogType.Error)
			{
				stringBuilder.AppendLine(logEntries[i].Message);
			}
		}
		return stringBuilder.ToString();
	}

	public void OnErrorsOnlyToggleClick()
	{
		onlyError = ShowOnlyErrorsToggle.isOn;
		if (RalroRoSingleton<LogManagerGUI>.Instance.isGUIOpen)
		{
			RalroRoSingleton<LogManagerGUI>.Instance.LogText.text = RalroRoSingleton<LogManagerGUI>.Instance.GetLogText();
		}
	}

	private void SetRectActive(bool isActive)
	{
		int i = 0;
		for (int count = rectTransforms.Count; i < count; i++)
		{
			rectTransforms[i].gameObject.SetActive(isActive);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		Application.logMessageReceived -= LogCallBackHandler;
		StopCapturing();
		Debug.Log("Destroying");
	}
}
