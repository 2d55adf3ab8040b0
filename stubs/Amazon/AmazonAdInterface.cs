// Stand-in for the Amazon Mobile Ads plug-in on the Java side (com.RalroRo.AmazonAdInterface, which
// the game's AmazonAd reaches through AndroidJavaClass). Ads are never available: a banner request
// ends, on the next frame, in OnAdFailedToLoad on the callback object, sent by SendMessage as the
// Java side's UnitySendMessage would; there is never a banner to show or hide.
using UnityEngine;

public sealed class AmazonAdInterface : AndroidJavaStandIn
{
    public const string JavaClassName = "com.RalroRo.AmazonAdInterface";

    static readonly AmazonAdInterface instance = new AmazonAdInterface();

    string callbackHandlerName;

    /// <summary>Makes AndroidJavaClass calls on the plug-in's class reach this stand-in.</summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Register()
    {
        AndroidJavaObject.RegisterStandIn(JavaClassName, instance);
    }

    public override bool CallStatic(string methodName, object[] args, out object result)
    {
        result = null;
        switch (methodName)
        {
            case "SetCallbackHandlerName":
                callbackHandlerName = (string)args[0];
                return true;
            case "RequestBannerAd":
                string handler = callbackHandlerName;
                Debug.Log("Amazon ads: no ad available");
                NextFrame.Run(() =>
                {
                    GameObject receiver = handler == null ? null : GameObject.Find(handler);
                    if (receiver != null) receiver.SendMessage("OnAdFailedToLoad", "No ad available");
                    else Debug.LogError("Amazon ads: callback object " + handler + " not found");
                });
                return true;
            case "CreateBannerView":
            case "ShowBannerView":
            case "HideBannerView":
                Debug.Log("Amazon ads " + methodName + ": no banner here");
                return true;
            default:
                return false;
        }
    }
}
