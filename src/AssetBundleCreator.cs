using UnityEngine;
using System.Collections;
using RalroRo;
using System.Collections.Generic;

/// <summary>
/// Interface that will return a list of Bundled Objects. It links bundle creator callback
/// to current available classes (such as Brisabex, StartUp, etc.
/// </summary>
public interface IAssetBundleCreator
{
    RalroRoBundleObject[] GetAssetBundleObjects(int bundleID);
}

/// <summary>
/// GUI that downloads the asset bundles.
/// </summary>
public interface IAssetBundleDownloadingGUI
{
    /// <summary>
    /// Returns an IEnumerator, so it can run as a Unity coroutine across frames.
    /// </summary>
    IEnumerator DownloadAssetBundles();
}

/// <summary>
/// Called before the asset bundles are built, with the assets grouped per bundle.
/// </summary>
public interface IAssetBundlePrebuilder
{
    /// <summary>
    /// Passed by ref, so an implementation may replace the whole dictionary, not only edit its
    /// lists.
    /// </summary>
    void OnAssetbundlePrebuild(ref Dictionary<string, List<RalroRoBundleObject>> preProcessedAssets);
}
