// Engine stand-in: UnityEngine.Sprite, a rectangle of a texture (missing art loads as a blank one).
namespace UnityEngine
{
    public sealed partial class Sprite : Object, IArtAsset
    {
        [SerializeField] internal Texture2D m_Texture;
        [SerializeField] internal Rect m_Rect;
        [SerializeField] internal Vector2 m_Pivot;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot };
        }
    }
}
