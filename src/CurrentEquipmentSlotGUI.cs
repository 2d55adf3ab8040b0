/*
 * Equipment slot that shows an owned item's icon or an empty label. Base clicks go to OnSelect and
 * Unequip clicks go to OnUnequip; the owner subscribes to these events. A press opens the item's
 * description, or EmptyDescription when the slot is empty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 108,114

public class CurrentEquipmentSlotGUI : MonoBehaviour, IPointerDownHandler
{

	/// <summary>
	/// Starting with empty handlers lets the events be invoked with no subscribers without a null
	/// reference.
	/// </summary>
	public event Action OnUnequip = () => { };
	public event Action OnSelect = () => { };
	public Button Base;
	public Image Icon;
	public Text Empty;
	public Button Unequip;
	private Shop.PurchasedItem item;

	public LanguageKey EmptyDescription;

	public void Start()
	{
		Base.onClick.AddListener(OnSelectButton);
		// The unequip button is optional; this check is Unity's null test.
		if (Unequip)
		{
			Unequip.onClick.AddListener(OnUnequipButton);
		}
	}

	public void Setup(Shop.PurchasedItem equipmentUpgrades)
	{
		item = equipmentUpgrades;
		if (equipmentUpgrades == null)
		{
			Icon.enabled = false;
			Empty.enabled = true;
			if (Unequip)
			{
				Unequip.gameObject.SetActive(false);
			}
		}
		else
		{
			Icon.enabled = true;
			Empty.enabled= false;
			if (Unequip)
			{
				Unequip.gameObject.SetActive(true);
			}

			Icon.sprite = equipmentUpgrades.Item.Sprite;
		}
	}

	public void OnUnequipButton()
	{
		OnUnequip();
	}

	public void OnSelectButton()
	{
		OnSelect();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Both are cast to object so that ?? can pick between two unrelated types.
		DescriptionGUI.TryToOpen(eventData, (object) item ?? (object) EmptyDescription);
	}
}
