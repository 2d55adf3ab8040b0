/*
 * Panel for in-app purchases, loaded from a prefab onto its own canvas. The static Buy hands a
 * purchase to Shop.Store. Success refreshes the switcher and shows a notification. A currency
 * shortfall shows a notification and, by matching enum names, points the switcher at the item type
 * for the missing currency. Show selects the tab to open, preferring a usable item over the
 * currency.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RalroRo.Attributes.RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/InAppPurchasePanel")]
public class ShopInAppGUI : ShopGUI<ShopInAppGUI>
{
    public InAppSwitcherGUI Switcher;

    /// <summary>
    /// Holds the usable item passed to the latest Show call, or null.
    /// </summary>
    public static Shop.InAppItemType? type;

    static Shop.InAppItemType currentType;
    /// <summary>
    /// Write-only. The value is always stored, but the switcher is refreshed only when its
    /// GameObject is active. Otherwise OnElementsEnabled applies the stored value when the panel's
    /// elements are enabled.
    /// </summary>
    public static Shop.InAppItemType CurrentType
    {
        set
        {
            currentType = value;
            if (RalroRoSingleton<ShopInAppGUI>.Instance.Switcher.gameObject.activeSelf)
                RalroRoSingleton<ShopInAppGUI>.Instance.Switcher.Refresh(value);
        }
    }

    protected override Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = ScreenSpaceCanvas.Get(1005);
            }

            return mainCanvas;
        }
    }

    public static void Buy(Shop.Item item, int level = 0)
    {
        Shop.Store.TryToPurchase(item, level, OnSuccess, OnFailNotEnoughCurrency);

        if (item != null)
        {
            Analytics.LogButton(item.Name + " try");
        }
    }

    static void OnSuccess(Shop.PurchasedItem obj)
    {
        ShopNotificationGUI.OnPurchaseSuccess();
        RalroRoSingleton<ShopInAppGUI>.Instance.Switcher.Refresh();

        if (obj != null && obj.Item != null)
        {
            Analytics.LogButton(obj.Item.Name + " success");
        }
    }

    /// <summary>
    /// Converts the currency to the item type with the same enum member name. A currency with no
    /// matching name throws inside Parse, which is swallowed, and the current type stays as it was.
    /// </summary>
    static void OnFailNotEnoughCurrency(Shop.Currency obj)
    {
        print(obj);

        ShopNotificationGUI.OnFailNotEnoughCurrency(obj);

        try
        {
            CurrentType = (Shop.InAppItemType)Enum.Parse(typeof(Shop.InAppItemType), obj.ToString());
        }
        catch
        {

        }
    }


    public override void OnElementsEnabled()
    {
        CurrentType = currentType;
    }


    /// <summary>
    /// Shows the panel first and then sets the tab, so the usable item, when given, takes
    /// precedence over the currency.
    /// </summary>
    public void Show(Shop.InAppItemType currency, Shop.InAppItemType? usableitem = null, bool useFade = false)
    {
        type = usableitem;

        Instance.Show(useFade);

        if (usableitem != null)
        {
            CurrentType = usableitem.Value;
        }
        else
        {
            CurrentType = currency;
        }
    }

    public override void OnShow()
    {
        base.OnShow();

    }

    public void OnBackButton()
    {
        Hide();
    }
}
