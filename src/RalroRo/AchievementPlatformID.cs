/*
 * Serializable per-platform IDs for one achievement; the Android client reports with GoogleID.
 */
using System;

namespace RalroRo
{
    [Serializable]
    public class AchievementPlatformID
    {
        public String IPhoneID;
        public String GoogleID;
        public String AmazonID;
        public String FacebookObjectURL;
    }
}
