using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's finger: Point shows it at a viewport point (0..1 on both axes) with the step's
/// text, Move keeps it on a moving target and Complete takes it away when the step is done.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/FingerHintGUI")]
public class FingerHintGUI : RalroRoSingleton<FingerHintGUI>
{
    public RectTransform Finger;
    public Text HintText;
    public Animation TapAnimation;

    public static void Point(Vector2 viewport, LanguageKey text)
    {
        // Over every other panel, on the screen's topmost canvas.
        Instance.transform.SetParent(ScreenSpaceCanvas.Get(2000, true).transform, false);
        Instance.gameObject.SetActive(true);
        Instance.HintText.text = text.Value;
        Move(viewport);
        if (Instance.TapAnimation != null)
        {
            Instance.TapAnimation.Play();
        }
    }

    public static void Move(Vector2 viewport)
    {
        // The finger is anchored on the point, so it follows the canvas's own scaling.
        Instance.Finger.anchorMin = viewport;
        Instance.Finger.anchorMax = viewport;
        Instance.Finger.anchoredPosition = Vector2.zero;
    }

    public static void Complete()
    {
        if (Instance.TapAnimation != null)
        {
            Instance.TapAnimation.Stop();
        }
        Instance.gameObject.SetActive(false);
    }
}
