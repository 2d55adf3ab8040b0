using RalroRo.Attributes;
using Shop;

/// <summary>
/// The equip tab: the helmet, the armor and the two equipment slots the knight takes into a
/// level, and below them the owned, rented and stolen gear that fits the selected slot. A tap on
/// a slot lists what fits it; a tap on an item puts it on or takes it off.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Equip")]
public class ShopEquipGUI : ShopGUI<ShopEquipGUI>
{
    public EquipSwitcherGUI Switcher;
    public CurrentEquipmentSlotGUI HelmetSlot;
    public CurrentEquipmentSlotGUI ArmorSlot;
    public CurrentEquipmentSlotGUI Slot1;
    public CurrentEquipmentSlotGUI Slot2;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        HelmetSlot.OnSelect += () => Select(EquipType.Helmet);
        ArmorSlot.OnSelect += () => Select(EquipType.Armor);
        Slot1.OnSelect += () => Select(EquipType.Slot1);
        Slot2.OnSelect += () => Select(EquipType.Slot2);

        Slot1.OnUnequip += () =>
        {
            if (Inventory.CurrentSlot1 != null)
            {
                UnEquip(Inventory.CurrentSlot1);
            }
        };
        Slot2.OnUnequip += () =>
        {
            if (Inventory.CurrentSlot2 != null)
            {
                UnEquip(Inventory.CurrentSlot2);
            }
        };
    }

    public override void OnShow()
    {
        base.OnShow();
        Refresh(true);
    }

    /// <summary>
    /// Once the player has seen this tab the newly bought gear is no longer new.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        Inventory.ResetNewItems();
        Store.Save();
    }

    public void Select(EquipType type)
    {
        Switcher.CurrentType = type;
        Refresh(false);
    }

    public static void Refresh(bool typeChanged = false)
    {
        ShopEquipGUI panel = RalroRoSingleton<ShopEquipGUI>.Instance;
        panel.HelmetSlot.Setup(Inventory.CurrentHelmet);
        panel.ArmorSlot.Setup(Inventory.CurrentArmor);
        panel.Slot1.Setup(Inventory.CurrentSlot1);
        panel.Slot2.Setup(Inventory.CurrentSlot2);
        panel.Switcher.Refresh(typeChanged);
    }

    /// <summary>
    /// A helmet or an armor replaces the worn one. Equipment goes into the selected slot (moved
    /// out of the other slot if it was there), or, with no slot selected, into the first free one.
    /// </summary>
    public static void Equip(PurchasedItem item, EquipType type)
    {
        if (item.Item.Type == ItemType.Equipment && type == EquipType.Slot1)
        {
            if (Inventory.CurrentSlot2 == item)
            {
                Inventory.CurrentSlot2 = null;
            }
            Inventory.CurrentSlot1 = item;
        }
        else if (item.Item.Type == ItemType.Equipment && type == EquipType.Slot2)
        {
            if (Inventory.CurrentSlot1 == item)
            {
                Inventory.CurrentSlot1 = null;
            }
            Inventory.CurrentSlot2 = item;
        }
        else
        {
            Equipment.Equip(item);
        }

        item.NewlyPurchased = false;
        Store.Save();
        Refresh();
    }

    /// <summary>
    /// Equipment leaves its slot empty; a helmet or an armor is replaced by the best other one.
    /// </summary>
    public static void UnEquip(PurchasedItem item)
    {
        Equipment.UnEquip(item);
        Store.Save();
        Refresh();
    }
}
