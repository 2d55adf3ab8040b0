/*
 * Shows one shop entry in the buy switcher: its icon, title, stars, price, description, lock,
 * "new" badge and buy button. Setup and SetupRent store the catalogue item, the owned copy if
 * there is one, and the parent switcher, then assign the state property, whose setter repaints
 * every widget for that state. Pressing the entry opens a description popup whose callback
 * reapplies the last state and advances this entry's tutorial step 2. OnBuyButton rents or buys
 * through ShopBuyGUI, depending on the switcher's current panel type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using System.Collections.Generic;

#pragma warning disable 108,114

public class BuySwitcherItemGUI : RalroRoBehaviour, IPointerDownHandler
{
	public Image Icon;
	public Image BackGround;
	public Image Lock;
	public Text Level;
	public ImageGroup Stars;
	public Text Title;
	public RalroRoText Description;
	public RalroRoText Price;
	public Image EquipedCheck;
	public Text EquipedText;
	public Text BuyButtonText;
	public Button BuyButton;
	public Image New;
	public EnchantsGroup Enchants;
	public TutorialSequenceElement currentTutorialSequenceElement;
	/// <summary>
	/// Last value given to the state setter, kept so the popup callback can repaint with it.
	/// </summary>
	public Shop.ShopItemState m_state;

	private Shop.Item item;
	/// <summary>
	/// Null when the player owns no copy of the item.
	/// </summary>
	private Shop.PurchasedItem purchasedItem;
	private BuySwitcherGUI switcher;

	/// <summary>
	/// Background for the Upgradeable and Maxed states; the unequipped colour below is used for New
	/// and Rent.
	/// </summary>
	public static Color EquippedBackGroundColor = new Color(0.086f, 0.600f, 0.192f, 1f);
	public static Color UnequippedBackGroundColor = new Color(0.172f, 0.435f, 0.709f, 1f);

	public void OnPointerDown(PointerEventData eventData)
	{
		if (purchasedItem != null)
		{
			// The owned copy is passed paired with true; the callback does the same work as the
			// unowned branch below.
			DescriptionGUI.TryToOpen(eventData, new KeyValuePair<Shop.PurchasedItem, bool>(purchasedItem, true), delegate
			{
				// Reapplying the stored state repaints the widgets after the popup closes.
				state = m_state;
				if (currentTutorialSequenceElement && currentTutorialSequenceElement.Step == 2)
				{
					currentTutorialSequenceElement.Complete();
					// Rebuilding runs the tutorial setup again, so the icon gets a fresh tutorial
					// element.
					SetupinventoryItem(item, purchasedItem, switcher);
				}
			});
		}
		else
		{
			DescriptionGUI.TryToOpen(eventData, item, delegate
			{
				state = m_state;
				if (currentTutorialSequenceElement && currentTutorialSequenceElement.Step == 2)
				{
					currentTutorialSequenceElement.Complete();
					SetupinventoryItem(item, purchasedItem, switcher);
				}
			});
		}
	}

	/// <summary>
	/// Write-only. Every case needs item set; Rent, Upgradeable and Maxed also dereference
	/// purchasedItem, so it must not be null for them.
	/// </summary>
	public Shop.ShopItemState state
	{
		set
		{
			m_state = value;
			switch (value)
			{
				case Shop.ShopItemState.Locked:
					// Stars appear only for items with more than one upgrade level: with 3 levels
					// and an owned copy at level 1, that gives Capacity 3 and Count 1, and with no
					// copy Count is -1.
					if (item.UpgradeLevelCount > 1)
					{
						Stars.Capacity = item.UpgradeLevelCount;
						Stars.Count = purchasedItem != null ? purchasedItem.Level : -1;
					}
					else
					{
						Stars.Capacity = 0;
					}
					
					BuyButton.gameObject.SetActive(false);
					BuyButtonText.text = null;
					BackGround.color = Color.gray.SetAlpha(0.8f);
					Price.text = string.Empty;
					Description.text = item.GetLockedShopDescription().Value;
					Price.gameObject.SetActive(false);	
					Lock.enabled = true;
					New.gameObject.SetActive(false);
					break;
				case Shop.ShopItemState.New:
					if (item.UpgradeLevelCount > 1)
					{
						Stars.Capacity = item.UpgradeLevelCount;
						Stars.Count = -1;
					}
					else
					{
						Stars.Capacity = 0;
					}
					
					BuyButton.gameObject.SetActive(true);
					BuyButtonText.text = LanguageManager.Get("shop_button_buy");
					BackGround.color = UnequippedBackGroundColor.SetAlpha(0.8f);
					Description.text = item.Description.Value;
					// Level 0 is the price of the first purchase, which matches the level
					// OnBuyButton requests when nothing is owned.
					Price.text = item.GetLevel(0).Price.TagFormattedPrice;
					Price.gameObject.SetActive(true);
					Lock.enabled = false;
					// The badge stays until the item's ID string is in the seen list; rented
					// entries are keyed by the copy's UUID instead.
					bool newValue = !BrisabexData.Instance.SeenItemsDescriptions.Contains(item.ID.ToString());
					New.gameObject.SetActive(newValue);
					break;
				case Shop.ShopItemState.Rent:
					BuyButton.gameObject.SetActive(true);
					BuyButtonText.text = LanguageManager.Get("shop_button_rent");
					BackGround.color = UnequippedBackGroundColor.SetAlpha(0.8f);
					Price.text = purchasedItem.CurrentLevel.Rentable.price.TagFormattedPrice;
					Price.gameObject.SetActive(true);
					Description.text = item.Description.Value;
					Lock.enabled = false;
					newValue = !BrisabexData.Instance.SeenItemsDescriptions.Contains(purchasedItem.UUID);
					New.gameObject.SetActive(newValue);

					break;
				case Shop.ShopItemState.Upgradeable:
					if (purchasedItem.UpgradeLevelCount > 1)
					{
						Stars.Capacity = purchasedItem.UpgradeLevelCount;
						Stars.Count = purchasedItem.Level;
					}
					else
					{
						Stars.Capacity = 0;
					}

					BuyButton.gameObject.SetActive(true);
					BuyButtonText.text = LanguageManager.Get("shop_button_upgrade");
					BackGround.color = EquippedBackGroundColor.SetAlpha(0.8f);
					// Upgrading buys the next level, so its price is shown here.
					Price.text = purchasedItem.NextLevel.Price.TagFormattedPrice;
					Description.text = item.GetShopDescription(purchasedItem.Level).Value;
					Price.gameObject.SetActive(true);
					Lock.enabled = false;
					New.gameObject.SetActive(false);
					break;
				case Shop.ShopItemState.Maxed:
					if (purchasedItem.UpgradeLevelCount > 1)
					{
						Stars.Capacity = purchasedItem.UpgradeLevelCount;
						Stars.Count = purchasedItem.Level;
					}
					else
					{
						Stars.Capacity = 0;
					}
					BuyButton.gameObject.SetActive(false);
					BuyButtonText.text = null;
					BackGround.color = EquippedBackGroundColor.SetAlpha(0.8f);
					Price.gameObject.SetActive(false);
					Lock.enabled = false;
					Description.text = item.GetShopDescription(purchasedItem.Level).Value;
					New.gameObject.SetActive(false);
					break;
			}
		}
	}

	public void Setup(Shop.Item item, BuySwitcherGUI switcher, ShopBuyGUI.BuyPanelType panelType)
	{
		// Find yields null when no owned copy matches, and GetState then picks the state for an
		// unowned item.
		SetupinventoryItem(item, Inventory.PurchasedItems.Find(i => i.ItemID == item.ID), switcher);
	}

	public void SetupRent(Shop.PurchasedItem fromItem, BuySwitcherGUI buySwitcherGUI, ShopBuyGUI.BuyPanelType currentType)
	{
		// The catalogue item is taken from the owned copy, so no item is passed.
		SetupRentItem(null, fromItem, buySwitcherGUI);
	}

	private void SetupRentItem(Shop.Item item, Shop.PurchasedItem purchasedItem, BuySwitcherGUI switcher)
	{
		this.purchasedItem = purchasedItem;
		this.item = purchasedItem.Item;

		Icon.sprite = this.item.Sprite;
		Title.text = this.item.Name.Value;
		Description.text = this.item.Description.Value;
		this.switcher = switcher;

		// The Rent case leaves Stars alone, so they are set after it.
		state = Shop.ShopItemState.Rent;
		
		if (this.item.LevelCount > 1)
		{
			Stars.Capacity = this.item.LevelCount;
			Stars.Count = purchasedItem.Level;
		}
		
		Enchants.Set(purchasedItem, null);
	}
	
	private void SetupinventoryItem(Shop.Item item, Shop.PurchasedItem purchasedItem, BuySwitcherGUI switcher)
	{
		this.purchasedItem = purchasedItem;
		this.item = item;

		Icon.sprite = item.Sprite;
		Title.text = item.Name.Value;
		this.switcher = switcher;

		// GetState picks which branch of the state setter repaints the entry.
		state = item.GetState(purchasedItem);
		
		// Removing the previous element first keeps repeated setups from stacking tutorial
		// elements on the icon.
		var oldTut = Icon.GetComponent<TutorialSequenceElement>();
		Destroy(oldTut);
		// Only the item with this ID gets tutorial sequence 0: step 2 on the icon and step 3 on
		// the buy button.
		if (item.ID == 8)
		{
			currentTutorialSequenceElement = Icon.gameObject.AddComponent<TutorialSequenceElement>();
			currentTutorialSequenceElement.Step = 2;
			currentTutorialSequenceElement.SequenceID = 0;
			currentTutorialSequenceElement.Text = new LanguageKey("tutorial_shop_hint_3");
			
			var tut2 = BuyButton.gameObject.AddComponent<TutorialSequenceElement>();
			tut2.Step = 3;	
			tut2.SequenceID = 0;
			tut2.Text = new LanguageKey("tutorial_shop_hint_4");
		}
		
		Enchants.Set(purchasedItem, item);
	}

	public void OnEquipButton()
	{
	}

	public void OnBuyButton()
	{
		// Otherwise buys level 0 when unowned, or the next level: a copy at level 2 buys level 3.
		if(switcher.CurrentType == ShopBuyGUI.BuyPanelType.Rent)
		{
			ShopBuyGUI.Rent(purchasedItem);
		}
		else
		{
			ShopBuyGUI.Buy(item, purchasedItem == null ? 0 : purchasedItem.Level + 1);
			if (currentTutorialSequenceElement && currentTutorialSequenceElement.Step == 3)
			{
				currentTutorialSequenceElement.Complete();
				SetupinventoryItem(item, purchasedItem, switcher);
			}
		}
	}
}
