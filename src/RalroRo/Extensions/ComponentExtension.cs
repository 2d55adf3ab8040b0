/*
 * Destroys a component only when it is non-null and not already destroyed; Unity removes it later
 * in the frame.
 */
using UnityEngine;

namespace RalroRo.Extensions {
    public static class ComponentExtension {
        public static void Destroy(this Component c) {
            if (c) {
                GameObject.Destroy(c);
            }
        }
    }
}
