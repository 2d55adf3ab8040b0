    
/// <summary>
/// The warn flag shows when an equipment slot is empty or better armor exists. While any newly
/// purchased armor, helmet or equipment exists, the warn priority is 1 and the bubble uses the
/// new-equipment title key instead of its default text.
/// </summary>
public class ShopBaseEquipElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn
    {
        get
        {
            return Inventory.hasEmptySlot ||
                Inventory.hasBetterArmor;
        }
    }

    public override int warnPriority
    {
        get
        {
            return
                Inventory.hasNewlyPurhasedArmor ||
                Inventory.hasNewlyPurhasedHelmet ||
                Inventory.hasNewlyPurhasedEquipment ? 1 : 0;
        }
    }

    public override string warnTextKey
    {
        get
        {
            return Inventory.hasNewlyPurhasedArmor ||
                Inventory.hasNewlyPurhasedHelmet ||
                Inventory.hasNewlyPurhasedEquipment ? 
                "shop_base_newequip_title" : null;
        }
    }
}
