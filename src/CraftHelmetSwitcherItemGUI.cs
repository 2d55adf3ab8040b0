/*
 * A single helmet tile in the craft carousel; Setup only puts the owned item's sprite on the icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 108,114

public class CraftHelmetSwitcherItemGUI : UIBehaviour
{
	public Image Icon;

	public static Color EquippedBackGroundColor = new Color(0.086f, 0.600f, 0.192f, 1f);
	public static Color UnequippedBackGroundColor = new Color(0.172f, 0.435f, 0.709f, 1f);
	
	public void Setup(Shop.PurchasedItem purchasedItem)
	{
		Icon.sprite = purchasedItem.Item.Sprite;
	}
}
