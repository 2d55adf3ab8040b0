// Engine stand-in: Instantiate. Copies a hierarchy with its components and their serialized field
// values (public or [SerializeField]); references inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine serializes, base classes included.</summary>
        internal static FieldInfo[] Of(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) list.Add(f);
            cache[type] = fields = list.ToArray();
            return fields;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            // Any struct passes here; Unity serializes a custom struct only when it is marked
            // [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // A list of lists or an array of arrays passes here, though Unity serializes neither.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
            // Types that carry [Serializable], such as Dictionary<,>, pass here, while Unity does
            // not serialize dictionaries.
            return t.IsSerializable;
        }

        /// <summary>
        /// As the engine's serializer leaves them: a serialized field that holds nothing gets an
        /// empty string, an empty array or list, or a new instance of its serializable class; an
        /// instance of a serializable class that is there has its own fields filled the same way.
        /// </summary>
        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Of(target.GetType()))
            {
                Type t = f.FieldType;
                object current = f.GetValue(target);
                if (current != null)
                {
                    if (!t.IsValueType && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
                        && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && depth < 7)
                        FillDefaults(current, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && depth < 7)
                {
                    object value = Create(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static object Create(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject;
            if (sourceObject == null && original is Component) sourceObject = ((Component)original).gameObject;
            if (sourceObject != null)
            {
                var map = new Dictionary<Object, Object>();
                GameObject clone;
                using (PlayerLoop.Suspend())
                {
                    Transform source = sourceObject.transform;
                    clone = CloneTree(sourceObject, map);
                    clone.name = sourceObject.name + "(Clone)";
                    clone.transform.m_LocalPosition = source.position;
                    clone.transform.m_LocalRotation = source.rotation;
                    clone.transform.m_LocalScale = source.lossyScale;
                    foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                        if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                    if (parent != null)
                    {
                        clone.transform.SetParent(parent, worldSpace);
                        if (!worldSpace)
                        {
                            clone.transform.m_LocalPosition = source.m_LocalPosition;
                            clone.transform.m_LocalRotation = source.m_LocalRotation;
                            clone.transform.m_LocalScale = source.m_LocalScale;
                        }
                    }
                    if (position.HasValue) clone.transform.position = position.Value;
                    if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                }
                return original is GameObject ? clone : map[original];
            }
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                var copy = (ScriptableObject)SerializedFields.Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                ScriptableObject.Initialize(copy);
                return copy;
            }
            Object asset = original.CloneAsset();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            Transform st = source.transform;
            if (st is RectTransform) clone.m_Transform.ReplaceWith(new RectTransform());
            Transform ct = clone.transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            map[source] = clone;
            map[st] = ct;
            PlayerLoop.Register(clone);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)SerializedFields.Create(c.GetType());
                copy.m_GameObject = clone;
                clone.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.m_Transform.m_Parent = ct;
                ct.m_Children.Add(childClone.m_Transform);
            }
            foreach (Component c in clone.m_Components)
                if (!(c is Transform)) PlayerLoop.ComponentAdded(c);
            return clone;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
            // Unity also calls OnBeforeSerialize on the original before copying; this stub calls
            // only OnAfterDeserialize on the copy.
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null || value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CloneValue(item, map, depth));
                return list;
            }
            if (!SerializedFields.IsSerializableType(type)) return value;
            // Nested serializable classes stop at 7 levels here, while Unity's serializer goes 10
            // levels deep.
            if (depth >= 7) return null;
            object instance = SerializedFields.Create(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
