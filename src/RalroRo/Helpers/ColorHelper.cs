/*
 * Interpolates linearly along an array of colours, treating them as evenly spaced stops between t
 * = 0 and t = 1.
 */
using UnityEngine;

namespace RalroRo.Helpers
{
    public static class ColorHelper
    {
        public static Color Lerp(Color[] colors, float t)
        {
            t = Mathf.Clamp01(t);

            // Needs at least two colours. With 3 colours and t = 0.75, i = min(1, floor(1.5)) = 1
            // and the local t becomes 0.5, halfway between colors[1] and colors[2]. At t = 1, i is
            // capped at 1 and the local t is 1, which returns colors[2].
            var i = Mathf.Min(colors.Length - 2,
                              Mathf.FloorToInt(t * (colors.Length - 1f)));

            t = t * (colors.Length - 1) - i;

            var col = colors[i];
            var tcol = colors[i + 1];

            col.r = col.r + (tcol.r - col.r) * t;
            col.g = col.g + (tcol.g - col.g) * t;
            col.b = col.b + (tcol.b - col.b) * t;
            col.a = col.a + (tcol.a - col.a) * t;

            return col;
        }
    }
}
