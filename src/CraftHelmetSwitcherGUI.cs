/*
 * Horizontal carousel of the owned helmets on the craft screen. Refresh reuses pooled views (the
 * prefab itself is the first), places the view for index i at itemWidth × i, hides the surplus
 * views, widens the content node and clamps the selection. It then tells ShopCraftGUI which helmet
 * is current. The arrow buttons step the selected index, move the scroll rect and refresh the
 * craft screen. OnEnable selects the helmet currently worn, or index 0 if none matches.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

#pragma warning disable 108,114

public class CraftHelmetSwitcherGUI : MonoBehaviour, IPointerDownHandler
{
	public ClippingScrollRect SRect;
	public CraftHelmetSwitcherItemGUI Prefab;
	public RectTransform ElementsNode;
	private float itemWidth;
	private LoopingIndex SelectedHelmetIndex;
	private List<Shop.PurchasedItem> purchasedItems;
	private List<CraftHelmetSwitcherItemGUI> items = new List<CraftHelmetSwitcherItemGUI>();
	public Button LeftButton;
	public Button RightButton;

	public void OnPointerDown(PointerEventData eventData)
	{
		DescriptionGUI.TryToOpen(eventData, purchasedItems[SelectedHelmetIndex]);
	}

	public void OnEnable()
	{
		SelectedHelmetIndex.Set(Inventory.Helmets.FindIndexOr(p => p == Inventory.CurrentHelmet, 0));
	}

	public void Refresh()
	{
		// The prefab instance doubles as view 0, so clones are only made for index 1 and up.
		if(!items.Contains(Prefab))
			items.Add(Prefab);

		itemWidth = Prefab.GetComponent<RectTransform>().rect.width;

		purchasedItems = Inventory.Helmets;

		SelectedHelmetIndex.Capacity = purchasedItems.Count;
		// Clamps after the list shrinks: with index 2 selected and only 2 helmets left, the index
		// becomes 1.
		if(SelectedHelmetIndex >= purchasedItems.Count)
		{
			SelectedHelmetIndex.Set(purchasedItems.Count - 1);
			SRect.SelectedIndex = SelectedHelmetIndex;
		}

		// The arrows are hidden when there is at most one helmet.
		LeftButton.gameObject.SetActive(SelectedHelmetIndex.Capacity > 1);
		RightButton.gameObject.SetActive(SelectedHelmetIndex.Capacity > 1);

		for (int i = 0; i < purchasedItems.Count; i++)
		{
			CraftHelmetSwitcherItemGUI item;
			// The pool grows by one view per index, so a count equal to i means this index has no
			// view yet.
			if (items.Count == i)
			{
				item = Instantiate(Prefab);
				item.GetComponent<RectTransform>().SetParent(ElementsNode, false);

				items.Add(item);
			}
			else
			{
				item = items[i];
				item.gameObject.SetActive(true);
			}

			item.GetComponent<RectTransform>().localPosition = item.GetComponent<RectTransform>().localPosition.SetX(itemWidth * i);

			item.Setup(purchasedItems[i]);
		}

		for (int i = purchasedItems.Count; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}

		// With 4 helmets 100 wide, the right edge ends up 400 past the left edge.
		ElementsNode.offsetMax = ElementsNode.offsetMax.SetX(ElementsNode.offsetMin.x + itemWidth * purchasedItems.Count);
		// Expects at least one helmet, since it indexes the list with the selection.
		ShopCraftGUI.ChangeHelmet(purchasedItems[SelectedHelmetIndex]);
		SRect.SelectedIndex = SelectedHelmetIndex;
	}

	public void OnLeftButton()
	{
		SelectedHelmetIndex.Previous();
		SRect.SelectedIndex = SelectedHelmetIndex;
		ShopCraftGUI.Refresh();
	}

	public void OnRightButton()
	{
		SelectedHelmetIndex.Next();
		SRect.SelectedIndex = SelectedHelmetIndex;
		ShopCraftGUI.Refresh();
	}
}
