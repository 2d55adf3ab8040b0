/*
 * Wraps the IAmazonIapV2 store client. InAppInit fetches it and registers the product-data and
 * purchase listeners, InAppBuy sends a purchase by SKU, and PurchaseResponse turns the reply into
 * IAPHelper's OnPurchaseSuccess or OnPurchaseFailed. Replies go straight to the IAPHelper
 * singleton, so no callback handler name is needed.
 */
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using com.amazon.device.iap.cpt;

public class IAPHelperAmazonClient : IAPHelperFactory {
	/// <summary>
	/// Set by InAppInit and used by every other call, so InAppInit must run first.
	/// </summary>
	private static IAmazonIapV2 instance;

	/// <summary>
	/// Asks the store to buy the product; the store's answer reaches PurchaseResponse.
	/// </summary>
	public void InAppBuy(InAppPurchaseItem item) {
		SkuInput purchaseRequest = new SkuInput();
		// item.ID holds the AmazonID from settings whenever the billing provider is not
		// Provider.Google.
		purchaseRequest.Sku = item.ID;
		instance.Purchase(purchaseRequest);
	}

	public void InAppCancel() {
		Debug.Log("Not implemented: InAppCancel");
	}

	public void InAppRestore() {
		Debug.Log("Not implemented: InAppRestore");
	}

	public void InAppSetCallbackHandlerName(string callbackHandlerName) {
	}

	/// <summary>
	/// The Amazon store needs no start-up of its own, so billing is ready once the listeners are in.
	/// </summary>
	public void InAppInit() {
		instance = AmazonIapV2Impl.Instance;
		instance.AddGetProductDataResponseListener(GetProductDataResponse);
		instance.AddPurchaseResponseListener(PurchaseResponse);
		// Success is reported synchronously, so OnInitSuccess and its product query run inside
		// IAPHelper.init().
		RalroRoSingleton<IAPHelper>.Instance.OnInitSuccess(string.Empty);
	}

	public void InAppQueryProducts(List<InAppPurchaseItem> items) {
		SkusInput queryProductsRequest = new SkusInput();
		List<string> productSkus = new List<string>();
		// Sends one SKU list holding every item ID, so items must not be null.
		for (int i = 0, count = items.Count; i < count; i++) {
			productSkus.Add(items[i].ID);
		}
		queryProductsRequest.Skus = productSkus;
		RequestOutput getProductDataResponse = instance.GetProductData(queryProductsRequest);
		string requestId = getProductDataResponse.RequestId;
	}

	public void InAppUpdateProduct(InAppPurchaseItem item) {
	}

	public void GetProductDataResponse(GetProductDataResponse eventName) {

	}

	/// <summary>
	/// Only a SUCCESSFUL purchase is paid; any other status fails the purchase.
	/// </summary>
	public void PurchaseResponse(PurchaseResponse eventName) {
		if (eventName.Status == "SUCCESSFUL") {
			// On success the request ID becomes IAPHelper's message; on failure the status text
			// does.
			RalroRoSingleton<IAPHelper>.Instance.OnPurchaseSuccess(eventName.RequestId);
		}
		else {
			RalroRoSingleton<IAPHelper>.Instance.OnPurchaseFailed(eventName.Status);
		}
	}
}
