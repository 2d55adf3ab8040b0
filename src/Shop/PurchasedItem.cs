/*
 * Represents one owned copy of a shop item: which item and level it is, its durability and repair
 * timer, its rental uses or stolen timer, and the enchant copies attached to it. Factory methods
 * build copies for purchase, rent and theft. Most level-specific values are read through
 * CurrentLevel, which resolves the store Item by ItemID and caches it. Durability is stored in
 * hits and exposed as a fraction by normalizedDurability; repair time, repair price and the damage
 * flags are all derived from that fraction and RepairFinishTime. Losing durability or rental uses
 * can unequip the copy and raises OnDurabilityChange.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
namespace Shop
{
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class PurchasedItem
	{
		public delegate void ProcessDurabilityLoss(ItemDurabilityLoss loss);
		[ProtoBuf.ProtoMember(1)]
		public string UUID;
		[ProtoBuf.ProtoMember(2)]
		public int ItemID;
		[ProtoBuf.ProtoMember(3)]
		public int Level;
		[ProtoBuf.ProtoMember(4)]
		public Rent Rented;
		[ProtoBuf.ProtoMember(5)]
		public Stolen Stolen;
		[ProtoBuf.ProtoMember(8)]
		public float Durability;
		[ProtoBuf.ProtoMember(9)]
		public long RepairFinishTime;
		[ProtoBuf.ProtoMember(10)]
		public bool NewlyPurchased;
		/// <summary>
		/// NonSerialized keeps the enchant lists out of serializers that honor that attribute,
		/// while protobuf still writes them under tags 6 and 7. Tag numbers identify fields in
		/// saved data and must not be reused or changed.
		/// </summary>
		[NonSerialized]
		[ProtoBuf.ProtoMember(6)]
		public List<PurchasedItem> EnchantsID = new List<PurchasedItem>();
		[NonSerialized]
		[ProtoBuf.ProtoMember(7)]
		public List<PurchasedItem> PermanentEnchantsID = new List<PurchasedItem>();
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		private Item cachedItem;
		/// <summary>
		/// Starting with an empty delegate lets the event be raised without a null check when
		/// nothing has subscribed.
		/// </summary>
		public event ProcessDurabilityLoss OnDurabilityChange = delegate {};
		public static PurchasedItem New(Item item, int level = 0)
		{
			PurchasedItem purchasedItem = new PurchasedItem();
			purchasedItem.ItemID = item.ID;
			// Returns null if ItemID is not in the store's item list. The lookup goes by ID rather
			// than using the passed instance, and it also fills the cached item.
			if (purchasedItem.Item == null)
			{
				return null;
			}
			// Level must be set before normalizedDurability, because the setter multiplies by the
			// MaxDurability of the current level.
			purchasedItem.Level = level;
			purchasedItem.normalizedDurability = 1f;
			purchasedItem.UUID = Guid.NewGuid().ToString();
			return purchasedItem;
		}
		public static PurchasedItem New(int itemID, int level = 0)
		{
			PurchasedItem purchasedItem = new PurchasedItem
			{
				ItemID = itemID
			};
			if (purchasedItem.Item == null)
			{
				return null;
			}
			purchasedItem.Level = level;
			purchasedItem.normalizedDurability = 1f;
			purchasedItem.UUID = Guid.NewGuid().ToString();
			return purchasedItem;
		}
		public static PurchasedItem NewRentItem()
		{
			// Picks one of the store items that have rentable levels, passing RentableLevelCount
			// as the weight, then a random rentable level of it.
			PurchasedItem purchasedItem = new PurchasedItem
			{
				ItemID = Store.Instance.Items.FindAll((Item item) => item.HasRentLevel()).RandomElementByWeight((Item t) => t.RentableLevelCount).ID
			};
			purchasedItem.Level = purchasedItem.Item.RandomRentLevel();
			purchasedItem.UUID = Guid.NewGuid().ToString();
			purchasedItem.normalizedDurability = 1f;
			purchasedItem.Rented = new Rent();
			purchasedItem.Rented.Active = true;
			// Uses come from the grade, then double for Equipment: a Rare Equipment item gets 2 ×
			// 2 = 4 uses, a Legendary Armor gets 5.
			switch (purchasedItem.CurrentLevel.Grade)
			{
			case Grade.Common:
				purchasedItem.Rented.UsesLeft = 1;
				break;
			case Grade.Rare:
				purchasedItem.Rented.UsesLeft = 2;
				break;
			case Grade.Epic:
				purchasedItem.Rented.UsesLeft = 3;
				break;
			case Grade.Legendary:
				purchasedItem.Rented.UsesLeft = 5;
				break;
			case Grade.Artifact:
				purchasedItem.Rented.UsesLeft = 1;
				break;
			default:
				purchasedItem.Rented.UsesLeft = 1;
				break;
			}
			purchasedItem.Rented.UsesLeft *= ((purchasedItem.Item.Type == ItemType.Equipment) ? 2 : 1);
			// Fills every socket of the rolled level with a distinct, non-permanent enchant at a
			// random level; usedEnchantId stops the same enchant ID being drawn twice.
			List<int> usedEnchantId = new List<int>();
			for (int i = 0; i < purchasedItem.CurrentLevel.Socket; i++)
			{
				PurchasedItem purchasedItem2 = new PurchasedItem
				{
					ItemID = Store.Enchancements.RandomExcept((Item a) => usedEnchantId.Contains(a.ID) || a.GetLevel(0).PermanentEnchant).ID
				};
				usedEnchantId.Add(purchasedItem2.ItemID);
				// Random.Range with ints excludes the upper bound, so the level falls in 0 to
				// LevelCount - 1.
				purchasedItem2.Level = UnityEngine.Random.Range(0, purchasedItem2.Item.LevelCount);
				purchasedItem2.UUID = Guid.NewGuid().ToString();
				purchasedItem.EnchantsID.Add(purchasedItem2);
			}
			return purchasedItem;
		}
		public static PurchasedItem NewStolenItem(int itemID, int level)
		{
			// Goes through New, so an unknown itemID yields null and durability starts full at the
			// given level.
			PurchasedItem purchasedItem = New(itemID, level);
			if (purchasedItem == null)
			{
				return null;
			}
			purchasedItem.Stolen = new Stolen();
			purchasedItem.Stolen.Active = true;
			// Stolen time depends on the grade, from 15 minutes for Common to one hour for
			// Legendary and Artifact, and is stored in ticks. The timer itself does not start
			// here.
			switch (purchasedItem.CurrentLevel.Grade)
			{
			case Grade.Common:
				purchasedItem.Stolen.TotalTime = new TimeSpan(0, 15, 0).Ticks;
				break;
			case Grade.Rare:
				purchasedItem.Stolen.TotalTime = new TimeSpan(0, 30, 0).Ticks;
				break;
			case Grade.Epic:
				purchasedItem.Stolen.TotalTime = new TimeSpan(0, 45, 0).Ticks;
				break;
			case Grade.Legendary:
				purchasedItem.Stolen.TotalTime = new TimeSpan(1, 0, 0).Ticks;
				break;
			case Grade.Artifact:
				purchasedItem.Stolen.TotalTime = new TimeSpan(1, 0, 0).Ticks;
				break;
			default:
				purchasedItem.Stolen.TotalTime = new TimeSpan(0, 15, 0).Ticks;
				break;
			}
			// Sockets are filled the same way as for rented copies.
			List<int> usedEnchantId = new List<int>();
			for (int i = 0; i < purchasedItem.CurrentLevel.Socket; i++)
			{
				PurchasedItem purchasedItem2 = new PurchasedItem
				{
					ItemID = Store.Enchancements.RandomExcept((Item a) => usedEnchantId.Contains(a.ID) || a.GetLevel(0).PermanentEnchant).ID
				};
				usedEnchantId.Add(purchasedItem2.ItemID);
				purchasedItem2.Level = UnityEngine.Random.Range(0, purchasedItem2.Item.LevelCount);
				purchasedItem2.UUID = Guid.NewGuid().ToString();
				purchasedItem.EnchantsID.Add(purchasedItem2);
			}
			return purchasedItem;
		}
		public void DecreaseDurability()
		{
			ItemDurabilityLoss itemDurabilityLoss = null;
			// Eternal copies never lose durability and raise no event.
			if (!Eternal)
			{
				itemDurabilityLoss = new ItemDurabilityLoss();
				// One hit is removed, and the rounded percentage is compared before and after.
				// With MaxDurability 1000 and Durability 500, 50% becomes 49.9%, which still
				// rounds to 50, so DurabilityLost is false.
				itemDurabilityLoss.DurabilityFrom = durabilityInPercentage;
				Durability -= 1f;
				Durability = Mathf.Max(0f, Durability);
				itemDurabilityLoss.DurabilityTo = durabilityInPercentage;
				itemDurabilityLoss.DurabilityLost = itemDurabilityLoss.DurabilityTo != itemDurabilityLoss.DurabilityFrom;
				// An equipped copy at or below 5% is taken off before listeners are told of the
				// change.
				if (BadlyDamaged && Equipped)
				{
					Equipment.UnEquip(this);
				}
				OnDurabilityChange(itemDurabilityLoss);
			}
		}
		public void DecreaseUsesCount()
		{
			ItemDurabilityLoss itemDurabilityLoss = null;
			// Only rented copies count uses. UsesLeft is kept at zero or above, and reaching zero
			// unequips the copy.
			if (Rented)
			{
				itemDurabilityLoss = new ItemDurabilityLoss();
				itemDurabilityLoss.RentFrom = Rented.UsesLeft;
				Rented.UsesLeft--;
				Rented.UsesLeft = Mathf.Max(0, Rented.UsesLeft);
				itemDurabilityLoss.RentTo = Rented.UsesLeft;
				itemDurabilityLoss.RentLost = itemDurabilityLoss.RentTo != itemDurabilityLoss.RentFrom;
				if (Rented.UsesLeft == 0 && Equipped)
				{
					Equipment.UnEquip(this);
				}
				OnDurabilityChange(itemDurabilityLoss);
			}
		}
		public void Upgrade()
		{
			Level++;
			// Durability is refilled against the new level's MaxDurability because Level is raised
			// first.
			normalizedDurability = 1f;
			NewlyPurchased = true;
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public Item Item
		{
			get
			{
				if (cachedItem == null)
				{
					cachedItem = Store.Instance.Items.Find((Item item) => item.ID == ItemID);
				}
				return cachedItem;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public ItemUpgrade CurrentLevel
		{
			get
			{
				// Writes the clamped value back into Level, kept within the item's levels.
				Level = Mathf.Clamp(Level, 0, Item.LevelCount - 1);
				return Item.GetLevel(Level);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public ItemUpgrade NextLevel
		{
			get
			{
				// No bounds check is made here; UpgradeStats checks HasNextLevel before reading
				// it.
				return Item.GetLevel(Level + 1);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int UpgradeLevelCount
		{
			get
			{
				return Item.UpgradeLevelCount;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int RentableLevelCount
		{
			get
			{
				return Item.RentableLevelCount;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool HasNextLevel
		{
			get
			{
				// Level 2 of an item with UpgradeLevelCount 3 has no next level, since 3 < 3 is
				// false.
				return Level + 1 < UpgradeLevelCount;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool HasEmptySocket
		{
			get
			{
				return EnchantsID.Count < SocketCount;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int SocketCount
		{
			get
			{
				// One extra socket comes from a permanent enchant with the ExtraSocket action, and
				// the total is capped at 3: Socket 3 plus an extra still gives 3.
				return Mathf.Min(3, CurrentLevel.Socket + ((!HasExtraSocket) ? 0 : 1));
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool HasEnchant
		{
			get
			{
				return EnchantsID.Count > 0;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool RepairFinished
		{
			get
			{
				// A RepairFinishTime of -1 or 0 lies in the past, so this is also true when no
				// repair is running.
				return RepairFinishTime < DateTime.UtcNow.Ticks;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool UnderRepair
		{
			get
			{
				// Only positive times count as a running repair; StartRepair stores a future tick
				// count and FinishRepair resets it to -1.
				return RepairFinishTime > 0;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public float normalizedDurability
		{
			get
			{
				// Items other than Armor and Helmet, and levels with MaxDurability -1, always read
				// as fully intact.
				if (CurrentLevel.MaxDurability == -1 || (Item.Type != ItemType.Armor && Item.Type != ItemType.Helmet))
				{
					return 1f;
				}
				if (UnderRepair && !RepairFinished)
				{
					// While repairing, progress is measured from the remaining time. With
					// RepairTimeInSeconds 600 and 150 seconds left, the result is 1 - 150/600 =
					// 0.75.
					return 1f - (float)TimeSpan.FromTicks(RepairFinishTime - DateTime.UtcNow.Ticks).TotalSeconds / CurrentLevel.RepairTimeInSeconds;
				}
				return Durability / (float)CurrentLevel.MaxDurability;
			}
			set
			{
				// Stores durability as hits; a value of 1 writes the full MaxDurability of the
				// current level.
				Durability = value * (float)CurrentLevel.MaxDurability;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int durabilityInPercentage
		{
			get
			{
				return Mathf.RoundToInt(normalizedDurability * 100f);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public float RepairDuration
		{
			get
			{
				// Repair time scales with missing durability: 40% durability and 600 seconds give
				// 360 seconds.
				return CurrentLevel.RepairTimeInSeconds * (1f - normalizedDurability);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public TimeSpan RepairTimeRemained
		{
			get
			{
				// Subtraction ignores DateTimeKind, so the stored UTC ticks compare consistently
				// with UtcNow. The result turns negative once the finish time has passed.
				return new DateTime(RepairFinishTime) - DateTime.UtcNow;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public Price RepairPrice
		{
			get
			{
				Price price = new Price();
				// Costs one token per minute of repair time, rounded down and held between 1 and
				// 200. At 40% durability with 600 seconds, floor(0.6 × 10) = 6 tokens.
				price.Amount = Mathf.Clamp(Mathf.FloorToInt((1f - normalizedDurability) * (CurrentLevel.RepairTimeInSeconds / 60f)), 1, 200);
				price.Type = Currency.Token;
				return price;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool HasExtraSocket
		{
			get
			{
				return PermanentEnchantsID.Any((PurchasedItem item) => item.CurrentLevel.SkillInfos.Any((SkillInfo si) => si.SkillProperty.Action == "ExtraSocket"));
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int LifeSlots
		{
			get
			{
				// Counts only passive skills with the GivesLife action at the current level.
				return CurrentLevel.SkillInfos.Count((SkillInfo p) => p.SkillProperty.Activation == SkillProperty.ActivationEnum.Passive && p.SkillProperty.Action == "GivesLife");
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public List<PurchasedItem> Enchantments
		{
			get
			{
				return EnchantsID;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool Equipped
		{
			get
			{
				// Compares this instance against the inventory's slots, so a separate copy of the
				// same item is not treated as equipped.
				switch (Item.Type)
				{
				case ItemType.Armor:
					return Inventory.CurrentArmor == this;
				case ItemType.Helmet:
					return Inventory.CurrentHelmet == this;
				case ItemType.Equipment:
					return Inventory.CurrentSlot1 == this || Inventory.CurrentSlot2 == this;
				case ItemType.Enchance:
					return Inventory.Enchancements.Contains(this);
				default:
					return false;
				}
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool Damaged
		{
			get
			{
				return !Eternal && normalizedDurability < 1f;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool BadlyDamaged
		{
			get
			{
				// 5% or less counts as badly damaged; with 100 max durability, 5 hits left already
				// qualifies.
				return !Eternal && normalizedDurability <= 0.05f;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool Eternal
		{
			get
			{
				// Zero or negative MaxDurability means the copy never wears.
				return CurrentLevel.MaxDurability <= 0;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public List<ItemUpgradeStat> UpgradeStats
		{
			get
			{
				// Returns null, not an empty list, at the last upgrade level, which also keeps
				// NextLevel from being read past the end.
				if (!HasNextLevel)
				{
					return null;
				}
				List<ItemUpgradeStat> list = new List<ItemUpgradeStat>();
				switch (Item.Type)
				{
				case ItemType.Helmet:
					// Rented helmets and armor show no durability row.
					if (!Rented)
					{
						list.Add(new ItemUpgradeStat
						{
							Name = "Durability",
							OldValue = CurrentLevel.MaxDurabilityString,
							NewValue = NextLevel.MaxDurabilityString,
							Changed = (CurrentLevel.MaxDurability != NextLevel.MaxDurability)
						});
					}
					list.Add(new ItemUpgradeStat
					{
						Name = "Enchantment Slot",
						OldValue = CurrentLevel.Socket.ToString(),
						NewValue = NextLevel.Socket.ToString(),
						Changed = (CurrentLevel.Socket != NextLevel.Socket)
					});
					break;
				case ItemType.Armor:
				{
					if (!Rented)
					{
						list.Add(new ItemUpgradeStat
						{
							Name = "Durability",
							OldValue = CurrentLevel.MaxDurabilityString,
							NewValue = NextLevel.MaxDurabilityString,
							Changed = (CurrentLevel.MaxDurability != NextLevel.MaxDurability)
						});
					}
					// Lives here count every GivesLife skill, whatever its activation, for both
					// levels.
					int currentLives = CurrentLevel.SkillInfos.Count((SkillInfo p) => p.SkillProperty.Action == "GivesLife");
					int nextLives = NextLevel.SkillInfos.Count((SkillInfo p) => p.SkillProperty.Action == "GivesLife");
					list.Add(new ItemUpgradeStat
					{
						Name = "Lives",
						OldValue = currentLives.ToString(),
						NewValue = nextLives.ToString(),
						Changed = (currentLives != nextLives)
					});
					break;
				}
				case ItemType.Equipment:
					list.Add(new ItemUpgradeStat
					{
						Name = "Duration",
						OldValue = CurrentLevel.DurationString,
						NewValue = NextLevel.DurationString,
						Changed = (CurrentLevel.Duration != NextLevel.Duration)
					});
					list.Add(new ItemUpgradeStat
					{
						Name = "Cooldown",
						OldValue = CurrentLevel.CooldownString,
						NewValue = NextLevel.CooldownString,
						Changed = (CurrentLevel.CoolDown != NextLevel.CoolDown)
					});
					break;
				case ItemType.Enchance:
				{
					foreach (SkillInfo si in CurrentLevel.SkillInfos)
					{
						if (si.SkillProperty.Radius > 0f)
						{
							float oldValue = si.SkillProperty.Radius;
							// The matching skill in the next level is found by SkillName, so it
							// has to exist there for each skill compared.
							float radius = NextLevel.SkillInfos.Find((SkillInfo s) => s.SkillName == si.SkillName).SkillProperty.Radius;
							list.Add(new ItemUpgradeStat
							{
								Name = "Radius",
								OldValue = oldValue.ToString(),
								NewValue = radius.ToString(),
								Changed = (oldValue != radius)
							});
						}
						if (si.SkillProperty.Consumable > 0)
						{
							int oldValue2 = si.SkillProperty.Consumable;
							int consumable = NextLevel.SkillInfos.Find((SkillInfo s) => s.SkillName == si.SkillName).SkillProperty.Consumable;
							list.Add(new ItemUpgradeStat
							{
								Name = "Usage",
								OldValue = oldValue2.ToString(),
								NewValue = consumable.ToString(),
								Changed = (oldValue2 != consumable)
							});
						}
					}
					break;
				}
				}
				return list;
			}
		}
		public void FinishRepair()
		{
			// Clearing RepairFinishTime ends UnderRepair, and durability is then refilled to the
			// current level's maximum.
			RepairFinishTime = -1L;
			normalizedDurability = 1f;
			Achievements.Consume(AchievementCategoryType.Shop_Repair, 1);
		}
		public void StartRepair()
		{
			// RepairFinishTime is reset before RepairDuration is read, so that
			// normalizedDurability uses stored durability instead of the progress of an earlier
			// repair.
			RepairFinishTime = -1L;
			RepairFinishTime = (DateTime.UtcNow + TimeSpan.FromSeconds(RepairDuration)).Ticks;
		}
		public void Craft(PurchasedItem pItem)
		{
			// Permanent enchants go to their own list, which HasEmptySocket does not count;
			// DeCraft only removes from the socketed list.
			if (pItem.CurrentLevel.PermanentEnchant)
			{
				PermanentEnchantsID.Add(pItem);
			}
			else
			{
				EnchantsID.Add(pItem);
			}
		}
		public void DeCraft(PurchasedItem pItem)
		{
			EnchantsID.Remove(pItem);
		}
		public bool HasEnchantID(int ItemID)
		{
			// Checks socketed enchants first, then permanent ones.
			if (EnchantsID.Any((PurchasedItem e) => e.ItemID == ItemID))
			{
				return true;
			}
			if (PermanentEnchantsID.Any((PurchasedItem e) => e.ItemID == ItemID))
			{
				return true;
			}
			return false;
		}
		public void OnActivation()
		{
			// A few specific item IDs pick their own pickup sound; all others use the general one.
			switch (ItemID)
			{
			default:
				AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play();
				break;
			case 43:
			case 47:
				AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Apple_01_wav.Play();
				break;
			case 45:
				AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Ghost_wav.Play();
				break;
			}
		}
	}
}
