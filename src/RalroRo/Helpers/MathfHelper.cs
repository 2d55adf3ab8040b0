using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalroRo.Helpers
{
    public static class MathfHelper
    {
        /// <summary>
        /// Hermite interpolation from start to end, t clamped to 0..1. Both end tangents are tangent
        /// times (end - start): 0 gives the smooth step that eases in and out, 1 a straight line.
        /// </summary>
        public static float Herp(float start, float end, float t, float tangent = 0f)
        {
            t = Mathf.Clamp01(t);
            float smooth = t * t * (3f - 2f * t);
            return start + (end - start) * (smooth + (t - smooth) * tangent);
        }

        /// <summary>
        /// Herp from 0 to 1.
        /// </summary>
        public static float Herp(float t, float tangent)
        {
            return Herp(0f, 1f, t, tangent);
        }

        /// <summary>
        /// Samples a curve given as values at equal steps of t from 0 to 1, linearly between them; t
        /// is clamped to 0..1.
        /// </summary>
        public static float Lerp(float[] values, float t)
        {
            t = Mathf.Clamp01(t);

            var i = Mathf.Min(values.Length - 2, Mathf.FloorToInt(t * (values.Length - 1f)));

            t = t * (values.Length - 1) - i;

            return values[i] + (values[i + 1] - values[i]) * t;
        }

        public static float LerpWithoutClamp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        /// <summary>
        /// Whether value lies strictly between min and max.
        /// </summary>
        public static bool Between(float value, float min, float max)
        {
            return min < value && value < max;
        }

        /// <summary>
        /// A random int from min (inclusive) to max (exclusive) other than exclude; when the range
        /// holds nothing else, min.
        /// </summary>
        public static int RandomExclude(int min, int max, int exclude)
        {
            if (exclude < min || exclude >= max)
            {
                return Random.Range(min, max);
            }
            if (max - min < 2)
            {
                return min;
            }
            int value = Random.Range(min, max - 1);
            return value >= exclude ? value + 1 : value;
        }

        /// <summary>
        /// 2 to the power of n.
        /// </summary>
        public static int Pow2N(int n)
        {
            return 1 << n;
        }

        /// <summary>
        /// Whether both values are the same when rounded to the given number of decimals.
        /// </summary>
        public static bool ApproximatelyScale(this float value, float other, int decimals)
        {
            return Math.Round(value, decimals) == Math.Round(other, decimals);
        }
    }
}
