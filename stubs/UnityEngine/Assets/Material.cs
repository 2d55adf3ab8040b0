// Engine stand-in: UnityEngine.Material and Shader. A material holds its shader and named
// properties (colour, textures, numbers); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        /// <summary>Values set for every shader at once.</summary>
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static Shader Find(string name) { return new Shader { name = name }; }

        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globals[propertyName] = mat; }

        /// <summary>The engine compiles every shader variant up front here; with no GPU there is nothing to compile.</summary>
        public static void WarmupAllShaders()
        {
        }
    }

    public partial class Material : Object, IArtAsset
    {
        [SerializeField] internal Shader m_Shader;
        [System.NonSerialized] internal Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Shader shader) { m_Shader = shader; }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            name = source.name;
        }

        internal override Object CloneAsset() { return new Material(this); }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>True when the material holds a value for the property.</summary>
        public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }

        /// <summary>A texture's offset, kept as the engine does in "name_ST" (scale x, y, offset x, y).</summary>
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            Vector4 st = Get(propertyName + "_ST", new Vector4(1f, 1f, 0f, 0f));
            m_Properties[propertyName + "_ST"] = new Vector4(st.x, st.y, offset.x, offset.y);
        }

        Vector2 GetTextureOffset(string propertyName)
        {
            Vector4 st = Get(propertyName + "_ST", new Vector4(1f, 1f, 0f, 0f));
            return new Vector2(st.z, st.w);
        }

        public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }

        T Get<T>(string propertyName, T fallback)
        {
            object value;
            return m_Properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
        }
    }

    public partial class Font : Object, IArtAsset
    {
    }
}
