/*
 * Runs in-app purchases as a singleton that sits between game code and a store client reached
 * through the static factory. Game code calls init(), which asks the client to start. The client
 * answers by calling the public On... methods, and OnInitSuccess sets InAppEnabled and queries
 * prices for every item in CachedPurchasedItems. Buy, Restore and CancelCurrentPurchase do nothing
 * until that flag is set. Results go out twice: to the static event actions any code can subscribe
 * to, and for purchases also to the per-call callbacks last passed to Buy. All of this state is
 * static, so the whole process shares it.
 */
using System;
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class IAPHelper : RalroRoSingleton<IAPHelper> {
	/// <summary>
	/// Every store call goes through this one client, which picks the actual provider client itself
	/// on first use.
	/// </summary>
	private static readonly IAPHelperFactory factory = new IAPHelperAndroidClient();

	/// <summary>
	/// The event actions start as empty lambdas so they can be invoked with no null check.
	/// Subscribe with += and never assign null, or the next store reply throws.
	/// </summary>
	public static Action InitSuccess = () => { };
	public static Action InitFailed = () => { };
	public static Action QueryProductsFailed = () => { };
	public static Action<string> PurchaseSuccess = (a) => { };
	public static Action<string> PurchaseFailed = (a) => { };
	public static Action<string> PurchaseCancelled = (a) => { };
	public static Action<List<InAppPurchaseItem>> RestoreSuccess = (a) => { };

	/// <summary>
	/// These are per-purchase callbacks: each Buy call overwrites all three (passing null clears
	/// them), and each fires after the matching static event.
	/// </summary>
	private static Action<string> buyOnPurchaseSuccessCallback;
	private static Action<string> buyOnPurchaseFailCallback;
	private static Action<string> buyOnPurchaseCancelledCallback;

	public static bool EnableLogging = true;

	private List<InAppPurchaseItem> cachedPurchasedItems;
	/// <summary>
	/// The list is built once, on first read, from the purchase settings in settings order, and
	/// then reused, so the store query and all lookups see the same item objects. ID comes from
	/// GoogleID when the billing provider is Provider.Google and from AmazonID otherwise.
	/// </summary>
	public List<InAppPurchaseItem> CachedPurchasedItems {
		get {
			if (cachedPurchasedItems == null) {
				cachedPurchasedItems = new List<InAppPurchaseItem>();
				for (int i = 0; i < InAppPurchaseSettings.Instance.PurchaseItems.Count; i++) {
					InAppPurchaseItemEntry entry = InAppPurchaseSettings.Instance.PurchaseItems[i];
					InAppPurchaseItem purchaseItem = new InAppPurchaseItem {
						Type = entry.Type,
						Name = entry.Name
					};
					purchaseItem.ID = (RalroRo.Settings.Platform.PlatformSettings.Instance.BillingProvider ==
					                   RalroRo.Settings.Platform.PlatformSettings.Provider.Google)
					                  ? entry.GoogleID
					                  : entry.AmazonID;
					cachedPurchasedItems.Add(purchaseItem);
				}
			}
			return cachedPurchasedItems;
		}
	}

	/// <summary>
	/// Returns the first item whose Name matches exactly, or null when none does.
	/// </summary>
	public InAppPurchaseItem GetPurchaseItemFromName(string purchaseItemName) {
		return CachedPurchasedItems.Find(p => p.Name == purchaseItemName);
	}

	/// <summary>
	/// Callback when init IAP is successfull
	/// </summary>
	public void OnInitSuccess(string empty) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnInitSuccess: " + empty);
		}
		// The flag is set before InitSuccess runs, so handlers of that event can already call Buy
		// or Restore.
		InAppEnabled = true;
		InitSuccess();
		// Asks the store for price data on every known item. OnQueryProductSuccess takes one
		// product per call.
		QueryProducts(RalroRoSingleton<IAPHelper>.Instance.CachedPurchasedItems);
	}

	/// <summary>
	/// Callback when init IAP has failed
	/// </summary>
	public void OnInitFailed(string empty) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnInitFailed: " + empty);
		}
		// InitializeRequested stays true here, so later init() calls return without asking the
		// store again.
		InitFailed();
	}

	/// <summary>
	/// Callback when query products from store was successful
	/// </summary>
	public void OnQueryProductSuccess(string productInJson) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnQueryProductsSuccess: " + productInJson);
		}

		// The JSON holds a single product. Null or empty text, or JSON that parses to null, ends
		// the call with no change.
		var result = string.IsNullOrEmpty(productInJson) ? null : productInJson.FromJsonString<InAppPurchaseItem>();
		if (result == null) {
			return;
		}
		// Items are matched by store ID, not by name, and a product not in the cached list is
		// ignored. For example, a reply carrying the ID of the second settings entry fills that
		// entry's Price and CurrencyCode and marks it Loaded.
		var iapItem = CachedPurchasedItems.Find(t => t.ID == result.ID);
		if (iapItem != null) {
			iapItem.CurrencyCode = result.CurrencyCode;
			iapItem.Price = result.Price;
			iapItem.Loaded = true;
			iapItem.IsLoading = false;
		}
	}

	/// <summary>
	/// Callback when query products from has failed
	/// </summary>
	public void OnQueryProductsFailed(string ID) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnQueryProductsFailed: " + ID);
		}

		// Clearing IsLoading ends the loading state set by UpdateProduct. Price and CurrencyCode
		// keep whatever they already held.
		var iapItem = CachedPurchasedItems.Find(t => t.ID == ID);
		if (iapItem != null) {
			iapItem.Loaded = false;
			iapItem.IsLoading = false;
		}
	}

	/// <summary>
	/// Callback when purchase was successfull
	/// </summary>
	public void OnPurchaseSuccess(string msg) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnPurchaseSuccess: " + msg);
		}
		// msg is passed on unchanged; with IAPHelperAmazonClient it is the request ID.
		PurchaseSuccess(msg);
		if (buyOnPurchaseSuccessCallback != null) {
			buyOnPurchaseSuccessCallback(msg);
		}
	}

	/// <summary>
	/// Callback when purchase has failed
	/// </summary>
	public void OnPurchaseFailed(string msg) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnPurchaseFailed: " + msg);
		}
		// With IAPHelperAmazonClient the message here is the store's status text.
		PurchaseFailed(msg);
		if (buyOnPurchaseFailCallback != null) {
			buyOnPurchaseFailCallback(msg);
		}
	}

	/// <summary>
	/// Callback when purchase was canceled
	/// </summary>
	public void OnPurchaseCancelled(string msg) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnPurchaseCancelled: " + msg);
		}
		PurchaseCancelled(msg);
		if (buyOnPurchaseCancelledCallback != null) {
			buyOnPurchaseCancelledCallback(msg);
		}
	}

	public void OnRestoreProductSuccess(string msg) {
		if (EnableLogging) {
			RalroRoLogger.Log("IAPHelper OnRestoreSuccess: " + msg);
		}

		// A null or empty msg reaches RestoreSuccess as a null list, so handlers must accept null.
		var restoreItems = string.IsNullOrEmpty(msg) ? null : msg.FromJsonString<List<InAppPurchaseItem>>();
		RestoreSuccess(restoreItems);
	}

	/// <summary>
	/// Set the handler of the callbacks in Unity
	/// </summary>
	public override void RalroRoAwake() {
		base.RalroRoAwake();
		// Passes the singleton's GameObject name to the client as the callback handler name.
		factory.InAppSetCallbackHandlerName(RalroRoSingleton<IAPHelper>.Instance.name);
	}

	/// <summary>
	/// Init In-app purcahse. Calling Query is not needed since it is called internaly.
	/// </summary>
	private static bool InAppEnabled = false;
	private static bool InitializeRequested = false;
	public static void init() {
		// InitializeRequested blocks repeat requests while the store is still starting, and
		// InAppEnabled blocks them after success.
		if (InitializeRequested || InAppEnabled) {
			return;
		}
		// The singleton is created before the client starts, so the On... callbacks have an object
		// to land on. A client that answers synchronously, like IAPHelperAmazonClient, calls it
		// during InAppInit.
		RalroRoSingleton<IAPHelper>.Init();
		InitializeRequested = true;
		factory.InAppInit();
	}

	/// <summary>
	/// Query products from store
	/// </summary>
	private static void QueryProducts(List<InAppPurchaseItem> items = null) {
		// Clients read items.Count, so the list must not be null; the only call here passes
		// CachedPurchasedItems.
		factory.InAppQueryProducts(items);
	}
	public static void UpdateProduct(InAppPurchaseItem item) {
		// init() does nothing after the first request, so this call does not wait for the store to
		// be ready.
		init();
		if (item != null) {
			// IsLoading stays true until OnQueryProductSuccess or OnQueryProductsFailed receives
			// the same ID.
			item.IsLoading = true;
			factory.InAppUpdateProduct(item);
		}
	}

	/// <summary>
	/// Start a new pruchase
	/// </summary>
	public static void Buy(InAppPurchaseItem item,
	                       Action<string> onSuccess = null,
	                       Action<string> onFail = null,
	                       Action<string> onCancelled = null) {
		// Before init succeeds the call is dropped, and no callback, global or per-call, ever
		// fires.
		if (!InAppEnabled) {
			return;
		}
		buyOnPurchaseSuccessCallback = onSuccess;
		buyOnPurchaseFailCallback = onFail;
		buyOnPurchaseCancelledCallback = onCancelled;
		factory.InAppBuy(item);
	}

	public static void Restore(Action<List<InAppPurchaseItem>> onSuccess = null) {
		if (!InAppEnabled) {
			return;
		}
		factory.InAppRestore();
		// Replaces every earlier RestoreSuccess subscriber with onSuccess alone; a null onSuccess
		// leaves only the empty lambda.
		RestoreSuccess = (a) => { };
		RestoreSuccess += onSuccess;
	}

	public static void CancelCurrentPurchase() {
		if (!InAppEnabled) {
			return;
		}
		factory.InAppCancel();
	}
}
