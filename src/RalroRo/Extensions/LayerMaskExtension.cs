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

        /// <summary>
        /// Whether the layer's bit is set in the mask.
        /// </summary>
        public static bool Contains(this LayerMask mask, int layer) {
            return (mask.value & (1 << layer)) != 0;
        }
    }
}
