    
/// <summary>
/// The warn flag shows only when no repair is running and Inventory.DamagedItems is not empty.
/// </summary>
public class ShopBaseRepairElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn
    {
        get
        {
            return Repairer.CurrentRepair == null &&
                Inventory.DamagedItems.Count > 0;
        }
    }
}
