/*
 * Defines a shop item as a list of upgrade levels indexed by level number, with lazily cached art,
 * descriptions and a state relative to a purchased copy. Random helpers pick levels by grade or
 * rentability for stolen-item rewards: RandomGrade returns an ItemUpgrade and RandomRentLevel
 * returns an index. The file also holds small data types for special offers, rent pricing, rent
 * state and durability changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop {
    [System.Serializable]
    public class Item {
        public int ID;
        public ItemType Type;
        public LanguageKey Name;
        Sprite sprite;
        public bool Hidden;
        public int DefaultLevel;
       
        [SerializeField]
        List<ItemUpgrade> Levels = new List<ItemUpgrade>();

        public LanguageKey Description;
        public LanguageKey LockedDescription;
        public SoundEntry UnlockVoiceOver;

        public LanguageKey Warning;

        public Sprite Sprite {
            get {
                if(sprite == null) {
                    // Loaded from StoreImages on first access and reused after that.
                    sprite = StoreImages.GetSprite(ID);
                }
                return sprite;
            }
        }

        Texture2D texture;
        public Texture2D Texture {
            get {
                if(texture == null) {
                    texture = StoreImages.Instance.ItemTextures.Find(p => p.ID == ID).Texture;
                }

                return texture;
            }
        }

        public InAppItemType ConsumableType;
        public bool NonConsumable;
        public bool HideAfterPurchase;

        public int Quantity = 0;
        public bool AlwaysOn;
        public bool IsNegative;

        public void AddLevel() {
            // The new level is named after the count before adding, so the first level is named
            // Level 0, matching its index.
            Levels.Add(new ItemUpgrade() { Name = "Level " + Levels.Count });
        }

        public void RemoveLevel(ItemUpgrade upgrade) {
            this.Levels.Remove(upgrade);
        }

        public string TypeFormattedString() {
            return Type + "/" + (string)Name;
        }

        [JsonIgnore]
        public SpecialOffer SpecialOffer {
            get {
                return SpecialOfferManager.Get(ID);
            }
        }

        [JsonIgnore]
        public int LevelCount {
            get {
                return Levels.Count;
            }
        }

        [JsonIgnore]
        public int UpgradeLevelCount {
            get {
                return Levels.Count(level => level.UpgradeAble);
            }
        }

        [JsonIgnore]
        public int RentableLevelCount {
            get {
                return Levels.Count(level => level.Rentable.Active);
            }
        }

        public string FormattedDescription {
            get {
                // MoreQuantity offers add to the shown quantity, e.g. 5 plus an offer of 2 formats as 7.
                return string.Format(Description.Value, Quantity + (SpecialOffer != null && SpecialOffer.Type == SpecialOfferType.MoreQuantity ? SpecialOffer.Amount : 0));
            }
        }

        public LanguageKey GetShopDescription(int level = 0) {
            // Falls back to the item description when the level has no shop text of its own.
            return Levels[level].ShopDescription.IsEmpty() ? Description : Levels[level].ShopDescription;
        }

        public LanguageKey GetLockedShopDescription() {
            return LockedDescription.IsEmpty() ? Description : LockedDescription;
        }

        public ShopItemState GetState(PurchasedItem purchasedItem) {
            if(purchasedItem != null) {
                // For an owned item the next level decides: e.g. an owned Level 1 checks Levels[2]
                // for Locked versus Upgradeable, and at the last level the item is Maxed.
                if(purchasedItem.HasNextLevel) {
					return Levels[purchasedItem.Level + 1].Locked(this) ? ShopItemState.Locked : ShopItemState.Upgradeable;
                }
                else {
                    return ShopItemState.Maxed;
                }
            }

            // An unowned item with no levels counts as New.
            return LevelCount > 0 && Levels[0].Locked(this) ? ShopItemState.Locked : ShopItemState.New;
        }

        public ItemUpgrade GetLevel(int itemLevel = 0) {
            if((Levels.Count > itemLevel)) {
                return Levels[itemLevel];
            } else {
                // The clamp only changes the index shown in the error; an out-of-range request
                // returns level 0.
                itemLevel = Mathf.Clamp(itemLevel, 0, LevelCount);
                Debug.LogError("Nincs ilyen level az itemen: " + Name.Value + " - " + itemLevel);
                return Levels[0];
            }
        }

        public bool HasStats {
            get {
                // Helmet, Armor and Equipment always have stats; Enchance items have them only
                // when some first-level skill has a radius or charges.
                switch(Type) {
                    case ItemType.Helmet:
                    case ItemType.Armor:
                    case ItemType.Equipment:
                        return true;
                    case ItemType.Enchance:
                        return Levels[0].SkillInfos.Any(s => s.SkillProperty.Radius > 0 || s.SkillProperty.Consumable > 0);
                    case ItemType.Consumables:
                        return false;
                }

                return false;
            }
        }

        public bool HasAbilities {
            get {
                // Checks only the first level's skills and needs at least one level.
                return Levels[0].SkillInfos.Any(s => !s.Skill.Description.IsEmpty());
            }
        }

        public bool Locked {
            get {
                // An item with no levels is never locked.
                return LevelCount > 0 && GetLevel(0).Locked(this);
            }
        }

        public ItemUpgrade RandomGrade(Grade grade) {
            return Levels.FindAll(level => level.Grade == grade).Random();
        }

        public bool HasGrade(Grade grade) {
            return Levels.Any(level => level.Grade == grade);
        }

        public int RandomRentLevel() {
            // Returns a position in Levels, not a count, so it can be passed on directly as a
            // level; BugabooReward filters with HasRentLevel before calling it.
            return Levels.FindAllIndex(level => level.Rentable.Active).Random();
        }

        public bool HasRentLevel() {
            return Levels.Any(level => level.Rentable.Active);
        }

        public bool HasLevel(ItemUpgrade itemUpgrade) {
            return Levels.Contains(itemUpgrade);
        }
    }

    [Serializable]
    public class SpecialOffer {
        public int ItemID;
        public SpecialOfferType Type;
        public LanguageKey Label;
        public int Amount;
        public SerializableDateTime ActiveTime;

        public override string ToString() {
            return "Type: " + Type + ", Label: " + Label.Value + ", Amount: " + Amount;
        }
    }

    [Serializable]
    public class Rentable {
        public bool Active;
        [SerializeField]
        public Price price;
    }

    [Serializable]
    [ProtoBuf.ProtoContract]
    public class Rent {
        [ProtoBuf.ProtoMember(1)]
        public bool Active;
        [ProtoBuf.ProtoMember(2)]
        public int UsesLeft;

        public static implicit operator bool(Rent rent) {
            // Lets a Rent be tested as a bool, treating null and inactive alike as false.
            return rent != null && rent.Active;
        }
    }

    /// <summary>
    /// Pairs of before and after values for durability and for rent, each pair with its own flag.
    /// </summary>
    public class ItemDurabilityLoss {
		public bool DurabilityLost;
		public int DurabilityFrom;
		public int DurabilityTo;

        public bool RentLost;
        public int RentFrom;
        public int RentTo;
    }
}
