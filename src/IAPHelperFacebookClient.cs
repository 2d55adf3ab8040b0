/*
 * Sells items through Facebook Canvas payments, reads their prices from the Graph API and passes
 * the outcomes to the IAPHelper singleton. A product is named by URLHelper.IAPURL plus its ID, and
 * that same string is both the payment target and the queried object, so the two must stay in
 * step. Init success is reported only after Facebook is ready and a user is logged in.
 */
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public partial class IAPHelperFacebookClient : IAPHelperFactory
{
    public IAPHelperFacebookClient()
    {
    }

    public void InAppBuy(InAppPurchaseItem item)
    {
        string rePResult = URLHelper.IAPURL + item.ID;
        Debug.Log("IAPBuy: " + rePResult);
        // When no user is logged in, nothing is reported to IAPHelper, so the caller gets no
        // outcome for this attempt.
        if (FB.IsLoggedIn)
        {
            FB.Canvas.Pay(rePResult, "purchaseitem", 1, default(int?), default(int?), null, null, null, new Facebook.FacebookDelegate(BuyCallback));
        }
        else
        {
            Debug.Log("User not logged in");
        }
    }

    void BuyCallback(FBResult result)
    {
        var dict = (Dictionary<string, object>)Json.Deserialize(result.Text);
        // Any error_code key in the reply counts as a failure, and the raw reply text is forwarded
        // in both cases.
        if (dict.ContainsKey("error_code"))
        {
            RalroRoSingleton<IAPHelper>.Instance.OnPurchaseFailed(result.Text);
        }
        else
        {
            RalroRoSingleton<IAPHelper>.Instance.OnPurchaseSuccess(result.Text);
        }
    }

    public void InAppCancel()
    {
        Debug.Log("IAPCancel");
    }

    public void InAppRestore()
    {
        Debug.Log("IAPRestore");
    }

    public void InAppSetCallbackHandlerName(string callbackHandlerName)
    {
        Debug.Log("IAPSetCallbackHandlerName: " + callbackHandlerName);
    }

    public void InAppInit()
    {
        Debug.Log("InAppInit");
        // These handlers are added on every call, so calling InAppInit more than once makes
        // OnInitSuccess fire once per call.
        FacebookManager.OnFacebookInitComplete += delegate()
        {
            if (FB.IsLoggedIn)
            {
                RalroRoSingleton<IAPHelper>.Instance.OnInitSuccess(string.Empty);
            }
        };
        FacebookManager.OnFacebookLogin += delegate(FBResult result)
        {
            RalroRoSingleton<IAPHelper>.Instance.OnInitSuccess(string.Empty);
        };
    }

    public void InAppUpdateProduct(InAppPurchaseItem item)
    {
        if (!item.IsLoading && !item.Loaded)
        {
            inAppQueryProduct(item);
        }
    }

    /// <summary>
    /// Asks the graph for the price of the product's page (the one a purchase pays for); the
    /// answer fills the item's price and currency.
    /// </summary>
    void inAppQueryProduct(InAppPurchaseItem item)
    {
        // Set before the request so InAppUpdateProduct skips this item until
        // OnFacebookLoadCallback clears the flag.
        item.IsLoading = true;
        FB.API("?id=" + URLHelper.IAPURL + item.ID + "&fields=data", Facebook.HttpMethod.GET, item.OnFacebookLoadCallback);
    }

    public void InAppInitStoreWithProducts(string inAppIds)
    {
        Debug.Log("IAPInitStoreWithProducts: " + inAppIds);
    }

    public void InAppQueryProducts(List<InAppPurchaseItem> items)
    {
        foreach (var inAppPurchaseItem in items)
        {
            InAppUpdateProduct(inAppPurchaseItem);
        }
    }
}
