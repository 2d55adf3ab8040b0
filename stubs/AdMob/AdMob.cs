// Stand-in for the AdMob banner plug-in for Unity (the AdMob component and its static calls). Ads
// are never available: a banner request ends, on the next frame, in FailedToReceiveAd; there is
// never a banner to show or hide.
using System;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static event Action ReceivedAd = delegate { };

    public static event Action<string> FailedToReceiveAd = delegate { };

    static string adUnitId;

    public static void CreateBannerView(string publisherId, string adSize, bool positionAtTop)
    {
        adUnitId = publisherId;
        Debug.Log("AdMob CreateBannerView " + adSize + (positionAtTop ? " at the top" : " at the bottom") + " for " + publisherId);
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
}
