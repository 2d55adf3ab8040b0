/*
 * Shows durability for the armour, the helmet and the two equipment slots. Once the prefab
 * instance is ready, it moves under the default screen-space canvas, shows the current inventory
 * items and then follows Inventory's change events. OnDestroy unsubscribes from those events so a
 * destroyed instance is no longer called.
 */
using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Durability")]
public class DurabilityGUI : RalroRoSingleton<DurabilityGUI>
{
	public DurabilityGUIElement Armor;

	public DurabilityGUIElement Helmet;

	public DurabilityGUIElement Slot1;

	public DurabilityGUIElement Slot2;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();
		base.cachedTransform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
		// Initial values are set before subscribing, so the display is filled even if no change
		// event fires.
		Armor.Set(Inventory.CurrentArmor);
		Helmet.Set(Inventory.CurrentHelmet);
		Slot1.Set(Inventory.CurrentSlot1);
		Slot2.Set(Inventory.CurrentSlot2);
		Inventory.OnArmorChanged += OnArmorChanged;
		Inventory.OnHelmetChanged += OnHelmetChanged;
		Inventory.OnSlot1Changed += OnSlot1Changed;
		Inventory.OnSlot2Changed += OnSlot2Changed;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		Inventory.OnArmorChanged -= OnArmorChanged;
		Inventory.OnHelmetChanged -= OnHelmetChanged;
		Inventory.OnSlot1Changed -= OnSlot1Changed;
		Inventory.OnSlot2Changed -= OnSlot2Changed;
	}

	private void OnArmorChanged()
	{
		Armor.Set(Inventory.CurrentArmor);
	}

	private void OnHelmetChanged()
	{
		Helmet.Set(Inventory.CurrentHelmet);
	}

	private void OnSlot1Changed()
	{
		Slot1.Set(Inventory.CurrentSlot1);
	}

	private void OnSlot2Changed()
	{
		Slot2.Set(Inventory.CurrentSlot2);
	}
}
