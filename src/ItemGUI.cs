/*
 * Shows an item's sprite in a small slot, with enchant icons for helmets, or an arbitrary sprite
 * with a text label. Each Set overload turns on its own widgets and turns off the other's.
 */
using UnityEngine.UI;
using UnityEngine;
using Shop;

public class ItemGUI : MonoBehaviour
{
    public EnchantsGroup enchantUI;
    public Image image;
    public Text text;
    /// <summary>
    /// An explicit item takes precedence over the purchased item's own; when both are null nothing
    /// changes.
    /// </summary>
    public void Set(PurchasedItem pItem, Item item = null)
    {
        if (item == null && pItem == null)
            return;
        item = item ?? pItem.Item;

        enchantUI.gameObject.SetActive(true);
        text.gameObject.SetActive(false);
        image.sprite = item.Sprite;
        // Only helmets show enchants; for other types the enchant group is emptied by setting its
        // capacity to zero.
        if (item.Type == ItemType.Helmet)
            enchantUI.Set(pItem, item);
        else
            enchantUI.Capacity = 0;
    }

    public void Set(Sprite sprite, string text)
    {
        this.text.gameObject.SetActive(true);
        image.sprite = sprite;
        this.text.text = text;
        enchantUI.gameObject.SetActive(false);
    }
	
}
