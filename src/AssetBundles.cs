/*
 * A ScriptableObject asset that lists the game's bundles and splits them into those shipped in the
 * build (InBuild) and external ones. The single instance is loaded or created on first access to
 * Instance. DownloadNeededBundles runs a coroutine on the CoroutineHandler singleton that updates
 * the external bundles one after another, and UnloadAssets and ClearCaches act on the same lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundles : ScriptableObject
{
    const string 
        AssetName = "AssetBundles",
        AssetPath = "Resources/",
        Extension = ".asset";

    static AssetBundles instance;
    public static AssetBundles Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<AssetBundles>(null);
            }
            return instance;
        }
    }

    public List<RalroRoBundle>
        Bundles = new List<RalroRoBundle>();

    public List<RalroRoBundleObject>
        AdditionalAssets = new List<RalroRoBundleObject>();

    public int BuildVersion
    {
        get
        {
            return RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber;
        }
    }

    public static void UnloadAssets()
    {
        foreach (RalroRoBundle bundle in Instance.ExternalBundles)
        {
            bundle.Unload();
        }
    }

    #region downloading
    /// <summary>
    /// Both filtered lists are rebuilt on every read, so the loops below re-filter Bundles on each
    /// index access.
    /// </summary>
    public List<RalroRoBundle> 
        ExternalBundles
    {
        get
        {
            return Bundles.FindAll(b => !b.InBuild);
        }
    }

    public List<RalroRoBundle> 
        InternalBundles
    {
        get
        {
            return Bundles.FindAll(b => b.InBuild);
        }
    }
    
    public static List<RalroRoBundle> GetBundlesNeedToDownload()
    {
        return Instance.Bundles.FindAll(b => !b.InBuild && b.NeedToDownload);
    }

    public static Coroutine DownloadNeededBundles(System.Action<string, float> percentage, System.Action<bool> bundleWasLoaded = null)
    {
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(DownloadAllCoroutine(percentage, bundleWasLoaded));
    }

    static IEnumerator DownloadAllCoroutine(System.Action<string, float> percentage, System.Action<bool> bundleWasLoaded)
    {
        // The count is taken once. The loop walks every external bundle, not the
        // GetBundlesNeedToDownload list, and waits for each bundle's Update before starting the
        // next.
        for (int i = 0, count = Instance.ExternalBundles.Count; i < count; ++i)
        {
            var bundle = Instance.ExternalBundles[i];

            // Progress before bundle i is i/count: with 3 bundles it reports 0, 0.33 and 0.67, and
            // the loop itself never reports 1. percentage is called directly, so a null value
            // fails.
            percentage("loading...", ((float)i) / count);

            yield return bundle.Update(percentage, null, bundleWasLoaded);
        }
    }

    #endregion

    /// <summary>
    /// Internal bundle caches are cleared first, then the external ones.
    /// </summary>
    public static void ClearCaches()
    {
        for (int i = 0, count = Instance.InternalBundles.Count; i < count; ++i)
        {
            Instance.InternalBundles[i].ClearCache();
        }

        for (int i = 0, count = Instance.ExternalBundles.Count; i < count; ++i)
        {
            Instance.ExternalBundles[i].ClearCache();
        }
    }
}
