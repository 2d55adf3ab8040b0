using System.Collections;
using UnityEngine;

namespace RalroRo.Extensions {
    /// <summary>
    /// Transform helpers: a shake run as a coroutine and a child lookup by name.
    /// </summary>
    public static class TransformExtension {
        /// <summary>
        /// Shakes the local position for time seconds of unscaled time, so it also runs while the
        /// game is paused. Every ampDuration seconds a new random offset of up to ampx and ampy is
        /// picked and moved to; the offsets shrink to nothing by the end, and the position the
        /// shake started from is restored. Run it with StartCoroutine.
        /// </summary>
        public static IEnumerator Shake(this Transform transform, float time = 1, float ampx = 0.2f, float ampy = 0.5f, float ampDuration = 0.1f) {
            Vector3 origin = transform.localPosition;
            Vector3 from = Vector3.zero;
            Vector3 to = RandomOffset(ampx, ampy, 1f);
            float elapsed = 0f;
            float step = 0f;
            while (elapsed < time) {
                if (!transform) {
                    yield break;
                }
                float delta = Time.unscaledDeltaTime;
                elapsed += delta;
                step += delta;
                if (step >= ampDuration) {
                    step = 0f;
                    from = to;
                    to = RandomOffset(ampx, ampy, 1f - Mathf.Clamp01(elapsed / time));
                }
                float t = ampDuration > 0f ? step / ampDuration : 1f;
                transform.localPosition = origin + Vector3.Lerp(from, to, t);
                yield return null;
            }
            if (transform) {
                transform.localPosition = origin;
            }
        }

        private static Vector3 RandomOffset(float ampx, float ampy, float strength) {
            return new Vector3(Random.Range(-ampx, ampx) * strength, Random.Range(-ampy, ampy) * strength, 0f);
        }

        /// <summary>
        /// Depth-first search of the descendants (not the transform itself) for the first one
        /// named childName; result is null when there is none.
        /// </summary>
        public static bool TryGetChildRecursive(this Transform transform, string childName, out Transform result) {
            foreach (Transform child in transform) {
                if (child.name == childName) {
                    result = child;
                    return true;
                }
                if (TryGetChildRecursive(child, childName, out result)) {
                    return true;
                }
            }
            result = null;
            return false;
        }
    }
}
