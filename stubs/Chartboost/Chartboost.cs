// Stand-in for the Chartboost SDK for Unity (ChartboostSDK: the Chartboost component, and
// CBLocation, where in the game an ad shows). Ads are never available: an interstitial asked for
// shows nothing.
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost showInterstitial at " + location + ": no ad available");
        }
    }

    public sealed class CBLocation
    {
        public static readonly CBLocation LevelComplete = new CBLocation("LevelComplete");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
