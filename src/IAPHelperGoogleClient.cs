/*
 * Connects the purchase layer to Google Play billing on Android. The constants hold Java snippets
 * and names that a build-time post-processing step, driven by the PostProcess attributes, writes
 * into the Android activity and copied plugin files. At run time the interface methods call those
 * injected activity methods by name through AndroidHelper.JavaCall, passing items serialised with
 * ToJson. Each method-name constant must match both the method in its snippet and the name used at
 * the call site, so renaming one without the others breaks the bridge.
 */
using System.Collections.Generic;
using RalroRo;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo.Settings.Component;
using UnityEngine;

/// <summary>
/// Ties this class to the Billing member of ComponentSettings.Instance for the post-processing
/// step.
/// </summary>
[PostProcessClass(Type = typeof(ComponentSettings), InstanceName = "Instance", MemberName = "Billing")]
public class IAPHelperGoogleClient : IAPHelperFactory
{
    public const string StartString = "    <!-- IAPHelper Start -->";

    public const string EndString = "    <!-- IAPHelper End -->";

    /// <summary>
    /// Entry for your Google Public Key.
    /// </summary>
    [ObjectParam(Location = "PlatformSettings", Value = "BillingGoogleKey")]
    public const string StringsEntryBillingGoogleKey = @"billinggooglekey";

    public const string onCreateMethodName = "com.RalroRo.IAPHelperInterface.Create";
    /// <summary>
    /// Reads the public key from the string resource that StringsEntryBillingGoogleKey names, then
    /// hands it, the activity and mUnityPlayer to the Java interface.
    /// </summary>
    public const string onCreateMethodImplementation = @"		com.RalroRo.IAPHelperInterface.Create(this, getText(R.string.billinggooglekey).toString(), mUnityPlayer);";

    public const string IAPInitMethodName = "IAPInit";
    public const string IAPInitMethodImplementation = @"
   public void IAPInit() {
		com.RalroRo.IAPHelperInterface.IAPInit();
	}";

    public const string IAPSetCallbackHandlerMethodName = "IAPSetCallbackHandlerName";
    public const string IAPSetCallbackHandlerMethodImplementation = @"
	public void IAPSetCallbackHandlerName(String callbackHandlerName) {
		com.RalroRo.IAPHelperInterface.SetCallbackHandlerName(callbackHandlerName);
	}";

    public const string IAPQueryProductsMethodName = "IAPQueryProducts";
    public const string IAPQueryProductsMethodImplementation = @"
	public void IAPQueryProducts(String productsJson) {
		com.RalroRo.IAPHelperInterface.IAPQueryProducts(productsJson);
	}";


    public const string IAPBuyMethodName = "IAPBuy";
    public const string IAPBuyMethodImplementation = @"
	public void IAPBuy(String json) {
		com.RalroRo.IAPHelperInterface.IAPBuy(json);
	}";

    public const string onDestroyMethodName = "com.RalroRo.IAPHelperInterface.Destroy";
    public const string onDestroyMethodImplementation = @"		com.RalroRo.IAPHelperInterface.Destroy();";

    public const string onActivityResultMethodName = "onActivityResult";
    /// <summary>
    /// The billing interface sees each activity result first, and only the results it does not
    /// handle reach the base class.
    /// </summary>
    public const string onActivityResultMethodImplementation = @"
	@Override
	protected void onActivityResult(int requestCode, int resultCode, Intent data) {
		if (!com.RalroRo.IAPHelperInterface.onActivityResult(requestCode, resultCode, data))
			super.onActivityResult(requestCode, resultCode, data);
	}";

    /// <summary>
    /// Folder where the plugins should be placed in. Files from this folder will be copied to that location.
    /// </summary>
    [PostProcessFileModification(
        FileName = "Security.java", 
        Searched = "#BUNDLEIDENTIFIER#", 
        Type = typeof(ComponentSettings), 
        InstanceName = "Instance", 
        MemberName = "SharedBundleIdentifier")]
    public const string InterfaceFolder = @"BillingPlay";

    /// <summary>
    /// Lists the whole methods injected from the snippets. Create and Destroy are single statements
    /// and are left out.
    /// </summary>
    public static string[] Functions = new string[]{
        IAPInitMethodName,
        IAPSetCallbackHandlerMethodName,
        IAPQueryProductsMethodName,
        IAPBuyMethodName,
        onActivityResultMethodName
    };

    //check classes on https://developer.android.com/reference/android/Manifest.permission.html
    public static string[] Permissions = {
        "com.android.vending.BILLING",
    };

    public static string[] Imports = {
        "android.content.Intent",
    };

    #region IAPHelperFactory members

    public void InAppBuy(InAppPurchaseItem item)
    {
        Debug.Log("IAPHelperGoogleClient InAppBuy: " + item.ToJson());
        // The item is sent as one JSON string, which is the single string argument IAPBuy takes on
        // the Java side.
        AndroidHelper.JavaCall(IAPBuyMethodName, item.ToJson());
    }

    public void InAppCancel()
    {
        Debug.Log("Not implemented: InAppCancel");
    }

    public void InAppRestore()
    {
        Debug.Log("Not implemented: InAppRestore");
    }

    public void InAppSetCallbackHandlerName(string callbackHandlerName)
    {
        Debug.Log("IAPHelperGoogleClient InAppSetCallbackHandlerName: " + callbackHandlerName);
        AndroidHelper.JavaCall(IAPSetCallbackHandlerMethodName, callbackHandlerName);
    }

    public void InAppInit()
    {
        Debug.Log("IAPHelperGoogleClient InAppInit");
        AndroidHelper.JavaCall(IAPInitMethodName);
    }

    public void InAppQueryProducts(List<InAppPurchaseItem> items)
    {
        Debug.Log("IAPHelperGoogleClient InAppQueryProducts: " + items.ToJson());
        // The whole list goes over in one call as a single JSON string, matching the one
        // productsJson parameter.
        AndroidHelper.JavaCall(IAPQueryProductsMethodName, items.ToJson());
    }

    public void InAppUpdateProduct(InAppPurchaseItem item)
    {
        // Only logs. For this client, item details are requested only through InAppQueryProducts.
        Debug.Log("IAPHelperGoogleClient InAppUpdateProduct: " + item.ToJson());
    }
    #endregion
}
