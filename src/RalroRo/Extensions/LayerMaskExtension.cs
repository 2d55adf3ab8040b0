using UnityEngine;

namespace RalroRo.Extensions {
    /// <summary>
    /// Builds layer masks by layer name. Unknown names are ignored, as in LayerMask.GetMask.
    /// </summary>
    public static class LayerMaskExtension {
        public static LayerMask AddToMask(this LayerMask mask, params string[] layerNames) {
            return mask | LayerMask.GetMask(layerNames);
        }

        public static LayerMask RemoveFromMask(this LayerMask mask, params string[] layerNames) {
            return mask & ~LayerMask.GetMask(layerNames);
        }
    }
}
