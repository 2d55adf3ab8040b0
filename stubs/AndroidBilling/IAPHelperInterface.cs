// Stand-in for the billing plug-in on the Java side (com.RalroRo.IAPHelperInterface). A build adds
// to the player's activity the methods that AndroidHelper.JavaCall reaches (IAPInit,
// IAPSetCallbackHandlerName, IAPQueryProducts, IAPBuy), each handing on to the plug-in, which
// answers by UnitySendMessage to the callback object the game named. Here the store is reachable
// but nothing is ever paid: init succeeds, no product's price can be loaded, and a purchase fails.
// Each answer reaches the callback object on the next frame by SendMessage. Only a test's own call
// (ApproveNextPurchase) makes a purchase succeed.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public sealed class IAPHelperInterface : AndroidJavaStandIn
{
    public const string ActivityClassName = "com.unity3d.player.UnityPlayerActivity";

    static readonly IAPHelperInterface instance = new IAPHelperInterface();

    string callbackHandlerName;
    int approvedPurchases;

    /// <summary>Makes the activity's billing methods reach this stand-in.</summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Register()
    {
        AndroidJavaObject.RegisterStandIn(ActivityClassName, instance);
    }

    /// <summary>
    /// For tests only: the next purchase succeeds, as if it had been paid. Nothing else ever makes
    /// a purchase succeed.
    /// </summary>
    public static void ApproveNextPurchase()
    {
        instance.approvedPurchases++;
    }

    public override bool Call(AndroidJavaObject target, string methodName, object[] args, out object result)
    {
        result = null;
        switch (methodName)
        {
            case "IAPSetCallbackHandlerName":
                callbackHandlerName = (string)args[0];
                return true;
            case "IAPInit":
                Send("OnInitSuccess", string.Empty);
                return true;
            case "IAPQueryProducts":
                foreach (string id in ProductIds((string)args[0]))
                    Send("OnQueryProductsFailed", id);
                return true;
            case "IAPBuy":
                Buy((string)args[0]);
                return true;
            default:
                return false;
        }
    }

    void Buy(string itemJson)
    {
        List<string> ids = ProductIds(itemJson);
        string id = ids.Count > 0 ? ids[0] : string.Empty;
        if (approvedPurchases > 0)
        {
            approvedPurchases--;
            Send("OnPurchaseSuccess", itemJson);
        }
        else
        {
            Send("OnPurchaseFailed", "Purchase of " + id + " failed: no payment can be made here");
        }
    }

    /// <summary>The ID of each item in the JSON the game sends: one item, or a list of them.</summary>
    static List<string> ProductIds(string json)
    {
        var ids = new List<string>();
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            JsonElement root = document.RootElement;
            if (root.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in root.EnumerateArray()) AddId(item, ids);
            }
            else
            {
                AddId(root, ids);
            }
        }
        return ids;
    }

    static void AddId(JsonElement item, List<string> ids)
    {
        JsonElement id;
        if (item.ValueKind == JsonValueKind.Object && item.TryGetProperty("ID", out id) && id.ValueKind == JsonValueKind.String)
            ids.Add(id.GetString());
    }

    /// <summary>What the plug-in's UnitySendMessage does: the message reaches the named object later, on the main thread.</summary>
    void Send(string methodName, string message)
    {
        string handler = callbackHandlerName;
        Debug.Log("Billing stand-in: " + methodName + "(" + message + ") to " + handler);
        NextFrame.Run(() =>
        {
            GameObject receiver = handler == null ? null : GameObject.Find(handler);
            if (receiver != null) receiver.SendMessage(methodName, message);
            else Debug.LogError("Billing stand-in: callback object " + handler + " not found for " + methodName);
        });
    }
}
