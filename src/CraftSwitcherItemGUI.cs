/*
 * One row for an owned enchant, showing its icon, name, description and star level. The upgrade
 * button and next-level price appear only while a next level exists. Craft hands the enchant to
 * ShopCraftGUI; upgrade tries to buy the next level, and on success refreshes the whole craft
 * screen, while a lack of currency shows a notification. Pressing the row opens its description.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 108,114

public class CraftSwitcherItemGUI : RalroRoBehaviour, IPointerDownHandler
{
	public Image Icon;
	public Image BackGround;
	public Text Title;
	public Text Description;
	public Button CraftButton;
	public Button UpgradeButton;
	public RalroRoText UpgradePrice;
	public ImageGroup Stars;
	private Shop.PurchasedItem purchasedItem;

	public static Color EquippedBackGroundColor = new Color(0.086f, 0.600f, 0.192f, 1f);
	public static Color UnequippedBackGroundColor = new Color(0.172f, 0.435f, 0.709f, 1f);
	
	public void Setup(Shop.PurchasedItem purchasedItem)
	{
		this.purchasedItem = purchasedItem;

		Icon.sprite = purchasedItem.Item.Sprite;
		Title.text = purchasedItem.Item.Name.Value;
		Description.text = purchasedItem.Item.Description.Value;
		Stars.Capacity = purchasedItem.Item.UpgradeLevelCount;
		Stars.Count = purchasedItem != null ? purchasedItem.Level : -1;

		if (purchasedItem.HasNextLevel)
		{
			UpgradeButton.gameObject.SetActive(true);
			UpgradePrice.gameObject.SetActive(true);
			UpgradePrice.text = purchasedItem.NextLevel.Price.TagFormattedPrice;
		}
		else
		{
			UpgradeButton.gameObject.SetActive(false);
			UpgradePrice.gameObject.SetActive(false);
		}
	}

	public void OnCraftButton()
	{
		ShopCraftGUI.Craft(purchasedItem);
	}

	public void OnUpgradeButton()
	{
		// An enchant at level 1 requests level 2.
		Shop.Store.TryToPurchase(purchasedItem.Item, purchasedItem.Level + 1, OnSuccess, OnFailNotEnoughCurrency);
	}

	private static void OnSuccess(Shop.PurchasedItem obj)
	{
		ShopNotificationGUI.OnPurchaseSuccess();
		// The refresh rebuilds the rows, so this row shows its new level and price.
		ShopCraftGUI.Refresh();
	}
	
	private static void OnFailNotEnoughCurrency(Shop.Currency obj)
	{
		ShopNotificationGUI.OnFailNotEnoughCurrency(obj);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		DescriptionGUI.TryToOpen(eventData, purchasedItem);
	}
}
