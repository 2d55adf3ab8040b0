/*
 * Helpers that walk Unity transform hierarchies: upward searches from an object or its parent
 * toward the root for a component, interface or name; depth-first visits and collections over
 * descendants; and layer assignment down a subtree. They also get, add or destroy components.
 * Upward searches stop at the first hit, so the nearest ancestor wins. Downward walks enumerate
 * Transform children, and that enumeration includes inactive ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroRo.Extensions {
    public static class GameObjectExtension {
        /// <summary>
        /// Adds the component to the parent's GameObject; a root transform has no parent, so this
        /// throws NullReferenceException.
        /// </summary>
        public static T AddComponentInParent<T>(this Transform transform) where T : Component {
            return transform.parent.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Pre-order walk: sets this object, then recurses into every child, inactive ones
        /// included; Unity accepts layers 0 to 31.
        /// </summary>
        public static void SetLayerRecursively(this GameObject obj, int newLayer) {
            if (null == obj) {
                return;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform) {
                if (null == child) {
                    continue;
                }
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        /// <summary>
        /// Three cases: with no checkObject, reuse the first T on gameObject or add one; if
        /// checkObject is a T, return it even when it sits on another object; otherwise destroy
        /// checkObject and add a fresh T to gameObject.
        /// </summary>
        public static T CastOrGetOrAddComponent<T>(this GameObject gameObject, Component checkObject) where T : Component {
            if (checkObject == null) {
                var getComponent = gameObject.GetComponent<T>();
                if (getComponent == null)
                    return gameObject.AddComponent<T>();
                return getComponent;
            } else {
                var castObject = checkObject as T;
                if (castObject == null) {
                    // Destroy is deferred, so the old component still exists alongside the new T
                    // until later in the frame.
                    GameObject.Destroy(checkObject);
                    return gameObject.AddComponent<T>();
                } else
                    return castObject;
            }
        }
        /// <summary>
        /// Returns the first T on the object, adding one when there is none.
        /// </summary>
        public static T CastOrGetOrAddComponent<T>(this GameObject gameObject) where T : Component {
            var checkObject = gameObject.GetComponent<T>();
            if (checkObject == null) {
                return gameObject.AddComponent<T>();
            } else {
                var castObject = checkObject as T;
                if (castObject == null) {
                    GameObject.Destroy(checkObject);
                    return gameObject.AddComponent<T>();
                } else
                    return castObject;
            }
        }

        /// <summary>
        /// Pre-order depth-first walk: action runs on t before its children, e.g. Root, A, A/child,
        /// B.
        /// </summary>
        public static void ForEach(this Transform t, Action<Transform> action) {
            action(t);
            foreach (Transform child in t) {
                ForEach(child, action);
            }
        }

        /// <summary>
        /// The search starts at the parent, so go itself never matches; a root object returns null.
        /// </summary>
        public static GameObject FindParentOfType(this GameObject go, Type t) {
            if (go.transform.parent == null)
                return null;
            return go.FindParentOfType(go.transform.parent.gameObject, t);
        }
        private static GameObject FindParentOfType(this GameObject go, GameObject parent, Type t) {
            // Climbs one parent per pass until it finds a GameObject holding a component of type
            // t, or returns null after passing the root.
            while (true) {
                if (!parent) {
                    return null;
                }
                if (parent.GetComponent(t)) {
                    return parent.gameObject;
                }
                parent = parent.transform.parent ? parent.transform.parent.gameObject : null;
            }
        }

        /// <summary>
        /// Checks go itself first, then climbs to the root; a null go or no match gives null.
        /// </summary>
        public static T GetComponentInParentOrSelf<T>(this GameObject go) where T : Component {
            GameObject g = go;
            if (g == null) {
                return (T)(object)null;
            }
            while (true) {
                var c = g.GetComponent<T>();
                if (c != null) {
                    return (T)c;
                }
                if (g.transform.parent != null) {
                    g = g.transform.parent.gameObject;
                } else {
                    return (T)(object)null;
                }
            }
        }

        /// <summary>
        /// Interface variant of the lookup above; GetComponent&lt;T&gt; accepts interface types, so
        /// T need not be a Component.
        /// </summary>
        public static T GetInterfaceInParentOrSelf<T>(this GameObject go) where T : class {
            GameObject g = go;
            if (g == null) {
                return (T)(object)null;
            }
            while (true) {
                var c = g.GetComponent<T>();
                if (c != null) {
                    return (T)c;
                }
                if (g.transform.parent != null) {
                    g = g.transform.parent.gameObject;
                } else {
                    return (T)(object)null;
                }
            }
        }

        /// <summary>
        /// Excludes go itself and returns the nearest ancestor carrying T, or null once the root is
        /// reached.
        /// </summary>
        public static T GetComponentInParents<T>(this GameObject go) where T : Component {
            return go.transform.GetComponentInParents<T>(go.transform);
        }
        private static T GetComponentInParents<T>(this Transform go, Transform parent) where T : Component {
            if (!parent || !parent.parent) {
                return null;
            }
            var getPar = parent.parent.GetComponent<T>();
            return getPar ? getPar : go.GetComponentInParents<T>(parent.parent);
        }

        /// <summary>
        /// Gathers components from the whole subtree and keeps those whose parent is go, so the
        /// cost grows with subtree size; go's own components are dropped because go's parent is not
        /// go.
        /// </summary>
        public static T[] GetComponentsInImmmediateChildren<T>(this GameObject go, bool includeInactive = false) where T : Component {
            return go.GetComponentsInChildren<T>(includeInactive).Where(p => p.transform.parent == go.transform).ToArray();
        }

        public static T GetComponentInImmmediateChildren<T>(this GameObject go, bool includeInactive = false) where T : Component {
            return go.GetComponentsInChildren<T>(includeInactive).FirstOrDefault(p => p.transform.parent == go.transform);
        }
        /// <summary>
        /// Returns go when go has t; otherwise returns the object on the parent chain directly
        /// below the nearest ancestor that holds t. Example: for Root(t) &gt; A &gt; B, calling on
        /// B returns A; with no such ancestor the result is null.
        /// </summary>
        public static GameObject FindGameObjectParentOfType(this GameObject go, Type t) {
            return go.FindGameObjectParentOfType(go, t);
        }
        private static GameObject FindGameObjectParentOfType(this GameObject go, GameObject parent, Type t) {
            if (parent == null)
                return null;
            if (parent.GetComponent(t) != null)
                return go;
            if (parent.transform.parent == null)
                return null;
            return parent.transform.parent.GetComponent(t) ?
                parent :
                go.FindGameObjectParentOfType(parent.transform.parent.gameObject, t);
        }

        /// <summary>
        /// Matches by case-sensitive substring of the name, starting with go itself, e.g. "Enemy"
        /// matches "EnemyRoot".
        /// </summary>
        public static GameObject FindParentWithName(this GameObject go, string name) {
            return go.FindParentWithName(go, name);
        }
        private static GameObject FindParentWithName(this GameObject go, GameObject parent, string name) {
            if (!parent) {
                throw new System.Exception("No " + name + "found in parents name. " + go.name);
            }
            return parent.name.Contains(name) ? parent : go.FindParentWithName(parent.transform.parent.gameObject, name);
        }
        /// <summary>
        /// Pre-order list: this object's first T, then each descendant's first T, with inactive
        /// children included.
        /// </summary>
        public static List<T> FindComponentsInPrefab<T>(this Transform to) where T : UnityEngine.Component {
            List<T> list = new List<T>();
            if (to.GetComponent<T>()) {
                list.Add(to.GetComponent<T>());
            }
            return list.FindComponentsInPrefab<T>(to);
        }
        private static List<T> FindComponentsInPrefab<T>(this List<T> list, Transform to) where T : Component {
            foreach (Transform child in to) {
                var component = child.GetComponent<T>();
                if (component != null)
                    list.Add(component);
                list.FindComponentsInPrefab<T>(child);
            }
            return list;
        }

        /// <summary>
        /// Counts 2 per ancestor: a root is 0, its child 2 and a grandchild 4.
        /// </summary>
        public static int Depth(this GameObject go) {
            return go.Depth(0);
        }
        /// <summary>
        /// count is the starting offset that the ancestor total is added to.
        /// </summary>
        public static int Depth(this GameObject go, int count) {
            if (go.transform.parent) {
                count += 2;
                return go.transform.parent.gameObject.Depth(count);
            }
            return count;
        }

        /// <summary>
        /// Works for an interface T; the as-cast yields null when nothing matches.
        /// </summary>
        public static T GetInterface<T>(this GameObject go) where T : class {
            return go.GetComponent(typeof(T)) as T;
        }
        public static void TryDestroyComponent<T> (this GameObject go) where T : Component {
            // Removes only the first T found; more components of that type need further calls.
            if (go.GetComponent(typeof(T)))
                GameObject.Destroy(go.GetComponent(typeof(T)));
        }
        public static void TryDestroyComponent(this GameObject go, Component c) {
            if (c) {
                GameObject.Destroy(c);
            }
        }
        /// <summary>
        /// Direct children are checked in order, and a later direct child named childName replaces
        /// any earlier result. A child's subtree is searched depth-first only while nothing has
        /// been found. Example: with children A (holding a deep match) and B named childName, the
        /// result is B; null means no match.
        /// </summary>
        public static Transform GetFirstChildByNameRecursive(this Transform gameObject, string childName) {
            Transform t = null;
            foreach (Transform child in gameObject.transform) {
                if (child.name == childName) {
                    t = child;
                }
                if (!t) {
                    t = child.GetFirstChildByNameRecursive(childName);
                }
            }
            return t;
        }
    }
}
