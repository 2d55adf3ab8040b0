/*
 * Builds the in-app purchase list in a horizontal scroll rect. Which catalogue lists it shows
 * depends on the type selected in ShopInAppGUI, and items flagged to hide after purchase are left
 * out once bought. The overload that takes a type rebuilds the list and then selects the last
 * entry of that consumable type. Rows are bound through ItemCopy at level 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InAppSwitcherGUI : MonoBehaviour
{
    public UnityEngine.UI.OptimizedHorizontalScrollRect SRect;
    public InAppSwitcherItemGUI Prefab;
    public RectTransform ElementsNode;

    List<InAppSwitcherItemGUI> items = new List<InAppSwitcherItemGUI>();

    public void Refresh()
    {
        if (!items.Contains(Prefab))
            items.Add(Prefab);

        storeItems = new List<Shop.Item>();

        // A null type means no category is selected, so all three lists are shown in the order
        // lives, tokens, coins.
        if (ShopInAppGUI.type != null)
        {
            switch (ShopInAppGUI.type.Value)
            {
                case Shop.InAppItemType.Life:
                    storeItems.AddRange(Shop.Store.InAppLives);
                    break;
                case Shop.InAppItemType.Coin:
                    storeItems.AddRange(Shop.Store.InAppCoins);
                    break;
                case Shop.InAppItemType.Token:
                    storeItems.AddRange(Shop.Store.InAppTokens);
                    break;
            }
        }
        // if we have no selected index then show all
        else
        {
            storeItems.AddRange(Shop.Store.InAppLives);
            storeItems.AddRange(Shop.Store.InAppTokens);
            storeItems.AddRange(Shop.Store.InAppCoins);
        }


        // skip those that hit the "HideAfterPurchase" features
        storeItems.RemoveAll(s => s.HideAfterPurchase && Inventory.PurchasedItems.Contains(i => i.ItemID == s.ID));

        SRect.Setup();
        SRect.Fill = ItemCopy;
        for (int i = 0; i < storeItems.Count; i++)
            SRect.AddElement(storeItems[i]);
        SRect.Finish();
    }

    public void Refresh(Shop.InAppItemType iType)
    {
        Refresh();
        // If no entry has this type, FindLast returns null and the selected index is normally -1.
        var item = storeItems.FindLast(s => s.ConsumableType == iType);
        SRect.SelectedLastIndex = storeItems.IndexOf(item);
    }

    /// <summary>
    /// Filled by Refresh and read by the type overload, so that overload depends on Refresh running
    /// first.
    /// </summary>
    List<Shop.Item> storeItems;

    public void ItemCopy(object from, Component to)
    {
        Shop.Item item = (Shop.Item)from;
        InAppSwitcherItemGUI copy = to.GetComponent<InAppSwitcherItemGUI>();

        copy.Setup(item, 0, this);
    }
}
