using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using com.amazon.device.iap.cpt;

public class IAPHelperAmazonClient : IAPHelperFactory {
	private static IAmazonIapV2 instance;

	public void InAppBuy(InAppPurchaseItem item) {
	}

	public void InAppCancel() {
		Debug.Log("Not implemented: InAppCancel");
	}

	public void InAppRestore() {
		Debug.Log("Not implemented: InAppRestore");
	}

	public void InAppSetCallbackHandlerName(string callbackHandlerName) {
	}

	public void InAppInit() {
		instance = AmazonIapV2Impl.Instance;
		instance.AddGetProductDataResponseListener(GetProductDataResponse);
	}

	public void InAppQueryProducts(List<InAppPurchaseItem> items) {
		SkusInput queryProductsRequest = new SkusInput();
		List<string> productSkus = new List<string>();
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
}
