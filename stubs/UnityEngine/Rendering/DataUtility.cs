// Engine stand-in: UnityEngine.Sprites.DataUtility, facts about a sprite's place in its texture.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>The sprite's rectangle in its texture as UV coordinates (xMin, yMin, xMax, yMax).</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Texture2D texture = sprite.texture;
            if (texture == null || texture.width == 0 || texture.height == 0) return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.rect;
            return new Vector4(r.xMin / texture.width, r.yMin / texture.height, r.xMax / texture.width, r.yMax / texture.height);
        }
    }
}
