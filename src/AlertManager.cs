/*
 * Keeps one dialog callback and pairs pausing with resuming: the show methods store the callback,
 * the pausing variants call GameManager.Pause, and OnClick passes the button result to the stored
 * callback before GameManager.Resume.
 */
using UnityEngine;

public static class AlertManager
{
    /// <summary>
    /// Only one callback is held, so a second show call before OnClick replaces the first callback.
    /// </summary>
    static CallBackHandler Callback;
    public delegate void CallBackHandler(bool l);

    public static void ShowDialog(string title, string message, bool okButton, bool cancelButton, AlertManager.CallBackHandler callback)
    {
        Callback = callback;
    }

    public static void ShowDialogAndPause(string title, string message, bool okButton, bool cancelButton,
                                            AlertManager.CallBackHandler callback)
    {
        Callback = callback;
        GameManager.Pause();

    }

    public static void DisplayMessage(string title, string message)
    {
    }

    public static void DisplayMessageAndPause(string title, string message)
    {
        GameManager.Pause();
    }

    public static void Hide()
    {
        GameManager.Resume();
    }

    public static void OnClick(bool l)
    {
        Callback(l);
        GameManager.Resume();
    }
}
