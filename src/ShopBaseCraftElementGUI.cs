/*
 * Warns when at least one enhancement is owned and some helmet has an empty socket.
 */
using System.Linq;

    
public class ShopBaseCraftElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn
    {
        get
        {
            return Inventory.Enchancements.Count > 0 &&
                Inventory.Helmets.Any(h => h.HasEmptySocket);
        }
    }
}
