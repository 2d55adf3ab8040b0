/*
 * Helpers that return modified copies of Unity colours, build solid-colour textures, pick random
 * colours and write hex strings.
 */
using UnityEngine;

public static class ColorExtension {
    /// <summary>
    /// Color is a struct, so every Set and Add method works on a copy and the caller's value is
    /// untouched until it assigns the result.
    /// </summary>
    public static Color SetRed(this Color c, float f)
    {
        return new Color(f, c.g, c.b, c.a);
    }
    public static Color SetGreen(this Color c, float f)
    {
        return new Color(c.r, f, c.b, c.a);
    }
    public static Color SetBlue(this Color c, float f)
    {
        return new Color(c.r, c.g, f, c.a);
    }
    public static Color32 SetAlpha32(this Color32 c, byte f)
    {
        c.a = f;
        return c;
    }
    public static Color SetAlpha(this Color c, float f)
    {
        c.a = f;
        return c;
    }
    /// <summary>
    /// The Add methods do not clamp, so adding 0.5 to a red of 0.8 leaves red at 1.3.
    /// </summary>
    public static Color AddRed(this Color c, float f)
    {
        return new Color(c.r + f, c.g, c.b, c.a);
    }
    public static Color AddGreen(this Color c, float f)
    {
        return new Color(c.r, c.g + f, c.b, c.a);
    }
    public static Color AddBlue(this Color c, float f)
    {
        return new Color(c.r, c.g, c.b + f, c.a);
    }
    public static Color AddAlpha(this Color c, float f)
    {
        return new Color(c.r, c.g, c.b, c.a + f);
    }

    public static Texture CreateImage(this Color c, int width, int height)
    {
        // One entry per pixel, width*height in total; Apply after SetPixels is what pushes the
        // filled pixels to the GPU copy of the texture.
        var fillPixels = new Color[width * height];
        for (var i = 0; i < fillPixels.Length; i++)
            fillPixels[i] = c;
        var fillTexture = new Texture2D(width, height);
        fillTexture.SetPixels(fillPixels);
        fillTexture.Apply();
        return fillTexture;
    }

    public static Color Random()
    {
        // Each channel comes from Random.Range(0f, 1f), which includes both ends; alpha stays
        // fully opaque.
        return new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1f);
    }

    public static Color RandomWithAlpha() {
        return new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
    }

    public static string ToHex(this Color c)
    {
        // Each channel is scaled to 0..255 and truncated, so 0.5 becomes 127 = "7F"; alpha is left
        // out, giving six hex digits for channels in 0..1.
        return ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2");
    }
}
