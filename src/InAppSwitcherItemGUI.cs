/*
 * One row of the in-app store that shows an item's quantity, price, colour and any special offer.
 * It is greyed out when the purchase is already in effect. Setup binds the row to an item at a
 * given level and keeps the price label updated through the level's price change callback. The buy
 * button and pointer-down hand the item to ShopInAppGUI and DescriptionGUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class InAppSwitcherItemGUI : RalroRoBehaviour, IPointerDownHandler
{
    public Image Icon;
    public Image BackGround;
    public Text Qunatity;
    public Text SpecialQunatity;
    public Text Title;
    public UnityEngine.UI.RalroRoText Price;
    public Image SpecialOffer;
    public Image SpecialOfferQuantity;
    public Image Purchased;
    public Text PurchasedText;
    public Text SpecialOfferText;
    public Button PriceButton;

    Shop.Item currentItem;
    Shop.ItemUpgrade currentItemLevel;

    /// <summary>
    /// One colour for each InAppItemType, looked up by the enum's integer value, so the list order
    /// must match the enum order.
    /// </summary>
    [EnumList(typeof(Shop.InAppItemType))]
    public ColorList Colors;

    public void Setup(Shop.Item item, int level, InAppSwitcherGUI switcher)
    {
        currentItem = item;
        currentItemLevel = item.GetLevel(level);

        Qunatity.text = item.Quantity.ToCoinFormattedString();
        // Assigning a new empty delegate drops any handler an earlier Setup attached to this price
        // before this row's handler is added.
        currentItemLevel.UpgradePrice.OnChange = () => { };
        currentItemLevel.UpgradePrice.OnChange += () =>
        {
            Price.text = currentItemLevel.Price.TagFormattedPrice;
        };

        Price.text = currentItemLevel.Price.TagFormattedPrice;

        bool bought = false;

        // An item counts as already bought when it is non-consumable and listed among the
        // always-on items, or when it is a consumable life and infinite hearts are owned.
        if (item.NonConsumable && BrisabexData.Instance.AlwaysOnItems.Contains(i => i.ItemID == item.ID))
            bought = true;
        if (!item.NonConsumable && item.ConsumableType == Shop.InAppItemType.Life && Inventory.hasInfiniteHearts)
            bought = true;

        Purchased.enabled = bought;
        PurchasedText.enabled = bought;

        var offer = SpecialOfferManager.Get(currentItem.ID);
        SpecialOffer.gameObject.SetActive(offer != null && !bought);
        SpecialOfferQuantity.gameObject.SetActive(offer != null && !bought);

        if (offer != null && !bought)
        {
            SpecialOfferText.text = offer.Label.Value;
            if (offer.Type == Shop.SpecialOfferType.MoreQuantity)
                SpecialQunatity.text = LanguageManager.Get("special_offer_bonusquantity", offer.Amount);
            else if (offer.Type == Shop.SpecialOfferType.ReducePrice)
            {
                // The discount is shown as a percentage of the upgrade price: an amount of 20
                // against a price of 80 gives 25.
                var percent = (((float)offer.Amount) / currentItemLevel.UpgradePrice.Amount) * 100;
                SpecialQunatity.text = LanguageManager.Get("special_offer_reduceprice", (int)percent);
            }
        }

        PriceButton.gameObject.SetActive(!bought);
        // Bought items are drawn at half opacity, and their price button is hidden.
        Icon.color = Color.white.SetAlpha(bought ? 0.5f : 1f);
        Icon.sprite = item.Sprite;
        BackGround.color = Colors[(int)item.ConsumableType];
        Title.text = item.Name.Value;
    }

    public void OnBuyButton()
    {
        ShopInAppGUI.Buy(currentItem, 0);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        DescriptionGUI.TryToOpen(eventData, currentItem);
    }
}
