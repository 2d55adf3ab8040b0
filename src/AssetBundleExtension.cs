/*
 * Typed wrappers over AssetBundle.LoadAsset; the as-cast yields null when the asset is missing or
 * is not a T.
 */
using UnityEngine;

public static class AssetBundleExtension  {
    public static T Load<T>(this AssetBundle bundle, string name) where T : UnityEngine.Object
    {
        return bundle.LoadAsset(name, typeof(T)) as T;
    }

    public static T Load<T>(this AssetBundle bundle) where T : UnityEngine.Object
    {
        var type = typeof(T);
        // The asset name is the type's short name, e.g. Load<Material>() looks up "Material".
        return bundle.LoadAsset(type.Name, type) as T;
    }
}
