/*
 * Simulates a store for builds with no real billing backend. Purchases and price lookups finish
 * later through CoroutineHandler with random outcomes and data, and the results go to the
 * IAPHelper singleton the same way a real store client reports them. Both kinds of delayed job are
 * scheduled under the tag IAPDUMMY, which is also the tag InAppCancel passes to
 * CancelMethodInvoke.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPHelperDummyClient : IAPHelperFactory
{
    public IAPHelperDummyClient()
    {
    }

    public void InAppBuy(InAppPurchaseItem item)
    {
        Debug.Log("IAPBuy: " + item.ID);
        CoroutineHandler.Invoke(() =>
        {
            // The integer overload excludes the upper bound, so this yields 0, 1 or 2, picking
            // failure, success or cancellation with equal chance.
            switch (Random.Range(0, 3))
            {
                case 0:
                    RalroRoSingleton<IAPHelper>.Instance.OnPurchaseFailed("dummy test fail");
                    break;
                case 1:
                    RalroRoSingleton<IAPHelper>.Instance.OnPurchaseSuccess("dummy test success");
                    break;
                case 2:
                    RalroRoSingleton<IAPHelper>.Instance.OnPurchaseCancelled("dummy test cancelled");
                    break;
                default:
                    RalroRoSingleton<IAPHelper>.Instance.OnPurchaseFailed("dummy test unkown fail");
                    break;
            }
        }, Random.Range(1f, 3f), "IAPDUMMY", true);
    }

    public void InAppCancel()
    {
        Debug.Log("IAPCancel");
        CoroutineHandler.CancelMethodInvoke("IAPDUMMY");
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
        // Reports init success at once, so callers waiting on init can go ahead without any store.
        RalroRoSingleton<IAPHelper>.Instance.OnInitSuccess(string.Empty);
    }

    public void InAppInitStoreWithProducts(string inAppIds)
    {
        Debug.Log("IAPInitStoreWithProducts: " + inAppIds);
    }

    public void InAppUpdateProduct(InAppPurchaseItem item)
    {
        // IsLoading is set before the job is scheduled, so repeat calls do nothing while a lookup
        // is pending or after it has loaded.
        if (!item.IsLoading && !item.Loaded)
        {
            Debug.Log("Updating item " + item);
            item.IsLoading = true;
            CoroutineHandler.Invoke(() =>
            {
                item.Loaded = true;
                item.IsLoading = false;
                item.CurrencyCode = "HUF";
                // The price is a random whole number from 1 to 99999.
                item.Price = Random.Range(1, 100000);
                Debug.Log("Update finished item " + item);
            }, Random.Range(1f, 3f), "IAPDUMMY", true);
        }
    }

    public void InAppQueryProducts(List<InAppPurchaseItem> items)
    {
        foreach (var inAppPurchaseItem in items)
        {
            InAppUpdateProduct(inAppPurchaseItem);
        }
    }
}
