/*
 * Renders one bag slot from a bugaboo search. While the search is unfinished, the slot shows
 * placeholder icons and the bag's price or a free label. Once it is finished, the slot shows the
 * real reward with a claim button, a claimed mark or an empty text, depending on the claim type. A
 * pointer press opens a description for the bag last passed to Set. PriceGUI fills a text and an
 * icon from an item's current price or a Price; given a plain string, it hides the icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BugabooBagGUI : MonoBehaviour, IPointerDownHandler
{
    public Text ButtonText;
    public Text ClaimedText;
    public Button button;
    public GameObject Icons;
    public ItemGUI Reward;
    public Image Purchased;

    public void OnPointerDown(PointerEventData eventData)
    {
        // cachedBag is whatever Set stored last, and stays unset until Set has run.
        DescriptionGUI.TryToOpen(eventData, cachedBag);
    }

    private Shop.BugabooStealActionBag cachedBag;

    public void Set(bool claimable, Shop.BugabooStealActionBag bag, int bagindex)
    {
        cachedBag = bag;

        Reward.gameObject.SetActive(true);
        Icons.gameObject.SetActive(false);

        // The real reward is revealed only once the search is finished; before that, HideContent
        // shows the covered bag.
        if (Inventory.CurrentBugabooSearch.Type == BugabooTimerGUI.BugabooSearchType.Finished)
        {
            object iReward = bag.Reward;
            // The reward's runtime type follows RType: a Shop.Price for currency, and a
            // Shop.PurchasedItem for item and random-grade bags. Any other type leaves the reward
            // display as it was.
            switch ((Shop.RewardType)bag.RType)
            {
                case Shop.RewardType.Currency:
                    // The sprite key is "bugaboo_" joined with the price type name.
                    Reward.Set(LanguageManager.GetSprite("bugaboo_" + ((Shop.Price)iReward).Type), ((Shop.Price)iReward).Amount.ToString());
                    break;
                case Shop.RewardType.Item:
                case Shop.RewardType.RandomGrade:
                    Reward.Set((Shop.PurchasedItem)iReward);
                    break;
            }

            switch (bag.ClaimType)
            {
                case Shop.BugabooRewardClaimType.Free:
                    Purchased.enabled = false;
                    button.gameObject.SetActive(true);
                    ButtonText.text = "Claim";
                    ClaimedText.enabled = false;
                    break;
                case Shop.BugabooRewardClaimType.Price:
                    Purchased.enabled = false;
                    button.gameObject.SetActive(true);
                    // This case needs an item reward, since the reward is cast to PurchasedItem to
                    // read its rentable price.
                    ButtonText.text = ((Shop.PurchasedItem)iReward).CurrentLevel.Rentable.price.TagFormattedPrice;
                    ClaimedText.enabled = false;
                    break;
                case Shop.BugabooRewardClaimType.Lost:
                    Purchased.enabled = false;
                    button.gameObject.SetActive(false);
                    // A lost bag hides the button and shows an empty text.
                    ClaimedText.text = string.Empty;
                    ClaimedText.enabled = true;
                    break;
                case Shop.BugabooRewardClaimType.Claimed:
                    Purchased.enabled = true;
                    button.gameObject.SetActive(false);
                    ClaimedText.text = "Claimed";
                    ClaimedText.enabled = true;
                    break;
            }
        }
        else
        {
            HideContent(bag);
        }
    }

    public void HideContent(Shop.BugabooStealActionBag bag)
    {
        // Reactivates the slot itself, then shows the placeholder icons instead of the reward.
        gameObject.SetActive(true);
        // An amount of zero or less shows the localized free label instead of a price.
        if (bag.Price.Amount > 0)
        {
            ButtonText.text = bag.Price.TagFormattedPrice;
        }
        else
        {
            ButtonText.text = LanguageManager.Get("shop_button_free");
        }
        Reward.gameObject.SetActive(false);
        Icons.gameObject.SetActive(true);
        Purchased.enabled = false;
        button.gameObject.SetActive(true);
        ClaimedText.enabled = false;
    }
}


namespace UnityEngine.UI
{
    public class PriceGUI : RalroRoBehaviour
    {
        public Text Text;
        public Image Icon;

        public void Set(Shop.PurchasedItem pItem)
        {
            // Leaves the icon's active state alone, so after the string overload has hidden it,
            // only the Price overload turns it back on.
            Text.text = pItem.CurrentLevel.Price.ToString();
            Icon.sprite = LanguageManager.GetSprite(pItem.CurrentLevel.Price.Type.ToString());
        }

        public void Set(Shop.Price price)
        {
            Icon.gameObject.SetActive(true);
            Text.text = price.Amount.ToString();
            Icon.sprite = LanguageManager.GetSprite(price.Type.ToString());
        }

        /// <summary>
        /// A plain string has no currency, so the icon is hidden.
        /// </summary>
        public void Set(string price)
        {
            Text.text = price;
            Icon.gameObject.SetActive(false);
        }
    }
}
