using System;
using System.Collections;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen when the knight has no lives left. Continue refills his lives and resurrects him on
/// the spot, Restart plays the level again and Menu goes back to the level selector. Visible is
/// true from Show until the screen has hidden.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/DefeatGUI")]
public class DefeatGUI : RalroRoSingleton<DefeatGUI>
{
    public Image Fade;
    public Button ContinueButton;
    public Button RestartButton;
    public Button MenuButton;

    /// <summary>
    /// Seconds of the fade in and out, in real time.
    /// </summary>
    public float FadeDuration = 0.5f;

    public static bool Visible { get; private set; }

    private bool hiding;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        ContinueButton.onClick.RemoveAllListeners();
        ContinueButton.onClick.AddListener(OnContinueButton);
        RestartButton.onClick.RemoveAllListeners();
        RestartButton.onClick.AddListener(OnRestartButton);
        MenuButton.onClick.RemoveAllListeners();
        MenuButton.onClick.AddListener(OnMenuButton);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // A screen left with its scene is not showing anymore.
        Visible = false;
    }

    public static void Show()
    {
        Instance.show();
    }

    private void show()
    {
        Visible = true;
        hiding = false;
        cachedTransform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
        gameObject.SetActive(true);
        IngameGUI.FadeOutAll();
        StartCoroutine(FadeTo(0.5f));
    }

    public void OnContinueButton()
    {
        Hide(() =>
        {
            IngameGUI.FadeInAll();
            GameControl.Continue();
        });
    }

    public void OnRestartButton()
    {
        Hide(GameControl.RestartCurrentLevel);
    }

    public void OnMenuButton()
    {
        Hide(GameControl.Defeat);
    }

    /// <summary>
    /// Runs the action once the screen is gone; presses while it hides are ignored.
    /// </summary>
    private void Hide(Action onHidden)
    {
        if (hiding)
        {
            return;
        }
        hiding = true;
        StartCoroutine(HideCoroutine(onHidden));
    }

    private IEnumerator HideCoroutine(Action onHidden)
    {
        yield return StartCoroutine(FadeTo(0));
        gameObject.SetActive(false);
        Visible = false;
        onHidden();
    }

    private IEnumerator FadeTo(float alpha)
    {
        float start = Fade.color.a;
        float t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / FadeDuration;
            Fade.color = Fade.color.SetAlpha(Mathf.Lerp(start, alpha, Mathf.Clamp01(t)));
            yield return null;
        }
    }
}
