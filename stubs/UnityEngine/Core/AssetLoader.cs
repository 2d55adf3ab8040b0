// Engine stand-in: builds assets from the stand-in's plain JSON form. A prefab is
//   { "name": "...", "active": true, "tag": "...", "layer": 0, "rect": false,
//     "position": [x, y, z], "rotation": [x, y, z], "scale": [x, y, z],
//     "components": [ { "type": "TypeName", "enabled": true, "<field>": <value> ... } ],
//     "children": [ <same form> ] }
// A field value is a number, string, bool, array, an object of fields, { "ref": "Child/Path" } for an
// object of the prefab itself, or { "asset": "Resources/Path" } (a plain string also names an asset).
// A prefab variant is { "variantOf": "Resources/Path", "components": [ { "type": ..., "<field>": ... } ] }:
// its source prefab with the fields that it gives to the source's root components overridden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        sealed class Context
        {
            public GameObject Root;
            public readonly List<KeyValuePair<object, JsonElement>> Pending = new List<KeyValuePair<object, JsonElement>>();
            public string Path;
        }

        internal static GameObject LoadPrefab(JsonElement json, string path)
        {
            JsonElement source;
            if (json.TryGetProperty("variantOf", out source)) return LoadVariant(json, source.GetString(), path);
            var context = new Context { Path = path };
            GameObject root = Build(json, null, context);
            context.Root = root;
            foreach (KeyValuePair<object, JsonElement> pending in context.Pending) Fill(pending.Key, pending.Value, context);
            return root;
        }

        static GameObject LoadVariant(JsonElement json, string source, string path)
        {
            string file = Resources.FindFile(source);
            if (file == null) throw new InvalidOperationException("Prefab variant " + path + ": no source prefab " + source);
            using (JsonDocument document = JsonDocument.Parse(System.IO.File.ReadAllBytes(file)))
            {
                GameObject root = LoadPrefab(document.RootElement, path);
                var context = new Context { Root = root, Path = path };
                // In this stub a variant overrides only fields of the source's root components;
                // Unity variants can also override child objects and add or remove components.
                foreach (JsonElement entry in json.GetProperty("components").EnumerateArray())
                {
                    string typeName = entry.GetProperty("type").GetString();
                    Component component = root.GetComponent(Messages.FindType(typeName));
                    if (component == null) throw new InvalidOperationException("Prefab variant " + path + ": its source has no " + typeName);
                    Fill(component, entry, context);
                }
                return root;
            }
        }

        internal static Object LoadObject(Type type, JsonElement json, string path)
        {
            object target = SerializedFields.Create(type);
            Fill(target, json, new Context { Path = path });
            ScriptableObject so = target as ScriptableObject;
            if (so != null) ScriptableObject.Initialize(so);
            return (Object)target;
        }

        static GameObject Build(JsonElement json, Transform parent, Context context)
        {
            JsonElement value;
            var go = new GameObject(json.TryGetProperty("name", out value) ? value.GetString() : "GameObject", true);
            if (json.TryGetProperty("rect", out value) && value.GetBoolean()) go.m_Transform.ReplaceWith(new RectTransform());
            if (json.TryGetProperty("active", out value)) go.m_ActiveSelf = value.GetBoolean();
            if (json.TryGetProperty("tag", out value)) go.tag = value.GetString();
            if (json.TryGetProperty("layer", out value)) go.layer = value.GetInt32();
            Transform t = go.m_Transform;
            if (json.TryGetProperty("position", out value)) t.m_LocalPosition = (Vector3)Convert(value, typeof(Vector3), context);
            if (json.TryGetProperty("rotation", out value)) t.m_LocalRotation = (Quaternion)Convert(value, typeof(Quaternion), context);
            if (json.TryGetProperty("scale", out value)) t.m_LocalScale = (Vector3)Convert(value, typeof(Vector3), context);
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (json.TryGetProperty("components", out value))
            {
                foreach (JsonElement entry in value.EnumerateArray())
                {
                    string typeName = entry.GetProperty("type").GetString();
                    Type type = Messages.FindType(typeName);
                    if (type == null) throw new InvalidOperationException("Prefab " + context.Path + ": unknown component type " + typeName);
                    Component component;
                    if (typeof(Transform).IsAssignableFrom(type)) component = go.m_Transform;
                    else
                    {
                        component = (Component)SerializedFields.Create(type);
                        component.m_GameObject = go;
                        go.m_Components.Add(component);
                    }
                    context.Pending.Add(new KeyValuePair<object, JsonElement>(component, entry));
                }
            }
            if (json.TryGetProperty("children", out value))
                foreach (JsonElement child in value.EnumerateArray()) Build(child, t, context);
            return go;
        }

        static void Fill(object target, JsonElement json, Context context)
        {
            FieldInfo[] fields = SerializedFields.Of(target.GetType());
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (property.Name == "type" || property.Name == "$type") continue;
                if (property.Name == "enabled" && target is Behaviour)
                {
                    ((Behaviour)target).m_Enabled = property.Value.GetBoolean();
                    continue;
                }
                FieldInfo field = fields.FirstOrDefault(f => f.Name == property.Name);
                if (field == null)
                {
                    // Unity skips serialized data for a field that does not exist without a
                    // message; this stub logs a warning.
                    Debug.LogWarning(context.Path + ": " + target.GetType().Name + " has no serialized field " + property.Name);
                    continue;
                }
                field.SetValue(target, Convert(property.Value, field.FieldType, context));
            }
            SerializedFields.FillDefaults(target, 0);
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        static object Convert(JsonElement json, Type type, Context context)
        {
            switch (json.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return json.GetBoolean();
                case JsonValueKind.Number:
                    if (type.IsEnum) return Enum.ToObject(type, json.GetInt64());
                    if (type == typeof(LayerMask)) return (LayerMask)json.GetInt32();
                    return System.Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    if (type == typeof(string)) return json.GetString();
                    if (type.IsEnum) return Enum.Parse(type, json.GetString());
                    if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(json.GetString(), type);
                    return System.Convert.ChangeType(json.GetString(), type, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    return ConvertArray(json, type, context);
                default:
                    return ConvertObject(json, type, context);
            }
        }

        static object ConvertArray(JsonElement json, Type type, Context context)
        {
            JsonElement[] items = json.EnumerateArray().ToArray();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), context), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in items) list.Add(Convert(item, type.GetGenericArguments()[0], context));
                return list;
            }
            if (type == typeof(Quaternion) && items.Length == 3)
                return Quaternion.Euler(items[0].GetSingle(), items[1].GetSingle(), items[2].GetSingle());
            // A struct written as an array: its fields in declared order (Vector3 x, y, z; Color r, g, b, a ...).
            object value = SerializedFields.Create(type);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < items.Length && i < fields.Length; i++) fields[i].SetValue(value, Convert(items[i], fields[i].FieldType, context));
            return value;
        }

        static object ConvertObject(JsonElement json, Type type, Context context)
        {
            JsonElement value;
            if (json.TryGetProperty("ref", out value)) return Reference(value.GetString(), type, context);
            if (json.TryGetProperty("asset", out value)) return Resources.Load(value.GetString(), type);
            if (json.TryGetProperty("$type", out value)) type = Messages.FindType(value.GetString()) ?? type;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return LoadObject(type, json, context.Path);
            object instance = SerializedFields.Create(type);
            Fill(instance, json, context);
            return instance;
        }

        static object Reference(string path, Type type, Context context)
        {
            if (context.Root == null) return null;
            Transform found = string.IsNullOrEmpty(path) ? context.Root.transform : context.Root.transform.Find(path);
            if (found == null)
            {
                Debug.LogWarning(context.Path + ": no object at " + path);
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return found.gameObject;
            return found.gameObject.GetComponent(type);
        }
    }
}
