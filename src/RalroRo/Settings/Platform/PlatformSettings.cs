using UnityEngine;

namespace RalroRo.Settings.Platform
{
    /// <summary>
    /// The store build's platform services (billing, game center, ads) and its version numbers.
    /// Loaded from Resources on first access and then cached.
    /// </summary>
    public class PlatformSettings : ScriptableObject
    {
        public enum Provider
        {
            Google,
            Amazon
        }

        static PlatformSettings instance;
        public static PlatformSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ScriptableObjectHelper.CreateOrLoadInstance<PlatformSettings>();
                }
                return instance;
            }
        }

        public Provider BillingProvider;

        public bool GameCenter;
        public Provider GameCenterProvider;

        public bool AdMob;
        /// <summary>
        /// The AdMob banner's ad unit, which the Android build writes into its resources.
        /// </summary>
        public string AdMobId;
        public bool AmazonAd;
        public bool Chartboost;
        public bool AdColony;

        public int BuildVersionNumber;
        public int TestVersionNumber;
    }
}
