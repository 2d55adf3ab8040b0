/*
 * Runs the boss result sequence as chained coroutine steps, each awaiting the last, with the gold
 * targets set only after the statue's fall time has passed. allowSubmit gates both buttons: it
 * turns true after the collected label's count time, and a button that starts a hide clears it
 * first, so a second click cannot start a second hide. HideCoroutine plays the entry in reverse,
 * deactivates the object, then runs the scene-loading callback.
 */
using System;
using System.Collections;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result screen of a boss level: the paper rises and unrolls, the knight's statue falls onto
/// it and the gold labels count up to the level's coins and the new total. Its buttons, open once
/// the counting is done, go to the level selector or the shop.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/BossResultScreen")]
public class BossResultGUI : RalroRoSingleton<BossResultGUI>
{
    public Image Fade;
    public PegamenGUI Paper;
    public ResultScreenKnightStatueElement KnightStatue;
    public Text LevelName;
    public CountingText CollectedGoldLabel;
    public CountingText TotalGoldGoldLabel;
    public Button MenuButton;
    public Button ShopButton;

    private RectTransform paperRectTransform;
    private bool allowSubmit;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        paperRectTransform = Paper.GetComponent<RectTransform>();
        // Clearing first leaves each button with this handler alone, whatever listeners it carried
        // before.
        MenuButton.onClick.RemoveAllListeners();
        MenuButton.onClick.AddListener(OnBackToMenuButton);
        ShopButton.onClick.RemoveAllListeners();
        ShopButton.onClick.AddListener(OnShopButton);
    }

    public static void Show()
    {
        Instance.show();
    }

    private void show()
    {
        allowSubmit = false;
        // Only the shown values drop to 0 here; ShowCoroutine sets the targets later.
        CollectedGoldLabel.Value = 0;
        TotalGoldGoldLabel.Value = 0;
        Fade.color = Fade.color.SetAlpha(0);
        LevelName.text = GameControl.CurrentMap.ResultLabel;
        KnightStatue.Image.enabled = false;
        cachedTransform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
        gameObject.SetActive(true);
        StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        Paper.Amount = 1f;
        // The paper rises from below the screen (y = -0.5) to its centre while the fade darkens
        // to half.
        yield return StartCoroutine(MovePaper(0, 1));
        yield return Paper.Open(0.66f);

        KnightStatue.StartFall();
        // This wait runs in scaled time, like MovePaper, while the count wait below uses real
        // time, so a time scale of 0 stalls this step but not that one.
        yield return new WaitForSeconds(ResultScreenKnightStatueElement.duration);

        CollectedGoldLabel.TargetValue = GameControl.CurrentLevelStat.Coins;
        TotalGoldGoldLabel.TargetValue = UserData.TotalCoins;
        yield return new WaitForSecondsRealtime(CollectedGoldLabel.CountDuration);

        allowSubmit = true;
    }

    private IEnumerator MovePaper(float from, float to)
    {
        Vector2 anchor = new Vector2(0.5f, -0.5f);
        float t = 0;
        while (t < 1f)
        {
            // At 1.5 per second a move lasts about 2/3 s: at 60 fps t grows by 0.025 a frame and
            // reaches 1 on the 40th, and Clamp01 stops a long last frame from overshooting.
            t += Time.deltaTime * 1.5f;
            float position = Mathf.Lerp(from, to, Mathf.Clamp01(t));
            // Alpha is half of position, so it goes from 0 to 0.5 on show and from 0.5 to 0 on
            // hide.
            Fade.color = Fade.color.SetAlpha(position / 2f);
            anchor.y = MathfHelper.Herp(-0.5f, 0.5f, position, 0.2f);
            // Equal anchorMin and anchorMax pin the paper to one point of its parent instead of
            // stretching it.
            paperRectTransform.anchorMin = anchor;
            paperRectTransform.anchorMax = anchor;
            yield return null;
        }
    }

    private IEnumerator HideCoroutine(Action onHideFinished)
    {
        KnightStatue.Hide();
        yield return Paper.Close(0.66f);
        yield return StartCoroutine(MovePaper(1, 0));
        gameObject.SetActive(false);
        onHideFinished();
    }

    public void OnBackToMenuButton()
    {
        if (allowSubmit)
        {
            allowSubmit = false;
            StartCoroutine(HideCoroutine(() => SceneManager.LoadLevel("LevelSelector")));
        }
    }

    public void OnShopButton()
    {
        if (!allowSubmit)
        {
            return;
        }

        if (Shop.Store.Unlocked)
        {
            allowSubmit = false;
            StartCoroutine(HideCoroutine(() =>
            {
                ShopBackground.FieldType = UserData.SelectedField;
                ShopBaseGUI.FromLevelSelector = true;
                LevelSelector.FieldType = UserData.SelectedField;
                SceneManager.LoadLevel("MarketMenu");
            }));
        }
        else
        {
            // allowSubmit stays true here, so either button can still be pressed after the
            // warning.
            DescriptionGUI.Open(Camera.main.ScreenToViewportPoint(Input.mousePosition), DescriptionGUI.DismissType.NextDown, LanguageManager.Get("warning_shop_closed"));
            DescriptionGUI.Instance.parallax.enabled = false;
        }
    }
}
