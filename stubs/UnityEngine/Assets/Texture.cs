// Engine stand-in: UnityEngine.Texture and Texture2D, images that hold their size and pixels and
// draw nothing (missing art loads as a blank one).
using System;

namespace UnityEngine
{
    /// <summary>Pixel formats of a texture (the engine's values).</summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14
    }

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
        [SerializeField] internal TextureFormat m_Format = TextureFormat.ARGB32;

        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            m_Format = format;
        }

        /// <summary>Sets one pixel; coordinates outside the texture repeat it (the default wrap mode).</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (m_Width <= 0 || m_Height <= 0) return;
            x = ((x % m_Width) + m_Width) % m_Width;
            y = ((y % m_Height) + m_Height) % m_Height;
            m_Pixels[y * m_Width + x] = color;
        }

        /// <summary>Sets every pixel, row by row from the bottom left.</summary>
        public void SetPixels(Color[] colors)
        {
            int count = m_Width * m_Height;
            if (colors == null || colors.Length < count)
            {
                Debug.LogError("SetPixels called with invalid number of pixels in the array");
                return;
            }
            Array.Copy(colors, m_Pixels, count);
        }

        /// <summary>
        /// The engine copies the pixels to the GPU here; with no GPU the pixels set are already the
        /// texture's pixels.
        /// </summary>
        public void Apply()
        {
        }
    }
}
