// Engine stand-in: UnityEngine.Texture and Texture2D, images that hold their size and pixels and
// draw nothing (missing art loads as a blank one).
using System;

namespace UnityEngine
{
    public partial class Texture : Object, IArtAsset
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public partial class Texture2D : Texture
    {
        [SerializeField] internal Color[] m_Pixels = new Color[0];

        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }
    }
}
