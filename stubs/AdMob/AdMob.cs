// Stand-in for the AdMob banner plug-in for Unity (the AdMob component and its static calls) and for
// the methods that a build with AdMob adds to the player's activity (GetAdMobActive, GetAdMobId,
// which read the string resources the build writes: "true", and the platform settings' AdMobId).
// Ads are never available: creating the banner view loads its first banner, as the plug-in does (the
// game asks again only after a failure), and that request, like every later one, ends on the next
// frame in FailedToReceiveAd; there is never a banner to show or hide.
using System;
using System.Text.Json;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static event Action ReceivedAd = delegate { };

    public static event Action<string> FailedToReceiveAd = delegate { };

    static string adUnitId;

    /// <summary>Makes the activity's AdMob methods reach this stand-in.</summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Register()
    {
        AndroidJavaObject.RegisterStandIn("com.unity3d.player.UnityPlayerActivity", new ActivityMethods());
    }

    public static void CreateBannerView(string publisherId, string adSize, bool positionAtTop)
    {
        adUnitId = publisherId;
        Debug.Log("AdMob CreateBannerView " + adSize + (positionAtTop ? " at the top" : " at the bottom") + " for " + publisherId);
        RequestBannerAd();
    }

    public static void RequestBannerAd()
    {
        string unit = adUnitId;
        Debug.Log("AdMob RequestBannerAd: no ad available");
        NextFrame.Run(() => FailedToReceiveAd("No ad available for " + unit));
    }

    public static void ShowBannerView()
    {
        Debug.Log("AdMob ShowBannerView: no banner here");
    }

    public static void HideBannerView()
    {
        Debug.Log("AdMob HideBannerView: no banner here");
    }

    sealed class ActivityMethods : AndroidJavaStandIn
    {
        public override bool Call(AndroidJavaObject target, string methodName, object[] args, out object result)
        {
            result = null;
            if (methodName == "GetAdMobActive") result = true;
            else if (methodName == "GetAdMobId") result = SettingsAdMobId();
            else return false;
            return true;
        }

        /// <summary>The AdMobId of the shipped platform settings, as the build writes it into the resources.</summary>
        static string SettingsAdMobId()
        {
            TextAsset settings = Resources.Load<TextAsset>("PlatformSettings");
            if (settings == null) return null;
            using (JsonDocument document = JsonDocument.Parse(settings.text))
            {
                JsonElement id;
                return document.RootElement.TryGetProperty("AdMobId", out id) ? id.GetString() : null;
            }
        }
    }
}
