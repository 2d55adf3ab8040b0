using System;
using UnityEngine;

/// <summary>
/// A reference to one asset that ships in an asset bundle: the asset's GUID, which is also the name
/// it is stored under in its bundle, and the ID of that bundle.
/// </summary>
[Serializable]
public class RalroRoBundleObject
{
    /// <summary>
    /// The asset's key: its name in the bundle, and its path under Resources for the assets that
    /// ship with the build.
    /// </summary>
    public string GUID;

    /// <summary>
    /// The RalroRoBundle.ID of the bundle that holds the asset.
    /// </summary>
    public int BundleID;

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(GUID); }
    }

    /// <summary>
    /// Loads the asset through its bundle when AssetBundles knows the bundle, else from Resources;
    /// null when the reference is empty or the asset is missing.
    /// </summary>
    public T LoadAsset<T>() where T : UnityEngine.Object
    {
        if (IsEmpty)
        {
            return null;
        }
        RalroRoBundle bundle = AssetBundles.Instance.Bundles.Find(b => b.ID == BundleID);
        if (bundle != null)
        {
            return bundle.LoadAsset<T>(GUID);
        }
        return Resources.Load<T>(GUID);
    }
}
