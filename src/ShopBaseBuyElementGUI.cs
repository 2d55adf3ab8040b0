/*
 * Shows the warn flag whenever the player can afford something in the store.
 */
using System.Linq;

    
public class ShopBaseBuyElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn
    {
        get
        {
            return Shop.Store.Instance.Items
                .Any(it => {
                    var purchasable = Inventory.PurchasedItems.Find(i => i.ItemID == it.ID);
                    var state = it.GetState(purchasable);

                    // New items are checked against their level-0 price, and upgradeable ones
                    // against the owned item's next level. Every other state counts as not
                    // affordable. Any stops at the first affordable item.
                    switch(state)
                    {
                        case Shop.ShopItemState.Locked:
                            return false;
                        case Shop.ShopItemState.New:
                            return Shop.Store.HasEnoughtCurrency(it.GetLevel(0).Price);
                        case Shop.ShopItemState.Upgradeable:
                            return Shop.Store.HasEnoughtCurrency(purchasable.NextLevel.Price);
                        default:
                            return false;
                    }
                });
        }
    }
}
