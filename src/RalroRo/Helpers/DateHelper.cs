/*
 * Formats times and durations as strings, and estimates the remaining time for a batch from the
 * average time per item.
 */
using System;

namespace RalroRo.Helpers
{
    public static class DateHelper
    {
        /// <summary>
        /// One second is 10,000,000 DateTime ticks of 100 ns each.
        /// </summary>
        public const int SecondToTick = 10000000;

        public const float TickToSecond = 1.0f/10000000;

        public static string GetTimeStamp()
        {
            // Uses the invariant culture, unlike the GetFormattedTime overloads, which format with
            // the current culture.
            return DateTime.UtcNow.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetFormattedTime()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string GetFormattedTime(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string GetRealTime()
        {
            return DateTime.UtcNow.Ticks.ToString();
        }

        public static string GetFormattedTime(this TimeSpan ts)
        {
            // Days are folded into the hours so long spans stay readable. For example, 1 day, 3 h,
            // 5 min, 9 s gives "27:05:09".
            return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours + ts.Days*24,
                                 ts.Minutes, ts.Seconds);
        }

        public static string GetTimeInMinSec(this TimeSpan ts)
        {
            // Hours and days are dropped, so 1 h 2 min 3 s gives "02:03".
            return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Integer average per item times the items left. For example, 100 elapsed, 4 processed and
        /// a max of 10 give 25 × 6 = 150. Zero processed returns 0.
        /// </summary>
        public static long CalculateRemainingTime(long timeElapsed, int processedCount, int maxCount)
        {
            if (processedCount == 0)
                return 0;
            return ( (timeElapsed / processedCount) * (maxCount - processedCount) );
        }
    }
}
