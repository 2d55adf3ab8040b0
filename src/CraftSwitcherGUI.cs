/*
 * Vertical list of the owned enchantments. It uses the same pooling as the helmet carousel: the
 * prefab is row 0, new rows are cloned, row i is placed at -itemHeight × i, and surplus rows are
 * hidden. The bottom of the content node is then stretched; for example, 5 rows 80 high put
 * offsetMin.y at offsetMax.y - 400.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
#pragma warning disable 108,114

public class CraftSwitcherGUI : MonoBehaviour
{
	public ScrollRect SRect;
	public CraftSwitcherItemGUI Prefab;
	public RectTransform ElementsNode;
	private List<Shop.PurchasedItem> purchasedItems;
	private List<CraftSwitcherItemGUI> items = new List<CraftSwitcherItemGUI>();

	public void Refresh()
	{
		if(!items.Contains(Prefab))
			items.Add(Prefab);

		float itemHeight = Prefab.GetComponent<RectTransform>().rect.height;
		purchasedItems = Inventory.Enchancements;

		for (int i = 0; i < purchasedItems.Count; i++)
		{
			CraftSwitcherItemGUI item;
			if (items.Count == i)
			{
				item = Instantiate(Prefab);
				item.GetComponent<RectTransform>().SetParent(ElementsNode, false);

				items.Add(item);
			}
			else
			{
				item = items[i];

				item.cachedGameObject.SetActive(true);
			}

			item.GetComponent<RectTransform>().localPosition = item.GetComponent<RectTransform>().localPosition.SetY(-itemHeight*i);

			item.Setup(purchasedItems[i]);
		}

		for (int i = purchasedItems.Count; i < items.Count; i++)
		{
			items[i].cachedGameObject.SetActive(false);
		}

		ElementsNode.offsetMin = ElementsNode.offsetMin.SetY(ElementsNode.offsetMax.y + -itemHeight * purchasedItems.Count);
	}
}
