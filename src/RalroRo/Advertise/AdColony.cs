/*
 * Persistent singleton that forwards AdColony calls to the Android client and turns RewardReceived
 * messages into the static OnRewardReceived event. The two method-name constants name Java
 * activity methods that the client calls.
 */
using System;
using RalroRo.Attributes;
using UnityEngine;

namespace RalroRo.Advertise
{
    [RalroRoSingleton(DontDestroyOnLoad = true)]
    public class AdColony : RalroRoSingleton<AdColony>
    {
        public const string ShowAdColonyMethodName = "ShowAdColony";
        public const string IsAdColonyAvailableMethodName = "IsAdColonyAvailable";

        public static string[] Functions = new[] { ShowAdColonyMethodName, IsAdColonyAvailableMethodName };
        private static readonly IAdColonyFactory factory = new AdColonyAndroidClient();

        /// <summary>
        /// The empty starting handler lets RewardReceived raise the event with no subscribers.
        /// </summary>
        public static event Action<string> OnRewardReceived = (a) => { };
        
        public void RewardReceived(string value)
        {
            OnRewardReceived(value);
        }
        
        public static void Show()
        {
            factory.Show();
        }

        public static bool IsAvailable()
        {
            return factory.IsAvailable();
        }

        public static bool ReceivesCallback()
        {
            return factory.ReceivesCallback();
        }
    }
}
