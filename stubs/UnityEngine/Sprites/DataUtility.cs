// Engine stand-in: UnityEngine.Sprites.DataUtility, where a sprite lies in its texture.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>The sprite's rectangle in its texture as (xMin, yMin, xMax, yMax) in 0..1 texture coordinates.</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Texture2D texture = sprite.texture;
            if (texture == null || texture.width <= 0 || texture.height <= 0) return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.rect;
            float w = texture.width, h = texture.height;
            return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
        }
    }
}
