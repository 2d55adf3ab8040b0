/*
 * Panel for the helmet being crafted. Refresh runs the carousel first, which sets ShopCraftGUI's
 * current helmet, and then fills the slots in order: enchants, then empty slots up to SocketCount,
 * then one locked slot if there is no extra socket and fewer than 3 slots are used; any remaining
 * slots are hidden. For example, 1 enchant, 2 sockets and no extra socket give a filled, an empty
 * and a locked slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 108,114

public class CurrentCraftGUI : MonoBehaviour
{
	public Text Title;
	public CraftSlotGUI[] Slots;
	public CraftHelmetSwitcherGUI HelmetSwitcher;

	public void Refresh()
	{
		HelmetSwitcher.Refresh();
		OnHelmetChanged();
	}

	public void OnCraft(int slot)
	{
		Slots[slot].OnCraft();
	}

	public void OnHelmetChanged()
	{
		Title.text = ShopCraftGUI.Instance.CurrentItem.Item.Name.Value;

		int i = 0;
		for (; i < ShopCraftGUI.Instance.CurrentItem.EnchantsID.Count; i++)
		{
			Slots[i].Setup( ShopCraftGUI.Instance.CurrentItem.EnchantsID[i]);
		}
		
		for (; i < ShopCraftGUI.Instance.CurrentItem.SocketCount; i++)
		{
			Slots[i].Setup(null);
		}

		if (!ShopCraftGUI.Instance.CurrentItem.HasExtraSocket && i < 3)
		{
			Slots[i].Locked = true;

			// The warning is shown once per time the flag is set, anchored to the locked slot
			// through the canvas camera.
			if (ShopCraftGUI.Instance.showWarning)
			{
				var cam = GetComponentInParent<Canvas>().worldCamera;
				Vector2 pos = cam.WorldToViewportPoint(Slots[i].transform.position);

				DescriptionGUI.Open(pos, DescriptionGUI.DismissType.NextDown, LanguageManager.Get("craft_unlock_warning"));
				ShopCraftGUI.Instance.showWarning = false;
			}

			
			// Moves past the locked slot so the last loop does not hide it.
			i++;
		}

		for (; i < Slots.Length; i++)
		{
			Slots[i].gameObject.SetActive(false);
		}
	}
}
