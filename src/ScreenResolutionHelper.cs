using UnityEngine;

public static class ScreenResolutionHelper
{
    /// <summary>
    /// Layout options for a width and a height given in percent of the screen.
    /// </summary>
    public static GUILayoutOption[] GetSize(float widthPercent, float heightPercent)
    {
        return new[]
        {
            GUILayout.Width(Screen.width * widthPercent / 100f),
            GUILayout.Height(Screen.height * heightPercent / 100f)
        };
    }
}
