/*
 * Describes one level of a shop item: its stats, price, durability, display strings and the
 * conditions that unlock it. Three small dependence types each answer IsCompleted from game-wide
 * state: tile map progress, achievements or purchased items. ItemUpgrade.Locked checks its lists
 * of these to decide whether the level is available. Price starts from UpgradePrice and subtracts
 * a ReducePrice special offer found through the owning store item, which is looked up once and
 * cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Shop
{
	[Serializable]
	public class LevelDependence
	{
		public FieldTypes Field;
		public int Level;
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool IsCompleted
		{
			get
			{
				// A negative Level means no level has to be completed, so the check passes without
				// consulting the tile map.
				if (Level < 0)
				{
					return true;
				}
				return TileMapStates.IsLevelCompleted(this);
			}
		}
	}
	[Serializable]
	public class AchievementDependence
	{
		public string AchievementID;
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool IsCompleted
		{
			get
			{
				return Achievements.Contains(AchievementID);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public RalroRo.Achievement Achievement
		{
			get
			{
				// Returns null when no achievement in the list has a matching ID.
				return Achievements.Instance.AchievementList.Find((RalroRo.Achievement t) => t.ID == AchievementID);
			}
		}
	}
	[Serializable]
	public class UpgradeDependence
	{
		public int ItemID;
		public int ItemLevel;
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool IsCompleted
		{
			get
			{
				// Met when any purchased copy of ItemID has reached at least ItemLevel; for
				// example ItemLevel 2 is satisfied by a purchased copy at level 2 or 3.
				return BrisabexData.Instance.PurchasedItems.Any((PurchasedItem item) => item.ItemID == ItemID && item.Level >= ItemLevel);
			}
		}
	}
	[Serializable]
	public class ItemUpgrade
	{
		public bool UpgradeAble = true;
		public Grade Grade;
		public string Name;
		public List<SkillInfo> SkillInfos = new List<SkillInfo>();
		public LanguageKey ShopDescription;
		public float Value;
		public float Duration;
		public float CoolDown;
		public float Consumption;
		public Rentable Rentable = new Rentable();
		public int MaxDurability = 100;
		public int RepairTimeInSeconds;
		public int Socket;
		public List<UpgradeDependence> Dependencies;
		public List<LevelDependence> LevelDependencies;
		public List<AchievementDependence> AchievementDependencies;
		public bool HiddenInLevel;
		public bool AutoShowUnlock = true;
		public Price UpgradePrice;
		[NonSerialized]
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		private Item m_item;
		/// <summary>
		/// Color indexes this array by the numeric value of Grade, so each Grade value in use needs
		/// an entry here.
		/// </summary>
		public static Color[] GradeColors = new Color[5]
		{
			new Color(1f, 1f, 1f, 1f),
			new Color(0.125f, 1f, 0.011f, 1f),
			new Color(0.05f, 0.408f, 0.961f, 1f),
			new Color(0.615f, 0.192f, 0.898f, 1f),
			new Color(0.972f, 0.486f, 0.007f, 1f)
		};
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public Price Price
		{
			get
			{
				// The owning item is resolved first; if it can't be found, no special offer
				// applies and the plain upgrade price is returned.
				SpecialOffer specialOffer = (Item == null) ? null : SpecialOfferManager.Get(Item.ID);
				Price price = UpgradePrice.Clone();
				if (specialOffer != null && specialOffer.Type == SpecialOfferType.ReducePrice)
				{
					// Only ReducePrice offers change the result, by a flat amount: 100 minus an
					// offer of 30 gives 70. The subtraction is made on the value from Clone, not
					// on UpgradePrice itself.
					price.Amount -= specialOffer.Amount;
				}
				return price;
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		private Item Item
		{
			get
			{
				// The store item that owns this level is searched for on first use and kept in
				// m_item; if none claims it, the field stays null and the search runs again next
				// time.
				if (m_item == null)
				{
					m_item = Store.Instance.Items.Find((Item i) => i.HasLevel(this));
				}
				return m_item;
			}
		}
		public ItemUpgrade()
		{
			Grade = Grade.Common;
			Name = "Level";
			UpgradePrice = new Price();
			Value = 1f;
			Consumption = 1f;
			Duration = 10f;
		}
		public bool Locked(Item parent)
		{
			// A level hidden in the map stays locked only until the parent item's ID is in
			// FoundItems; its dependency lists are not consulted in that case.
			if (HiddenInLevel)
			{
				return !BrisabexData.Instance.FoundItems.Contains(parent.ID);
			}
			// Each of the three lists must be non-null here because they are iterated directly. An
			// empty list adds no requirement, and the first unmet entry makes the level locked.
			foreach (UpgradeDependence dep in Dependencies)
			{
				if (!BrisabexData.Instance.PurchasedItems.Any((PurchasedItem item) => item.ItemID == dep.ItemID && item.Level >= dep.ItemLevel))
				{
					return true;
				}
			}
			foreach (LevelDependence levelDependency in LevelDependencies)
			{
				if (!levelDependency.IsCompleted)
				{
					return true;
				}
			}
			foreach (AchievementDependence achievementDependency in AchievementDependencies)
			{
				if (!Achievements.Contains(achievementDependency.AchievementID))
				{
					return true;
				}
			}
			return false;
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public Color Color
		{
			get
			{
				return GradeColors[(int)Grade];
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool PermanentEnchant
		{
			get
			{
				return SkillInfos.Any((SkillInfo si) => si.SkillProperty.Category == CategoryType.Item);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public string MaxDurabilityString
		{
			get
			{
				// A negative MaxDurability is shown as eternal; otherwise the count is followed by
				// the localized hits unit.
				return (MaxDurability >= 0) ? (MaxDurability.ToString() + " " + LanguageManager.Get("unit_hits")) : "Eternal";
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public string DurationString
		{
			get
			{
				return (Duration >= 0f) ? (Duration.ToString() + " " + LanguageManager.Get("unit_sec")) : "Inf.";
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public string CooldownString
		{
			get
			{
				return (CoolDown >= 0f) ? (CoolDown.ToString() + " " + LanguageManager.Get("unit_sec")) : "Inf.";
			}
		}
	}
}
