// Engine stand-in: UnityEngine.Caching, the engine's cache of downloaded asset bundles. The cache
// holds the bundles put in it; cleaning it drops them unless one is still loaded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>Cached bundles by address and version.</summary>
        static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>Empties the cache; false (and nothing removed) while a cached bundle is still loaded.</summary>
        public static bool CleanCache()
        {
            if (bundles.Values.Any(b => b)) return false;
            bundles.Clear();
            return true;
        }
    }
}
