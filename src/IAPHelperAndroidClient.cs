/*
 * Forwards every store call to a provider client chosen from the billing-provider setting, logging
 * each request on the way, with items written as JSON. The choice is made on first use and kept
 * for the life of the process, so IAPHelper talks to this one object whatever the store.
 */
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;

public class IAPHelperAndroidClient : IAPHelperFactory {
	private static IAPHelperFactory s_internalFactory;
	/// <summary>
	/// Provider.Google and any unlisted provider get IAPHelperGoogleClient, while Provider.Amazon
	/// gets IAPHelperAmazonClient. The static field keeps that first choice, so changing the
	/// setting later has no effect.
	/// </summary>
	private static IAPHelperFactory internalFactory {
		get {
			if (s_internalFactory == null) {
				switch (RalroRo.Settings.Platform.PlatformSettings.Instance.BillingProvider) {
					case RalroRo.Settings.Platform.PlatformSettings.Provider.Google : {
						s_internalFactory = new IAPHelperGoogleClient();
						break;
					}
					case RalroRo.Settings.Platform.PlatformSettings.Provider.Amazon : {
						s_internalFactory = new IAPHelperAmazonClient();
						break;
					}
					default: {
						s_internalFactory = new IAPHelperGoogleClient();
						break;
					}
				}
			}
			return s_internalFactory;
		}
	}

	public void InAppBuy(InAppPurchaseItem item) {
		Debug.Log("IAPHelperAndroidClient InAppBuy: " + item.ToJson(false));
		internalFactory.InAppBuy(item);
	}

	public void InAppCancel() {
		Debug.Log("Not implemented: InAppCancel");
	}

	public void InAppRestore() {
		Debug.Log("Not implemented: InAppRestore");
	}

	public void InAppSetCallbackHandlerName(string callbackHandlerName) {
		Debug.Log("IAPHelperAndroidClient InAppSetCallbackHandlerName: " + callbackHandlerName);
		// Forwarding keeps the handler name reaching whichever provider client was chosen.
		internalFactory.InAppSetCallbackHandlerName(callbackHandlerName);
	}

	public void InAppInit() {
		Debug.Log("IAPHelperAndroidClient InAppInit");
		internalFactory.InAppInit();
	}

	public void InAppQueryProducts(List<InAppPurchaseItem> items) {
		Debug.Log("IAPHelperAndroidClient InAppQueryProducts: " + items.ToJson(false));
		internalFactory.InAppQueryProducts(items);
	}

	public void InAppUpdateProduct(InAppPurchaseItem item) {
		Debug.Log("IAPHelperAndroidClient InAppUpdateProduct: " + item.ToJson(false));
		internalFactory.InAppUpdateProduct(item);
	}
}
