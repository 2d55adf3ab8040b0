/*
 * Platform in-app purchase interface: set the callback handler object name, initialise, buy or
 * cancel an item, restore purchases, and query a list of products or update one.
 */
using System.Collections.Generic;

/// <summary>
/// Platform specific in-app purchase handling.
/// </summary>
public interface IAPHelperFactory
{
    void InAppSetCallbackHandlerName(string callbackHandlerName);
    void InAppInit();
    void InAppBuy(InAppPurchaseItem item);
    void InAppCancel();
    void InAppRestore();
    void InAppQueryProducts(List<InAppPurchaseItem> items);
    void InAppUpdateProduct(InAppPurchaseItem item);
}
