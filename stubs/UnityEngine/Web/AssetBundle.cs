// Engine stand-in: UnityEngine.AssetBundle, a set of assets delivered together. A bundle holds the
// assets it was made with and hands them out by name and type; unloading it can destroy what it
// handed out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        Object m_MainAsset;
        readonly List<Object> m_Assets = new List<Object>();
        readonly List<Object> m_Loaded = new List<Object>();

        AssetBundle() { }

        /// <summary>Stand-in: a bundle that holds the main asset and the other assets.</summary>
        public static AssetBundle Create(Object mainAsset, params Object[] assets)
        {
            var bundle = new AssetBundle { m_MainAsset = mainAsset };
            if (mainAsset != null) bundle.m_Assets.Add(mainAsset);
            bundle.m_Assets.AddRange(assets.Where(a => a != null && !ReferenceEquals(a, mainAsset)));
            return bundle;
        }

        public Object mainAsset { get { return Hand(m_MainAsset); } }

        /// <summary>The asset of that name and type, or null.</summary>
        public Object LoadAsset(string name, Type type)
        {
            return Hand(m_Assets.FirstOrDefault(a => a && a.name == name && type.IsInstanceOfType(a)));
        }

        Object Hand(Object asset)
        {
            if (asset != null && !m_Loaded.Contains(asset)) m_Loaded.Add(asset);
            return asset;
        }

        /// <summary>Frees the bundle (it then equals null); with true, the assets it handed out are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in m_Loaded) DestroyImmediate(asset, true);
            m_Loaded.Clear();
            m_Assets.Clear();
            m_MainAsset = null;
            m_Destroyed = true;
        }
    }
}
