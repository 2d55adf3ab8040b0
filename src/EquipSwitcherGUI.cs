/*
 * Fills a horizontal scroll list with the items the player can put into the chosen equipment type.
 * Setting CurrentType rebuilds the list. Refresh gathers owned items, rented items with uses left
 * and stolen items that are eligible to equip. It then feeds them to the scroll rect, which calls
 * ItemCopy to bind each item to a row.
 */
using UnityEngine;
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine.Events;

public class EquipSwitcherGUI : MonoBehaviour
{
    public UnityEngine.UI.OptimizedHorizontalScrollRect SRect;
    public EquipSwitcherItemGUI Prefab;
    public RectTransform ElementsNode;

    private List<EquipSwitcherItemGUI> items = new List<EquipSwitcherItemGUI>();

    private EquipType currentType;
    public EquipType CurrentType
    {
        get
        {
            return currentType;
        }
        set
        {
            var oldType = currentType;
            currentType = value;
            // The scroll position is reset only when the type actually changed; setting the same
            // type just rebuilds the rows.
            Refresh(oldType != currentType);
        }
    }

    // Use this for initialization
    public void Awake () {
        items.Add(Prefab);
    }

    public void Refresh(bool typeChanged = true)
    {
        List<Shop.PurchasedItem> currentItems;
        var removeItems = new List<Shop.PurchasedItem>();
        // Both slot cases, Slot1 and every other value, draw from the same equipment pool.
        // Negative items are left out of that pool.
        switch (CurrentType)
        {
            case EquipType.Helmet:
                currentItems = Inventory.Helmets;
                currentItems.AddRange(Inventory.RentedHelmets.FindAll(i => i.Rented.UsesLeft > 0));
                currentItems.AddRange(Inventory.StolenHelmets.FindAll(i => i.Stolen.EligibleToEquip));
                removeItems.Add(Inventory.CurrentHelmet);
                break;
            case EquipType.Armor:
                currentItems = Inventory.Armors;
                currentItems.AddRange(Inventory.RentedArmors.FindAll(i => i.Rented.UsesLeft > 0));
                currentItems.AddRange(Inventory.StolenArmors.FindAll(i => i.Stolen.EligibleToEquip));

                removeItems.Add(Inventory.CurrentArmor);
                break;
            case EquipType.Slot1:
                if (Inventory.CurrentSlot1 != null)
                    removeItems.Add(Inventory.CurrentSlot1);

                if (Inventory.CurrentSlot2 != null)
                    removeItems.Add(Inventory.CurrentSlot2);

                currentItems = Inventory.Equipments.FindAll(t => !t.Item.IsNegative);
                currentItems.AddRange(Inventory.RentedEquipments.FindAll(i => i.Rented.UsesLeft > 0));
                currentItems.AddRange(Inventory.StolenEquipments.FindAll(i => i.Stolen.EligibleToEquip));
                break;
            default:
                if (Inventory.CurrentSlot1 != null)
                    removeItems.Add(Inventory.CurrentSlot1);

                if (Inventory.CurrentSlot2 != null)
                    removeItems.Add(Inventory.CurrentSlot2);

                currentItems = Inventory.Equipments.FindAll(t => !t.Item.IsNegative);
                currentItems.AddRange(Inventory.RentedEquipments.FindAll(i => i.Rented.UsesLeft > 0));
                currentItems.AddRange(Inventory.StolenEquipments.FindAll(i => i.Stolen.EligibleToEquip));
                break;
        }

        if (typeChanged)
        {
            // A value of 1 puts the list back at its top, and StopMovement cancels any leftover
            // scroll momentum from the previous type.
            SRect.verticalNormalizedPosition = 1;
            SRect.StopMovement();
        }
        // The scroll rect is driven as Setup, then Fill, then one AddElement per item, then
        // Finish; Fill must be set before elements are added.
        SRect.Setup();
        SRect.Fill = ItemCopy;
        for (int i = 0; i < currentItems.Count; i++)
            SRect.AddElement(currentItems[i]);
        SRect.Finish();
    }
    /// <summary>
    /// Used as the scroll rect's fill callback. It expects a PurchasedItem as the source and a row
    /// that carries an EquipSwitcherItemGUI.
    /// </summary>
    public void ItemCopy(object from, Component to)
    {
        Shop.PurchasedItem item = (Shop.PurchasedItem)from;
        EquipSwitcherItemGUI copy = to.GetComponent<EquipSwitcherItemGUI>();

        copy.Setup(item, item.Equipped, this);
    }
}
