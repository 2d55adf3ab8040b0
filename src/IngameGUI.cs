/*
 * Loads the HUD from a prefab and reparents it onto the default screen-space canvas. It switches
 * its parts on and off for each game phase and fades its graphics. showHud hides distance and
 * collectibles on boss and tutorial levels, showBoss swaps those for boss health, and hideAll
 * turns everything off. The pause button goes through the intro panel when that panel is open.
 */
using UnityEngine;
using RalroRo.Attributes;
using UnityEngine.UI;
using System;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/IngameGUI")]
public class IngameGUI : RalroRoSingleton<IngameGUI>
{
    public GameObject Controll;
    public GameObject Distance;
    public GameObject Lives;
    public GameObject Collectibles;
    public GameObject Coin;
    public GameObject BossHealth;
    public GameObject Skills;

    private Graphic[] canvasRenderes;
    /// <summary>
    /// Collects every Graphic under the parent canvas on first use and caches the result, so
    /// graphics added later are not reached by the fade methods below.
    /// </summary>
    public Graphic[] CanvasRenderes
    {
        get
        {
            if (canvasRenderes == null)
            {
                canvasRenderes = GetComponentInParent<Canvas>().GetComponentsInChildren<Graphic>();
            }
            return canvasRenderes;
        }
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        cachedTransform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
    }

    public static void ShowHud()
    {
        Instance.showHud();
    }

    public static void HideBoss()
    {
        Instance.hideBoss();
    }

    public static void ShowBoss()
    {
        Instance.showBoss();
    }

    public static void HideAll()
    {
        Instance.hideAll();
    }

    void showHud()
    {
        Controll.SetActive(true);
        Distance.SetActive(!GameControl.CurrentMap.IsBossLevel && !GameControl.CurrentMap.IsTutorialLevel);
        Lives.SetActive(true);
        Collectibles.SetActive(!GameControl.CurrentMap.IsBossLevel && !GameControl.CurrentMap.IsTutorialLevel);
        Coin.SetActive(true);
        Skills.SetActive(true);
    }

    void hideBoss()
    {
        BossHealth.SetActive(false);
    }

    void showBoss()
    {
        BossHealth.SetActive(true);
        Collectibles.SetActive(false);
        Coin.SetActive(false);
        Distance.SetActive(false);
        Skills.SetActive(true);
    }

    void hideAll()
    {
        Controll.SetActive(false);
        Distance.SetActive(false);
        Lives.SetActive(false);
        Collectibles.SetActive(false);
        Coin.SetActive(false);
        Skills.SetActive(false);

        hideBoss();
    }
    public void OnPauseButton()
    {
        if (IntroGUI.Instance.Visible)
        {
            // Hides the intro first, then shows the pause panel with a callback that shows the
            // intro again.
            IntroGUI.Hide(true, custom: () => { PauseGUI.Show(custom: () => { IntroGUI.Show(); }); });
            return;
        }

        if (DefeatGUI.Visible == false)
        {
            PauseGUI.Show(true);
        }
    }

    public static void SetAlphaAll(float alpha)
    {
        foreach (var item in Instance.CanvasRenderes)
        {
            // Sets the alpha at once on each CanvasRenderer, with no tween.
            item.GetComponent<CanvasRenderer>().SetAlpha(alpha);
        }
    }

    public static void FadeOutAll()
    {
        foreach (var item in Instance.CanvasRenderes)
        {
            // The true argument makes the fade ignore time scale, so it still runs while the game
            // is paused.
            item.CrossFadeAlpha(0, 0.5f, true);
        }
    }

    public static void FadeInAll()
    {
        foreach (var item in Instance.CanvasRenderes)
        {
            item.CrossFadeAlpha(1, 0.5f, true);
        }
    }

    /// <summary>
    /// Fades only the graphics that match the predicate, such as the intro screen's attack and
    /// pause buttons.
    /// </summary>
    public static void FadeIn(Predicate<Graphic> match, float alpha, float duration)
    {
        foreach (var item in Instance.CanvasRenderes)
        {
            if (match(item))
            {
                item.CrossFadeAlpha(alpha, duration, true);
            }
        }
    }

}
