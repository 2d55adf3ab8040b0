using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One asset bundle of the game. Bundles in the build ship with the game; the others are
/// downloaded from URL and kept on the device by version. Assets are handed out by GUID and kept
/// until ClearCache.
/// </summary>
[Serializable]
public class RalroRoBundle
{
    public int ID;
    public string Name;
    public bool InBuild;
    public int Version;
    public string URL;

    [NonSerialized]
    private AssetBundle assetBundle;

    [NonSerialized]
    private Dictionary<string, UnityEngine.Object> loadedAssets;

    /// <summary>
    /// True for a downloadable bundle whose version on the device is older than Version.
    /// </summary>
    public bool NeedToDownload
    {
        get { return !InBuild && RalroRoBundleData.Instance.GetOfflineVersion(ID) < Version; }
    }

    /// <summary>
    /// The engine's bundle, once one is given; until then assets come from Resources.
    /// </summary>
    public AssetBundle Bundle
    {
        get { return assetBundle; }
        set
        {
            assetBundle = value;
            ClearCache();
        }
    }

    private Dictionary<string, UnityEngine.Object> LoadedAssets
    {
        get { return loadedAssets ?? (loadedAssets = new Dictionary<string, UnityEngine.Object>()); }
    }

    public T LoadAsset<T>(string guid) where T : UnityEngine.Object
    {
        UnityEngine.Object asset;
        if (LoadedAssets.TryGetValue(guid, out asset) && asset)
        {
            return asset as T;
        }
        T loaded = assetBundle ? assetBundle.LoadAsset(guid, typeof(T)) as T : null;
        if (loaded == null)
        {
            loaded = Resources.Load<T>(guid);
        }
        if (loaded != null)
        {
            LoadedAssets[guid] = loaded;
        }
        return loaded;
    }

    /// <summary>
    /// Forgets the assets handed out so far, so the next loads read the bundle again.
    /// </summary>
    public void ClearCache()
    {
        LoadedAssets.Clear();
    }

    public void Unload()
    {
        if (assetBundle)
        {
            assetBundle.Unload(false);
        }
        assetBundle = null;
        ClearCache();
    }

    /// <summary>
    /// Downloads the bundle when it needs to, reporting progress by label and share; the result is
    /// reported through bundleWasLoaded (true when a new version was stored) and the downloaded
    /// data through onDownloaded.
    /// </summary>
    public Coroutine Update(Action<string, float> percentage, Action<byte[]> onDownloaded, Action<bool> bundleWasLoaded)
    {
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(UpdateCoroutine(percentage, onDownloaded, bundleWasLoaded));
    }

    private IEnumerator UpdateCoroutine(Action<string, float> percentage, Action<byte[]> onDownloaded, Action<bool> bundleWasLoaded)
    {
        if (!NeedToDownload)
        {
            yield break;
        }
        if (percentage != null)
        {
            percentage("Downloading " + Name, 0f);
        }
        var www = new WWW(URL);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Bundle " + Name + " could not be downloaded: " + www.error);
            if (bundleWasLoaded != null)
            {
                bundleWasLoaded(false);
            }
            yield break;
        }
        if (onDownloaded != null)
        {
            onDownloaded(www.bytes);
        }
        RalroRoBundleData.Instance.OfflineBundleVersion[ID] = Version;
        RalroRoBundleData.Save();
        if (percentage != null)
        {
            percentage("Downloading " + Name, 1f);
        }
        if (bundleWasLoaded != null)
        {
            bundleWasLoaded(true);
        }
    }
}
