/*
 * One enchant slot on the helmet being crafted, in one of three modes. Locked: a grey, pulsing
 * lock, and a press offers to buy the extra-slot item at its level-0 price. Empty: a press shows
 * the empty-slot text. Filled: shows the enchant's icon and a remove button. A successful slot
 * purchase crafts the bought item and plays the unlock effect without counting a craft
 * achievement; removing an enchant plays the de-craft effect and counts Shop_Decraft.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 108,114

public class CraftSlotGUI : MonoBehaviour, IPointerDownHandler
{
	public Image Icon;
	public Image BackGround;
	public Button RemoveButton;
	public Shop.PurchasedItem pItem;

	public Sprite LockIcon;
	public Sprite BlueSprite;
	public Sprite GreySprite;
	public LanguageKey LockedDescription;
	public ParticleSystem Particle;
	public bool locked;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (locked)
		{
			// The popup is placed at the press point, converted to viewport coordinates.
			PopUpAskGUI.Open(eventData.pressEventCamera.ScreenToViewportPoint(eventData.pressPosition), LockedDescription.Value, OnYes, OnNo, ExtraSlot.GetLevel(0).Price);
		}
		else if (pItem == null)
		{
			DescriptionGUI.TryToOpen(eventData, LanguageManager.Get("shop_craft_slot_empty_description"));
		}
		else
		{
			DescriptionGUI.TryToOpen(eventData, pItem);
		}
	}

	/// <summary>
	/// The setter always shows the slot with the lock sprite; Setup then swaps in the enchant
	/// sprite or hides the icon.
	/// </summary>
	public bool Locked
	{
		get { return locked; }
		set
		{
			locked = value;
			gameObject.SetActive(true);
			Icon.enabled = true;
			Icon.sprite = LockIcon;

			if (locked)
			{
				BackGround.sprite = GreySprite;
				RemoveButton.gameObject.SetActive(false);
				Icon.GetComponent<UIPulsing>().enabled = true;
			}
			else
			{
				BackGround.sprite = BlueSprite;
				Icon.GetComponent<UIPulsing>().enabled = false;
			}
		}
	}

	public static Shop.Item ExtraSlot
	{
		// Looked up by a fixed ID on every access; null if the catalogue has no such entry.
		get { return Shop.Store.Enchancements.Find(i => i.ID == 51); }
	}
	public void Setup(Shop.PurchasedItem item)
	{
		pItem = item;
		gameObject.SetActive(true);
		Locked = false;

		if (item != null)
		{
			Icon.enabled = true;
			Icon.sprite = item.Item.Sprite;

			RemoveButton.gameObject.SetActive(true);
		}
		else
		{
			Icon.enabled = false;

			RemoveButton.gameObject.SetActive(false);
		}
	}

	public void OnRemoveButton()
	{
		// Runs before RemoveCraft so the message can name both the enchant and the current helmet.
		ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_craft_removed", pItem.Item.Name, ShopCraftGUI.Instance.CurrentItem.Item.Name));
		ShopCraftGUI.RemoveCraft(pItem);
		OnDeCraft();
	}

	private void OnYes()
	{
		Shop.Store.TryToPurchase(ExtraSlot, 0, OnSuccess, OnFailNotEnoughCurrency);
	}

	private void OnNo()
	{
		Debug.Log("cancel");
	}

	private void OnSuccess(Shop.PurchasedItem obj)
	{
		ShopCraftGUI.Craft(obj);
		// Passing true skips the craft achievement for a slot unlock.
		OnCraft(true);
		AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_Unlock_01_wav.Play();
	}

	private void OnFailNotEnoughCurrency(Shop.Currency obj)
	{
		ShopNotificationGUI.OnFailNotEnoughCurrency(obj);
	}

	public void OnCraft(bool unlock = false)
	{
		Particle.Play();
		AudioManager.Assets_Sounds_SoundSFX_PlayerSpawn_SFX_Player_Spawn_01_wav.Play();
		AudioManager.Assets_Sounds_VoiceOver_Wizard_PositiveWizardVO_BrisaBex__WizardExclamations25_wav.Play();
		if(!unlock)
			Achievements.Consume(AchievementCategoryType.Shop_Craft, 1);
	}

	public void OnDeCraft()
	{
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav.Play();
		Particle.Play();
		Achievements.Consume(AchievementCategoryType.Shop_Decraft, 1);
	}
}
