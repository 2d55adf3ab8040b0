/*
 * Runs the end-of-level result screen. show resets the counters and lights the stars,
 * collectibles, bugaboo and chest that earlier runs had already earned. ShowCoroutine then drops
 * the paper in, reveals the layer-0 elements and walks every reward kind, animating the newly
 * completed ones and counting their bonus coins into the gold labels. A click or Return sets
 * skipped in Update, which makes the remaining rewards apply instantly and cuts fades short. After
 * the unlock and damaged-item popups, the layer-1 elements appear and allowSubmit enables the
 * buttons, each of which runs HideCoroutine before loading its scene.
 */
using System;
using System.Collections;
using ChartboostSDK;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ResultScreen")]
public class ResultGUI : RalroRoSingleton<ResultGUI>, ISubmitHandler
{
    /// <summary>
    /// Cached in Awake because the show and hide loops rewrite its anchors on every frame.
    /// </summary>
    private RectTransform paperCachedRectTransform;
    public Image Fade;
    public PegamenGUI Paper;
    public ResultScreenStar Star1;
    public ResultScreenStar Star2;
    public ResultScreenStar Star3;
    public ImageSwitcher Collectible1;
    public ImageSwitcher Collectible2;
    public ImageSwitcher Collectible3;
    public ImageSwitcher Bugaboo;
    public ImageSwitcher Chest;
    public CountingText CollectedGoldLabel;
    public CountingText TotalGoldGoldLabel;
    public CountingText RewardCountingText;
    public Text RewardDescriptionLabel;
    public Text LevelName;
    /// <summary>
    /// Set by Update on any left click or Return. Once true, the rewards not yet reached skip their
    /// text, sound and coin stream.
    /// </summary>
    private bool skipped;
    public Image StreamTargetCoin;
    private HerpElement[] herpElements;
    /// <summary>
    /// Stays false until the whole reveal chain ends, so the navigation buttons and OnSubmit do
    /// nothing while rewards are still playing.
    /// </summary>
    private bool allowSubmit;
    public HerpElement[] HerpElements
    {
        get
        {
            // Looked up once on first use; the array order decides the order in which elements
            // appear.
            return herpElements ?? (herpElements = transform.GetComponentsInChildren<HerpElement>());
        }
    }

    public void Awake()
    {
        paperCachedRectTransform = Paper.GetComponent<RectTransform>();
    }

    public static void Show()
    {
        Instance.show();
    }

