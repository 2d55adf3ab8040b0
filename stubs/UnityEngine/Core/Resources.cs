// Engine stand-in: UnityEngine.Resources and TextAsset. Resources.Load reads the game's Resources
// folder beside the program in the stand-in's plain formats: text files give a TextAsset, a .json
// file gives a ScriptableObject ("$type", or the type asked for, with its serialized fields), a
// prefab (an object with "components"/"children") or else a TextAsset. Missing art is a blank
// placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Marks the art types (sprites, textures, materials, clips, fonts) that load blank when missing.</summary>
    internal interface IArtAsset
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();

        /// <summary>The Resources folder beside the program.</summary>
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> loaded;
            if (cache.TryGetValue(path, out loaded))
            {
                Object hit = loaded.FirstOrDefault(o => o && systemTypeInstance.IsInstanceOfType(o));
                if (hit != null) return hit;
            }
            Object asset = LoadFile(path, systemTypeInstance);
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            if (loaded == null) cache[path] = loaded = new List<Object>();
            loaded.Add(asset);
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            // Unity returns null for any path it cannot find, but here a missing art type comes
            // back as a fresh blank instance and only other types give null.
            if (file == null)
                return typeof(IArtAsset).IsAssignableFrom(type) && !type.IsAbstract ? (Object)SerializedFields.Create(type) : null;
            byte[] bytes = File.ReadAllBytes(file);
            if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) || type == typeof(TextAsset))
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes) : null;

            using (JsonDocument document = JsonDocument.Parse(bytes))
            {
                JsonElement root = document.RootElement;
                bool isPrefab = root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _));
                if (type == typeof(GameObject) || (isPrefab && type.IsAssignableFrom(typeof(GameObject))))
                    return AssetLoader.LoadPrefab(root, path);
                JsonElement typeName;
                Type soType = typeof(ScriptableObject).IsAssignableFrom(type) ? type : null;
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out typeName))
                    soType = Messages.FindType(typeName.GetString()) ?? soType;
                if (soType != null && typeof(Object).IsAssignableFrom(soType) && type.IsAssignableFrom(soType))
                    return AssetLoader.LoadObject(soType, root, path);
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes) : null;
            }
        }

        internal static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string directory = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(directory)) return null;
            return Directory.GetFiles(directory)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .FirstOrDefault();
        }

        /// <summary>
        /// Completes at once and frees nothing, not even the load cache, so earlier assets stay
        /// reachable; Unity unloads the assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_IsDone = true, m_Progress = 1f };
        }

        internal static void ClearCache() { cache.Clear(); }
    }
}
