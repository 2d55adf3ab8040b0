/*
 * Repair shop panel that refreshes its switcher, current repair view and repair-all button
 * whenever it is shown. It starts a repair by unequipping the item first and passing along whether
 * the item had been equipped.
 */
using UnityEngine;
using UnityEngine.UI;

[RalroRo.Attributes.RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Repair")]
public class ShopRepairGUI : ShopGUI<ShopRepairGUI>
{
    public RepairSwitcherGUI Switcher;

    public CurrentRepairGUI CurrentRepair;

    public RepairAllButtonGUI RepairAllButton;

    public override void OnShow()
    {
        base.OnShow();
        Refresh();
    }

    /// <summary>
    /// The equipped state is read before UnEquip, so CurrentRepair learns whether the item was
    /// equipped before it was taken off.
    /// </summary>
    public static void StartRepair(Shop.PurchasedItem item)
    {
        bool wasEquiped = item.Equipped;

        if (item.Equipped)
        {
            Equipment.UnEquip(item);
        }

        RalroRoSingleton<ShopRepairGUI>.Instance.CurrentRepair.StartRepair(item, wasEquiped);
    }

    public static void Refresh()
    {
        RalroRoSingleton<ShopRepairGUI>.Instance.Switcher.Refresh();
        RalroRoSingleton<ShopRepairGUI>.Instance.CurrentRepair.Refresh();
        RalroRoSingleton<ShopRepairGUI>.Instance.RepairAllButton.Refresh();
    }

    public override void OnHide()
    {
        base.OnHide();
        CurrentRepair.OnHide();
    }
}
