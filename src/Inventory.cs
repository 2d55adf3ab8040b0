/*
 * Keeps the player's item state in the shared BrisabexData.Instance store and exposes it as static
 * views: purchased, rented and stolen lists, the rent offer, and the IDs chosen for helmet, armor
 * and two equipment slots. Most properties are computed on each read by filtering those lists, so
 * results always reflect the store's current contents. The equip setters write the chosen UUID,
 * then call Equipment.RefreshSkills, then raise a slot-specific event followed by
 * OnEquipmentChanged. "Seen" tracking works by adding IDs to UnlockedItems or DamagedItemsSeen,
 * which removes items from RecentlyUnlocked and RecentlyDamaged (though equipped damaged items
 * keep being reported).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shop;
using UnityEngine;

public static class Inventory
{
	/// <summary>
	/// Each event starts with an empty handler, so raising it with no subscribers does not throw a
	/// NullReferenceException.
	/// </summary>
	public static event Action OnSaveEvent = () => { };
	public static event Action OnStolenItemsChanged = () => { };
	public static event Action OnEquipmentChanged = () => { };
	public static event Action OnItemListChanged = () => { };
	public static event Action OnArmorChanged = () => { };
	public static event Action OnHelmetChanged = () => { };
	public static event Action OnSlot1Changed = () => { };
	public static event Action OnSlot2Changed = () => { };
	
	/// <summary>
	/// These derived properties are marked to be ignored for both serializing and deserializing;
	/// their data is held in BrisabexData instead.
	/// </summary>
	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>    RentableItems
	{
		get
		{
			// Reading this getter can change state. Once the stored tick expiry has passed, the
			// offer is replaced with three new items and the expiry is pushed three hours ahead.
			// For example, a read at 12:00 UTC after expiry refills the list and sets the expiry
			// to 15:00, and reads until then return that same list.
			if (BrisabexData.Instance.RentExpirationTime < DateTime.UtcNow.Ticks)
			{
				// offer expired: wipe the rent items
				BrisabexData.Instance.AvailableRentItems = new List<PurchasedItem>();
				// then refill with new random items
				for (int i = 0; i < 3; i++)
				{
					var item = PurchasedItem.NewRentItem();
					BrisabexData.Instance.AvailableRentItems.Add(item);
				}

				// 3 hours from now
				BrisabexData.Instance.RentExpirationTime = (DateTime.UtcNow + TimeSpan.FromHours(3.0)).Ticks;
			}

			return BrisabexData.Instance.AvailableRentItems;
		}
	}

	public static List<PurchasedItem> PurchasedItems
	{
		get { return BrisabexData.Instance.PurchasedItems; }
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static BugabooStealAction    CurrentBugabooSearch
	{
		get
		{
			// This lazily creates the search object, so callers never get null even if the stored
			// value is missing or was set to null.
			if (BrisabexData.Instance.CurrentBugabooSearch == null)
			{
				BrisabexData.Instance.CurrentBugabooSearch = new BugabooStealAction();
			}

			return BrisabexData.Instance.CurrentBugabooSearch;
		}
		set { BrisabexData.Instance.CurrentBugabooSearch = value; }
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static PurchasedItem		CurrentHelmet
	{
		get
		{
			// default is first helmet
			if (string.IsNullOrEmpty(BrisabexData.Instance.CurrentHelmetID))
			{
				// An empty ID is replaced by the first purchased helmet and persisted. This needs
				// at least one purchased helmet, or the list indexer throws.
				BrisabexData.Instance.CurrentHelmetID = Helmets[0].UUID;
			}

			// The lookup goes through purchased items, then rented, then stolen. Because the
			// fallback arguments are evaluated eagerly, every read also builds the Helmets list
			// and indexes Helmets[0].
			return BrisabexData.Instance.PurchasedItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentHelmetID,
			                                                   BrisabexData.Instance.RentedItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentHelmetID,
			                                                                                            BrisabexData.Instance.StolenItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentHelmetID,
			                                                                                                                                     Helmets[0])));
		}
		set
		{
			// Passing null selects the first helmet rather than clearing the slot. The ID is
			// written before RefreshSkills and the events, so they see the new selection.
			BrisabexData.Instance.CurrentHelmetID = value == null ? Helmets[0].UUID : value.UUID;
			Equipment.RefreshSkills();
			OnHelmetChanged();
			OnEquipmentChanged();
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static PurchasedItem		CurrentArmor
	{
		get
		{
			// default is first armor
			if (string.IsNullOrEmpty(BrisabexData.Instance.CurrentArmorID))
			{
				// Armor follows the same rule as helmets: an empty ID falls back to the first
				// purchased armor, which must exist.
				BrisabexData.Instance.CurrentArmorID = Armors[0].UUID;
			}

			return BrisabexData.Instance.PurchasedItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentArmorID,
			                                                   BrisabexData.Instance.RentedItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentArmorID,
			                                                                                            BrisabexData.Instance.StolenItems.FindOr(item => item.UUID == BrisabexData.Instance.CurrentArmorID,
			                                                                                                                                     Armors[0])));
		}
		set
		{
			BrisabexData.Instance.CurrentArmorID = value == null ? Armors[0].UUID : value.UUID;
			Equipment.RefreshSkills();
			OnArmorChanged();
			OnEquipmentChanged();
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static PurchasedItem		CurrentSlot1
	{
		get
		{
			// Unlike helmet and armor, a slot can be empty, and it returns null both when no ID is
			// stored and when the ID matches no purchased, rented or stolen item.
			if (string.IsNullOrEmpty(BrisabexData.Instance.CurrentSlot1ID)) return null;

			var slot1 = BrisabexData.Instance.PurchasedItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot1ID);

			if (slot1 == null)
			{
				slot1 = BrisabexData.Instance.RentedItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot1ID) ??
				        BrisabexData.Instance.StolenItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot1ID);
			}

			return slot1;
		}
		set
		{
			// Setting null clears the slot ID instead of choosing a default.
			BrisabexData.Instance.CurrentSlot1ID = value == null ? null : value.UUID;
			Equipment.RefreshSkills();
			OnSlot1Changed();
			OnEquipmentChanged();
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static PurchasedItem		CurrentSlot2
	{
		get
		{
			if (string.IsNullOrEmpty(BrisabexData.Instance.CurrentSlot2ID)) return null;

			var slot2 = BrisabexData.Instance.PurchasedItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot2ID);

			if (slot2 == null)
			{
				slot2 = BrisabexData.Instance.RentedItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot2ID) ??
				        BrisabexData.Instance.StolenItems.Find(item => item.UUID == BrisabexData.Instance.CurrentSlot2ID);
			}

			return slot2;
		}
		set
		{
			BrisabexData.Instance.CurrentSlot2ID = value == null ? null : value.UUID;
			Equipment.RefreshSkills();
			OnSlot2Changed();
			OnEquipmentChanged();
		}
	}

	public static PurchasedItem GetPurchasedItem(string uuid)
	{
		return BrisabexData.Instance.PurchasedItems.Find(item => item.UUID == uuid);
	}

	public static PurchasedItem GetRentedItem(string uuid)
	{
		// This searches the raw AvailableRentItems list, not the RentableItems property, so a
		// lookup never triggers an offer refresh.
		return BrisabexData.Instance.RentedItems.Find(item => item.UUID == uuid) ??
				   BrisabexData.Instance.AvailableRentItems.Find(item => item.UUID == uuid);
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	Helmets
	{
		get
		{
			// Each call builds a new list from PurchasedItems, so changing the result does not
			// change the inventory.
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.Item.Type == ItemType.Helmet);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	RentedHelmets
	{
		get
		{
			return BrisabexData.Instance.RentedItems.FindAll(t => t.Item.Type == ItemType.Helmet);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	StolenHelmets
	{
		get
		{
			return BrisabexData.Instance.StolenItems.FindAll(t => t.Item.Type == ItemType.Helmet);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	Armors
	{
		get
		{
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.Item.Type == ItemType.Armor);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	RentedArmors
	{
		get
		{
			return BrisabexData.Instance.RentedItems.FindAll(t => t.Item.Type == ItemType.Armor);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	StolenArmors
	{
		get
		{
			return BrisabexData.Instance.StolenItems.FindAll(t => t.Item.Type == ItemType.Armor);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	Equipments
	{
		get
		{
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.Item.Type == ItemType.Equipment);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	RentedEquipments
	{
		get
		{
			return BrisabexData.Instance.RentedItems.FindAll(t => t.Item.Type == ItemType.Equipment);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	StolenEquipments
	{
		get
		{
			return BrisabexData.Instance.StolenItems.FindAll(t => t.Item.Type == ItemType.Equipment);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	Enchancements
	{
		get
		{
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.Item.Type == ItemType.Enchance);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	StolenEnchancements
	{
		get
		{
			return BrisabexData.Instance.StolenItems.FindAll(t => t.Item.Type == ItemType.Enchance);
		}
	}


	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	DamagedItems
	{
		get
		{
			// Any durability below full counts here. AvailableDamagedItems instead uses the
			// Damaged flag and leaves out items already under repair.
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.normalizedDurability < 1f);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem>	AvailableDamagedItems
	{
		get
		{
			return BrisabexData.Instance.PurchasedItems.FindAll(t => t.Damaged && !t.UnderRepair);
		}
	}
	#region Computed Properties
	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasEmptySlot
	{
		get
		{
			// The result is true only if a slot is free and at least two equipment items are
			// owned. For example, with Slot1 set, Slot2 empty and three equipments it is true;
			// with only one equipment it is false.
			return (CurrentSlot1 == null || CurrentSlot2 == null) && (Equipments.Count >= 2);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasBetterArmor
	{
		get
		{
			// CurrentArmor is re-evaluated for each armor compared, including its fallback lookup.
			return Armors.Any(armor => armor.LifeSlots > CurrentArmor.LifeSlots);
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasNewlyPurhasedArmor
	{
		get
		{
			// The armor that is currently worn does not count, even if it is still flagged as
			// newly purchased.
			return Armors.Any(e => e.NewlyPurchased && (CurrentArmor != e));
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasNewlyPurhasedHelmet
	{
		get
		{
			return Helmets.Any(e => e.NewlyPurchased && (CurrentHelmet != e));
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasNewlyPurhasedEquipment
	{
		get
		{
			// Equipment counts only if it is flagged new and sits in neither slot.
			return Equipments.Any(e => e.NewlyPurchased && (CurrentSlot1 != e) && (CurrentSlot2 != e));
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static bool hasInfiniteHearts
	{
		get
		{
			// The result is true when any always-on item's current level has a skill whose action
			// string is "InfiniteHearts".
			return BrisabexData.Instance.AlwaysOnItems.Any(aoi => aoi.CurrentLevel.SkillInfos.Any(si => si.SkillProperty.Action == "InfiniteHearts"));
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<Item>			RecentlyUnlocked
	{
		get
		{
			return Shop.Store.PurchaseableItems.FindAll(i => ItemUnlockedButNotSeen(i));
		}
	}
	/// <summary>
	/// An item counts as newly unlocked when its level 0 is not locked and its ID has not yet been
	/// recorded by ItemUnlockSeen.
	/// </summary>
	public static bool ItemUnlockedButNotSeen(Item item)
	{
		if (!item.GetLevel(0).Locked(item) && !BrisabexData.Instance.UnlockedItems.Contains(item.ID)) {
			return true;
		}
		return false;
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public static List<PurchasedItem> 	RecentlyDamaged
	{
		get
		{
			// Results from all three sources are joined in order: purchased, then rented, then
			// stolen.
			var purchedDamaged = BrisabexData.Instance.PurchasedItems.FindAll(i => ItemDamagedButNotSeen(i));
			purchedDamaged.AddRange(BrisabexData.Instance.RentedItems.FindAll(j => ItemDamagedButNotSeen(j)));
			purchedDamaged.AddRange(BrisabexData.Instance.StolenItems.FindAll(j => ItemDamagedButNotSeen(j)));
			return purchedDamaged;
		}
	}

	public static bool ItemDamagedButNotSeen(PurchasedItem item)
	{
		// An item qualifies if it is badly damaged and not under repair, a rental with no uses
		// left, or a stolen item no longer eligible to equip.
		if ((item.BadlyDamaged && !item.UnderRepair) ||
		    (item.Rented && item.Rented.UsesLeft <= 0) ||
		    (item.Stolen && !item.Stolen.EligibleToEquip))
		{
			// Equipped items keep reporting even after being marked seen, so an unusable item that
			// is still worn stays visible.
			if (!BrisabexData.Instance.DamagedItemsSeen.Contains(item.UUID) || item.Equipped)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	public static void			ItemListChanged()
	{
		// The event can only be raised inside this class, so other code uses this method to raise
		// it.
		OnItemListChanged();
	}

	public static void			ItemUnlockSeen(Item item)
	{
		BrisabexData.Instance.UnlockedItems.Add(item.ID);
	}

	public static void			ItemDamagedSeen(PurchasedItem item)
	{
		BrisabexData.Instance.DamagedItemsSeen.Add(item.UUID);
	}

	public static void 			AddStolenItem(PurchasedItem stolenItem)
	{
		BrisabexData.Instance.StolenItems.Add(stolenItem);
		OnStolenItemsChanged();
	}

	public static void			RemoveExpiredRentedItems()
	{
		// Matches are collected first and UnEquip is called in a separate loop, so any change
		// UnEquip makes cannot break the foreach over RentedItems.
		var itemsToRemove = new List<PurchasedItem>();
		foreach (var item in BrisabexData.Instance.RentedItems)
		{
			if (item.Rented.UsesLeft <= 0) {
				itemsToRemove.Add(item);
			}
		}

		foreach (var item in itemsToRemove)
		{
			// Only equipped matches are acted on here; UnEquip is called for each of them.
			if (item.Equipped) {
				Equipment.UnEquip(item);
			}
		}
	}

	public static void			RemoveExpiredStolenItems()
	{
		// Stolen items are handled the same way: expiry here means the item is no longer eligible
		// to equip.
		var itemsToRemove = new List<PurchasedItem>();
		foreach (var item in BrisabexData.Instance.StolenItems)
		{
			if (!item.Stolen.EligibleToEquip) {
				itemsToRemove.Add(item);
			}
		}
		
		foreach (var item in itemsToRemove)
		{
			if (item.Equipped) {
				Equipment.UnEquip(item);
			}
		}
	}

	public static void RemoveDamagedItems()
	{
		var itemsToRemove = new List<PurchasedItem>();
		foreach (var item in BrisabexData.Instance.PurchasedItems)
		{
			// Only BadlyDamaged matters here, not the lighter Damaged flag or
			// normalizedDurability.
			if (item.BadlyDamaged) {
				itemsToRemove.Add(item);
			}
		}
		foreach (var item in itemsToRemove)
		{
			if (item.Equipped) {
				Debug.Log("Badly damaged found");
				Equipment.UnEquip(item);
			}
		}
	}

	public static PurchasedItem	BestUsableArmor(PurchasedItem exceptitem)
	{
		// The filter drops badly damaged items, items under repair, stolen items no longer
		// eligible to equip, and the item passed in. Armors keeps the order of PurchasedItems.
		return Armors.LastExcept(i => i.BadlyDamaged || i.UnderRepair || (i.Stolen && !i.Stolen.EligibleToEquip) || i == exceptitem);
	}

	public static PurchasedItem BestUsableHelmet(PurchasedItem exceptitem)
	{
		return Helmets.LastExcept(i => i.BadlyDamaged || i.UnderRepair || (i.Stolen && !i.Stolen.EligibleToEquip) || i == exceptitem);
	}

	public static void ResetNewItems()
	{
		// This clears the flags only on purchased items, which are the lists the hasNewlyPurhased
		// properties read.
		foreach (var purchasedItem in BrisabexData.Instance.PurchasedItems)
		{
			purchasedItem.NewlyPurchased = false;
		}
	}

	public static void OnSave()
	{
		// Subscribers are notified synchronously before this method returns.
		OnSaveEvent();
	}
}
