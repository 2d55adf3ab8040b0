using RalroRo.Advertise.Interfaces;
using UnityEngine;

namespace RalroRo.Advertise
{
    public class Flurry
    {
        //Those names have to be the same of the android one for immediate use.
        public const string LogEventFlurryMethodName = "LogEvent";
        public const string CheckFlurryMethodName = "CheckFlurry";
        public const string CheckFlurryRewardMethodName = "CheckFlurryReward";
        public const string ShowFlurryMethodName = "ShowFlurry";
        //This one is for the automatic editor injection.
        public static string[] Functions = new string[] { LogEventFlurryMethodName, CheckFlurryMethodName, CheckFlurryRewardMethodName, ShowFlurryMethodName };

        private static readonly IFlurryFactory factory =
#if UNITY_WP_8_1 && !UNITY_EDITOR
 new FlurryWin8Client();
#else
 new FlurryAndroidClient();
#endif

        public static void Show()
        {
            factory.Show();
        }

        public static void Log(string eventName)
        {
            factory.Log(eventName);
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
