/*
 * A button that pays for repairing every damaged item in one token purchase. Refresh shows the
 * total cost and shows the button only when a bulk repair makes sense. On a successful purchase
 * all items are repaired and the repair screen is refreshed.
 */
using UnityEngine;
using Shop;
using RalroRo.Helpers;
using UnityEngine.UI;


public class RepairAllButtonGUI : MonoBehaviour
{
    public Text Text;
    public void Refresh()
    {
        // The label is the sum of every damaged item's repair price, priced in tokens; prices of
        // 30 and 50 show 80.
        Text.text = new Price { Amount = Inventory.DamagedItems.Sum(item => item.RepairPrice.Amount), Type = Currency.Token }.TagFormattedPrice;
        // With no repair running, one damaged item is enough to show the button; with a repair
        // running, at least two are needed.
        gameObject.SetActive((Repairer.CurrentRepair == null && Inventory.DamagedItems.Count > 0) ||
                             (Repairer.CurrentRepair != null && Inventory.DamagedItems.Count > 1));
    }

    public void OnButton()
    {
        // The cost is worked out again at press time, so it follows the damaged items at that
        // moment rather than the label.
        int totalCost = Inventory.DamagedItems.Sum(item => item.RepairPrice.Amount);

        Price price = new Price { Amount = totalCost, Type = Currency.Token };
        Store.TryToPurchase(price, OnSuccess, OnFail);
    }

    void OnSuccess()
    {
        Repairer.RepairAllItem();
        ShopRepairGUI.Refresh();
    }

    void OnFail(Currency currency)
    {
        ShopNotificationGUI.OnFailNotEnoughCurrency(currency);
    }
}