    private void show()
    {
        // The singleton is reused between levels, so every value the previous showing changed is
        // reset: the counters go to zero, and the reward texts and the fade become fully
        // transparent.
        allowSubmit = false;
        skipped = false;
        CollectedGoldLabel.Value = 0;
        TotalGoldGoldLabel.Value = 0;
        RewardDescriptionLabel.color = RewardDescriptionLabel.color.SetAlpha(0);
        RewardCountingText.GetComponent<Text>().color = RewardCountingText.GetComponent<Text>().color.SetAlpha(0);
        Fade.color = Fade.color.SetAlpha(0);
        LevelName.text = GameControl.CurrentMap.ResultLabel;
        HerpElement[] herpElements = HerpElements;
        foreach (HerpElement herpElement in herpElements)
        {
            herpElement.Hide();
        }
        // The sprites are picked by the current map's field index, so all three collectible slots
        // share one on/off pair.
        OnOffSprite sprites = Collectibles.Instance.CollectibleList[GameControl.CurrentMap.FieldIndex];
        Collectible1.OnSprite = sprites.On;
        Collectible2.OnSprite = sprites.On;
        Collectible3.OnSprite = sprites.On;
        Collectible1.OffSprite = sprites.Off;
        Collectible2.OffSprite = sprites.Off;
        Collectible3.OffSprite = sprites.Off;
        // Only rewards done before this run start lit; rewards newly earned this run are switched
        // on later by StartRewardAnim.
        Star1.Image.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Star1);
        Star2.Image.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Star2);
        Star3.Image.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Star3);
        Collectible1.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Collectible1);
        Collectible2.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Collectible2);
        Collectible3.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Collectible3);
        Bugaboo.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Bugaboo);
        Chest.IsOn = GameControl.CurrentLevelState.PreviouslyCompleted(MapRewardSettingEnum.Chest);
        transform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
        gameObject.SetActive(true);
        StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        Paper.Amount = 1f;
        float t = 0;
        // The x anchor stays at 0.5; a y of -0.5 puts the paper below the screen and 0.5 centres
        // it.
        Vector3 downScale = new Vector2(0.5f, -0.5f);
        while (t < 1f)
        {
            // At 1.5 per second, t reaches 1 after about 0.67 seconds, by which time the fade is
            // at about half alpha (t / 2).
            t += Time.deltaTime * 1.5f;
            Instance.Fade.color = Instance.Fade.color.SetAlpha(t / 2f);
            downScale.y = MathfHelper.Herp(-0.5f, 0.5f, t, 0.2f);
            paperCachedRectTransform.anchorMax = downScale;
            paperCachedRectTransform.anchorMin = downScale;
            yield return null;
        }
        t = 0;
        yield return Paper.Open(0.66f);
        foreach (HerpElement he in Instance.HerpElements)
        {
            // Only layer-0 elements show now; layer-1 elements wait for the end of the reward
            // chain.
            if (he.Layer == 0)
            {
                he.show();
                yield return CoroutineHandler.WaitForSecondsOrClick(0.1f, true);
            }
        }

        // Both labels start below the real totals by the sum of the reward bonuses, so the
        // per-reward amounts added below can raise them again. For example, 120 coins with bonuses
        // summing to 50 starts the label at 70.
        CollectedGoldLabel.TargetValue = GameControl.CurrentLevelStat.Coins - GameControl.CurrentLevelState.CurrentRewardModifiers.Sum(p => p.AdditionalCoins);
        TotalGoldGoldLabel.TargetValue = UserData.TotalCoins - GameControl.CurrentLevelState.CurrentRewardModifiers.Sum(p => p.AdditionalCoins);
        RewardCountingText.PostFix = " " + RalroRoText.GenerateQuad(Shop.Currency.Coin.ToString(), "Price");
        // Becomes true once any reward or missing-reward text has been displayed, which then adds
        // a one-second pause before the popups.
        bool anyActionhasSkipped = false;
        // Walks every enum value in declaration order; a reward is handled only if it was newly
        // completed this run and RewardText gives it a text.
        foreach (MapRewardSettingEnum reward in Enum.GetValues(typeof(MapRewardSettingEnum)))
        {
            if (GameControl.CurrentLevelState.NewlyCompleted(reward) && RewardText(reward) != null)
            {
                // skipped is checked for each reward, so a click midway plays the earlier rewards
                // in full and applies the later ones instantly.
                if (!skipped)
                {
                    anyActionhasSkipped = true;
                    RewardDescriptionLabel.text = RewardText(reward);
                    AudioManager.Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_Clapping_wav.Play();
                    StartRewardAnim(reward);
                    GUIFireWork.PopRandom(1);

                    yield return StartCoroutine(FadeAlpha(RewardDescriptionLabel, 1f, .5f));
                    // The reward's int value indexes TotalRewardModifiers, so that array needs an
                    // entry at every enum position that reaches this line.
                    if (GameControl.CurrentLevelState.TotalRewardModifiers[(int)reward].AdditionalCoins > 0)
                    {
                        yield return StartCoroutine(CoinStream(GameControl.CurrentLevelState.TotalRewardModifiers[(int)reward].AdditionalCoins));
                    }
                    else
                    {
                        yield return CoroutineHandler.WaitForSecondsOrClick(1f, true);
                    }

                    yield return StartCoroutine(FadeAlpha(RewardDescriptionLabel, 0f, .5f));
                }
                else
                {
                    // The skipped path still lights the reward and adds the same bonus straight to
                    // both label targets, so the totals end where CoinStream would have left them.
                    StartRewardAnim(reward);
                    if (GameControl.CurrentLevelState.TotalRewardModifiers[(int)reward].AdditionalCoins > 0)
                    {
                        CollectedGoldLabel.TargetValue += GameControl.CurrentLevelState.TotalRewardModifiers[(int)reward].AdditionalCoins;
                        TotalGoldGoldLabel.TargetValue += GameControl.CurrentLevelState.TotalRewardModifiers[(int)reward].AdditionalCoins;
                    }
                }
            }
        }

        foreach (MapRewardSettingEnum reward in Enum.GetValues(typeof(MapRewardSettingEnum)))
        {
            // Only rewards still incomplete that have a missing text are announced, and none once
            // the sequence has been skipped.
            if (!GameControl.CurrentLevelState.Completed(reward) && MissingRewardText(reward) != null && !skipped)
            {
                anyActionhasSkipped = true;
                RewardDescriptionLabel.text = MissingRewardText(reward);
                yield return StartCoroutine(FadeAlpha(RewardDescriptionLabel, 1f, .5f));
                yield return CoroutineHandler.WaitForSecondsOrClick(1f, true);
                yield return StartCoroutine(FadeAlpha(RewardDescriptionLabel, 0f, .5f));
            }
        }

        if (anyActionhasSkipped)
        {
            yield return CoroutineHandler.WaitForSeconds(1f, true);
        }

        // The unlock popup runs first and the damaged-item popup runs from its callback. Only
        // after both does the interstitial show, layer 1 appear and submit become allowed.
        UnlockItemGUI.Show(() => ItemDamagedGUI.Show(delegate
        {
            Chartboost.showInterstitial(CBLocation.LevelComplete);
            HerpElement[] herpElements2 = Instance.HerpElements;
            for (int j = 0; j < herpElements2.Length; j++)
            {
                HerpElement herpElement2 = herpElements2[j];
                if (herpElement2.Layer == 1)
                {
                    herpElement2.show();
                }
            }
            allowSubmit = true;
        }));
    }

    private IEnumerator CoinStream(int rewardAmount)
    {
        // The bonus label starts at the full amount and counts down to 0 while both gold labels
        // count up by the same amount, so the coins appear to move into the totals.
        RewardCountingText.Value = rewardAmount;
        yield return StartCoroutine(FadeAlpha(RewardCountingText.GetComponent<Text>(), 1f, .5f));
        RewardCountingText.TargetValue = 0;
        CollectedGoldLabel.TargetValue += rewardAmount;
        TotalGoldGoldLabel.TargetValue += rewardAmount;
        yield return CoroutineHandler.WaitForSecondsOrClick(1f, true);
        yield return StartCoroutine(FadeAlpha(RewardCountingText.GetComponent<Text>(), 0f, .5f));
    }

    /// <summary>
    /// Lerps from the current colour to the same colour with the target alpha. For example, a
    /// duration of 0.5 at 60 fps steps t by about 0.033, so the fade takes about 30 frames.
    /// </summary>
    private IEnumerator FadeAlpha(Graphic grap, float alpha, float duration = 1f)
    {
        Color color = grap.color;
        Color targetColor = color.SetAlpha(alpha);
        float t = 0;
        // A click or Return on any frame ends the loop early, and the line after it snaps the
        // colour to the target.
        while (t < 1f && !Input.GetMouseButtonDown(0) && !Input.GetKeyDown(KeyCode.Return))
        {
            t += Time.deltaTime / duration;
            grap.color = Color.Lerp(color, targetColor, t);
            yield return null;
        }
        grap.color = targetColor;
    }

    private IEnumerator HideCoroutine(Action onHideFinished)
    {
        // Mirrors the show animation: every element hides regardless of layer, the paper closes,
        // then the anchor moves from 0.5 back to -0.5 at the same 1.5-per-second speed.
        float t = 1f;
        Vector3 downScale = new Vector2(0.5f, -0.5f);
        HerpElement[] herpElements = Instance.HerpElements;
        foreach (HerpElement he in herpElements)
        {
            he.hide();
        }
        yield return Paper.Close(0.66f);
        while (t > 0)
        {
            t -= Time.deltaTime * 1.5f;
            downScale.y = MathfHelper.Herp(-0.5f, 0.5f, t, 0.2f);
            paperCachedRectTransform.anchorMax = downScale;
            paperCachedRectTransform.anchorMin = downScale;
            yield return null;
        }
        // The screen is deactivated before control passes to the caller's action, which the
        // buttons use to load a scene.
        cachedGameObject.SetActive(false);

        onHideFinished();
    }

    /// <summary>
    /// Returns null for kinds that have no case here, which makes ShowCoroutine skip them. The
    /// FriendlyKnight text depends on the selected field, and any other field falls back to the
    /// kingdom text.
    /// </summary>
    private static string RewardText(MapRewardSettingEnum i)
    {
        switch (i)
        {
            case MapRewardSettingEnum.Star1:
                return LanguageManager.Get("map_reward_star1");
            case MapRewardSettingEnum.Star2:
                return LanguageManager.Get("map_reward_star2");
            case MapRewardSettingEnum.Star3:
                return LanguageManager.Get("map_reward_star3");
            case MapRewardSettingEnum.Bugaboo:
                return LanguageManager.Get("map_reward_bugaboo");
            case MapRewardSettingEnum.Chest:
                return LanguageManager.Get("map_reward_chest");
            case MapRewardSettingEnum.Collectible1:
            case MapRewardSettingEnum.Collectible2:
            case MapRewardSettingEnum.Collectible3:
                return LanguageManager.Get("map_reward_collectible");
            case MapRewardSettingEnum.FriendlyKnight:
                switch (UserData.SelectedField)
                {
                    case FieldTypes.Kingdom:
                        return LanguageManager.Get("map_reward_friendly_kingdom");
                    case FieldTypes.Forest:
                        return LanguageManager.Get("map_reward_friendly_forest");
                    case FieldTypes.Village:
                        return LanguageManager.Get("map_reward_friendly_village");
                    case FieldTypes.Swamp:
                        return LanguageManager.Get("map_reward_friendly_swamp");
                    case FieldTypes.Wasteland:
                        return LanguageManager.Get("map_reward_friendly_wasteland");
                    default:
                        return LanguageManager.Get("map_reward_friendly_kingdom");
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Only Bugaboo always has a text; FriendlyKnight has one only when the level is 6, and every
    /// other kind returns null.
    /// </summary>
    private static string MissingRewardText(MapRewardSettingEnum i)
    {
        switch (i)
        {
            case MapRewardSettingEnum.Bugaboo:
                return LanguageManager.Get("map_reward_missing_bugaboo");
            case MapRewardSettingEnum.FriendlyKnight:
                if (GameControl.CurrentLevelState.Level == 6)
                {
                    return LanguageManager.Get("map_reward_missing_friendly");
                }
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// Stars fall and shake the paper. Collectibles, bugaboo and chest switch on and play their
    /// child particle system. FriendlyKnight has no case, so it shows only its text.
    /// </summary>
    private void StartRewardAnim(MapRewardSettingEnum i)
    {
        switch (i)
        {
            case MapRewardSettingEnum.Star1:
                Star1.Fall(Paper.transform);
                break;
            case MapRewardSettingEnum.Star2:
                Star2.Fall(Paper.transform);
                break;
            case MapRewardSettingEnum.Star3:
                Star3.Fall(Paper.transform);
                break;
            case MapRewardSettingEnum.Collectible1:
                Collectible1.IsOn = true;
                Collectible1.GetComponentInChildren<ParticleSystem>().Play();
                break;
            case MapRewardSettingEnum.Collectible2:
                Collectible2.IsOn = true;
                Collectible2.GetComponentInChildren<ParticleSystem>().Play();
                break;
            case MapRewardSettingEnum.Collectible3:
                Collectible3.IsOn = true;
                Collectible3.GetComponentInChildren<ParticleSystem>().Play();
                break;
            case MapRewardSettingEnum.Bugaboo:
                Bugaboo.IsOn = true;
                Bugaboo.GetComponentInChildren<ParticleSystem>().Play();
                break;
            case MapRewardSettingEnum.Chest:
                Chest.IsOn = true;
                Chest.GetComponentInChildren<ParticleSystem>().Play();
                break;
        }
    }

    public void OnBackToMenuButton()
    {
        if (allowSubmit)
        {
            StartCoroutine(HideCoroutine(delegate
            {
                SceneManager.LoadLevel("LevelSelector");
            }));
        }
    }

    public void OnNextLevelButton()
    {
        if (allowSubmit)
        {
            StartCoroutine(HideCoroutine(delegate
            {
                // The level is incremented inside the callback, after the hide animation, and
                // Level1 is loaded for it.
                UserData.SelectedLevel++;
                SceneManager.LoadLevel("Level1");
            }));
        }
    }

    public void OnShopButton()
    {
        // The lock check comes before allowSubmit, so the closed-shop note can appear during the
        // reveal. When the shop is unlocked, the grunt plays on every press, even one ignored for
        // now.
        if (Shop.Store.Unlocked)
        {
            if (allowSubmit)
            {
                StartCoroutine(HideCoroutine(delegate
                {
                    ShopBackground.FieldType = UserData.SelectedField;
                    ShopBaseGUI.FromLevelSelector = true;
                    LevelSelector.FieldType = UserData.SelectedField;
                    SceneManager.LoadLevel("MarketMenu");
                }));
            }

            AudioManager.Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav.Play();
        }
        else
        {
            // Opens the note at the mouse's viewport position, dismissed on the next press, with
            // its parallax turned off.
            DescriptionGUI.Open(Camera.main.ScreenToViewportPoint(Input.mousePosition), DescriptionGUI.DismissType.NextDown, LanguageManager.Get("warning_shop_closed"));
            DescriptionGUI.Instance.parallax.enabled = false;
        }
    }

    public void OnRestartbutton()
    {
        if (allowSubmit)
        {
            // Restart skips the hide animation.
            GameControl.RestartCurrentLevel();
        }
    }

    private void Update()
    {
        // Polled every frame while the screen is active, independently of which reveal step is
        // running.
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return))
        {
            skipped = true;
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submit from the event system acts as the next-level button.
        if (allowSubmit)
        {
            OnNextLevelButton();
        }
    }
}
