using RalroRo.Advertise.Interfaces;
using UnityEngine;

namespace RalroRo.Advertise
{
    public class Vungle
    {
        //Those names have to be the same of the android one for immediate use.
        public const string CheckVungleMethodName = "CheckVungle";
        public const string CheckVungleRewardMethodName = "CheckVungleReward";
        public const string ShowVungleMethodName = "ShowVungle";
        //This one is for the automatic editor injection.
        public static string[] Functions = new string[] { CheckVungleMethodName, CheckVungleRewardMethodName, ShowVungleMethodName};

        private static readonly IVungleFactory factory =
#if UNITY_WP_8_1 && !UNITY_EDITOR
 new VungleWin8Client();
#else
 new VungleAndroidClient();
#endif

        public static void Show()
        {
            factory.Show();
        }

        public static bool IsAvailable()
        {
            return factory.IsAvailable();
        }

        public static bool CheckReward()
        {
            return factory.CheckReward();
        }

    }
}
