/*
 * Runs the loading screen as a persistent singleton that leads the game to the next scene.
 * StartLoadingMethod starts LoadingCoroutine, which runs three stages in a fixed order. First it
 * shows the tip and fades in, and the end of the fade loads the "Loading" scene. It then saves
 * storage and downloads any needed asset bundles, and finally loads GameManager's next scene
 * asynchronously before calling onFinish. OnLevelWasLoaded links these stages through the loaded
 * flag: its first call ends the wait in StartLoading, and its next call starts the fade-out, which
 * deactivates and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(DontDestroyOnLoad = true, LoadFromPrefab = true, PrefabName = "GUI/LoadingGUI")]
public class LoadingGUI : RalroRoSingleton<LoadingGUI>
{
    /// <summary>
    /// Kept so that a second StartLoadingMethod call can stop the running sequence before starting
    /// a new one.
    /// </summary>
    private IEnumerator currentLoadingEnumerator;

    public Text text;
    public Image BackGround;
    public CanvasGroup Elements;

    /// <summary>
    /// Cleared by StartLoading after the fade-in, set by the first OnLevelWasLoaded, and used there
    /// to tell the Loading scene from the target scene.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// Static and shared by FadeIn and FadeOut. StartLoading stops any fade still running before it
    /// starts the fade-in, and both finish handlers reset it to null.
    /// </summary>
    private static Coroutine currentFadeCoroutine;
    private bool bundleWasLoaded;

    public Text Tip;

    public static string CurrentSceneName;

    public void StartLoadingMethod(Action onFinish)
    {
        Instance.gameObject.SetActive(true);

        if (currentLoadingEnumerator != null)
        {
            StopCoroutine(currentLoadingEnumerator);
        }

        currentLoadingEnumerator = LoadingCoroutine(onFinish);
        StartCoroutine(currentLoadingEnumerator);
    }

    /// <summary>
    /// Each stage runs to completion before the next one starts. StorageManager.SaveAll runs only
    /// after the fade-in has reached the Loading scene and before any bundle download begins.
    /// </summary>
    public IEnumerator LoadingCoroutine(Action onFinish)
    {
        IEnumerator enumerator = null;

        InitializingCoroutine(ref enumerator);

        if (enumerator != null)
        {
            yield return StartCoroutine(enumerator);
        }

        enumerator = null;

        StorageManager.SaveAll();

        AssetBundleCoroutine(ref enumerator);

        if (enumerator != null)
        {
            yield return StartCoroutine(enumerator);
        }

        enumerator = null;

        LoadingCoroutine(ref enumerator);

        if (enumerator != null)
        {
            yield return StartCoroutine(enumerator);
        }

        enumerator = null;

        // Reached only after the target scene's asynchronous load has completed.
        onFinish();
    }

    private void InitializingCoroutine(ref IEnumerator enumerator)
    {
        enumerator = StartLoading();
    }

    private void AssetBundleCoroutine(ref IEnumerator enumerator)
    {
        enumerator = AssetBundleCoroutine();
    }

    private void LoadingCoroutine(ref IEnumerator enumerator)
    {
        enumerator = AsyncLoadLevel();
    }

    /// <summary>
    /// The progress callback shows only the label; the progress value is ignored. Caches are
    /// cleared only if the loaded callback fired at least once during the download.
    /// </summary>
    public IEnumerator AssetBundleCoroutine()
    {
        bundleWasLoaded = false;

        Action<string, float> progressDelegate =
            delegate(string label, float progress) { text.text = label; };

        Action<bool> bundleWasLoadedAction =
            delegate(bool loaded) { bundleWasLoaded = true; };

        yield return AssetBundles.DownloadNeededBundles(progressDelegate,
                                                        bundleWasLoadedAction);

        if (bundleWasLoaded)
        {
            AssetBundles.ClearCaches();
        }
    }

    public IEnumerator StartLoading()
    {
        Instance.gameObject.SetActive(true);

        var bundles = AssetBundles.GetBundlesNeedToDownload();

        // The tip is shown, and rotated every 5 seconds after a 5-second delay, only when the next
        // scene is "Level1" or bundles are waiting to download.
        Tip.gameObject.SetActive(GameManager.NextScene == "Level1" ||
                                 bundles != null && bundles.Count > 0);

        if (GameManager.NextScene == "Level1" ||
            (bundles != null && bundles.Count > 0))
        {
            InvokeRepeating("ChangeTip", 5, 5);
        }

        async = null;

        if (currentFadeCoroutine != null)
        {
            Instance.StopCoroutine(currentFadeCoroutine);
        }

        // Waits for FadeIn, whose finish handler loads the "Loading" scene.
        yield return currentFadeCoroutine = Instance.StartCoroutine(Instance.FadeIn());

        // While loaded is false, the next OnLevelWasLoaded sets it instead of fading out, and that
        // is what ends this wait.
        loaded = false;

        while (!loaded)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Called by name through InvokeRepeating in StartLoading, so its name must match that string.
    /// </summary>
    public void ChangeTip()
    {
        Tip.GetComponent<LanguageText>().enabled = false;
        Tip.GetComponent<LanguageText>().enabled = true;
    }

    /// <summary>
    /// The black background fades in first and the elements after it. Each phase advances at 2 per
    /// unscaled second, so each takes about 0.5 s and ignores Time.timeScale.
    /// </summary>
    public IEnumerator FadeIn()
    {
        var color = new Color(0, 0, 0, 0);

        Elements.alpha = 0;

        for (float t = 0.0f; t < 1.0f; )
        {
            t += Time.unscaledDeltaTime * 2;
            color.a = t;

            BackGround.color = color;

            yield return null;
        }

        for (float t = 0; t < 1.0f; )
        {
            t += Time.unscaledDeltaTime * 2;
            Elements.alpha = t;

            yield return null;
        }

        OnFadeInFinish();
    }

    /// <summary>
    /// Runs in the reverse order of FadeIn: the elements fade out first, then the background, each
    /// taking about 0.5 s of unscaled time.
    /// </summary>
    public IEnumerator FadeOut()
    {
        for (float t = 1.0f; t > 0.0f; )
        {
            t -= Time.unscaledDeltaTime * 2;
            Elements.alpha = t;

            yield return null;
        }

        var color = new Color(0, 0, 0, 0);

        for (float t = 1.0f; t > 0.0f; )
        {
            t -= Time.unscaledDeltaTime * 2;
            color.a = t;

            BackGround.color = color;

            yield return null;
        }

        OnFadeOutFinish();
    }

    /// <summary>
    /// Trace: the first call comes after the fade-in loads "Loading" and sets loaded. The next call
    /// comes after AsyncLoadLevel's scene loads and starts FadeOut.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (!loaded)
        {
            loaded = true;
        }
        else
        {
            currentFadeCoroutine = StartCoroutine(FadeOut());
        }
    }

    private void OnFadeInFinish()
    {
        Application.LoadLevel("Loading");
        currentFadeCoroutine = null;
    }

    /// <summary>
    /// Ends the loading screen by destroying this singleton's own GameObject after it has been
    /// hidden.
    /// </summary>
    private void OnFadeOutFinish()
    {
        Instance.gameObject.SetActive(false);

        currentFadeCoroutine = null;
        Destroy(gameObject);
    }

    private IEnumerator AsyncLoadLevel()
    {
        text.text = "loading...";

        // An ID of -1 selects loading by scene name; any other value loads by build index.
        if (GameManager.NextSceneID == -1)
        {
            async = Application.LoadLevelAsync(GameManager.NextScene);
        }
        else
        {
            async = Application.LoadLevelAsync(GameManager.NextSceneID);
        }

        yield return async;
    }

    /// <summary>
    /// Held in a field so that StartLoading can reset it at the start of each run.
    /// </summary>
    private AsyncOperation async;
}
