/*
 * Pickup variant for helmets. It spawns only if the inventory lacks the helmet whose ID is in
 * Pickups[0], and it resolves its items from the helmet list. On pickup it records the ID as found
 * and fires fireworks instead of applying any effect.
 */
using RalroRo.Extensions;
using System;
using U = UnityEngine;

public class PickupableItem : Pickup
{
	public override bool isEligibleToSpawn(TileMapElement element)
	{
		UnityEngine.Debug.Log("isEligibleToSpawn pickup " + !Inventory.Helmets.Contains((Shop.PurchasedItem h) => h.ItemID == element.Pickups[0], 0));
		return !Inventory.Helmets.Contains((Shop.PurchasedItem h) => h.ItemID == element.Pickups[0], 0);
	}

	public override void ApplyPickup()
	{
		BrisabexData.Instance.FoundItems.Add(this.PurchasedItem.ItemID);
		FireworksExplosion.Pop(true);
	}

	public override Shop.Item GetItem(TileMapElement element, int selected)
	{
		return Shop.Store.Helmets.Find((Shop.Item p) => p.ID == element.Pickups[selected]);
	}
}
