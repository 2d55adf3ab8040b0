/*
 * Defines one entry in a bag's reward table: a currency amount, a fixed item level, or a random
 * item of a grade, weighted by Chance. The concrete stolen item is generated lazily on first
 * access and cached until Clear, so later reads of RewardType and SetReward see the same rolled
 * item.
 */
using System;
using UnityEngine;

namespace Shop {
    [System.Serializable]
    public class BugabooReward {
        [SerializeField]
        private RewardType Type;
		public int Chance;
		public Currency CurrencyType;
		public int CurrencyAmount;
        public int ItemID;
        public int ItemLevel;
        public Grade Grade;

        public RewardType RewardType {
            get {
                // Reading this may generate the stolen item; an item reward that yields none is
                // reported as Currency.
                switch (Type) {
                        case RewardType.Item:
                        if(StolenItem == null) {
                            Debug.Log("Gebasz van");
                            return RewardType.Currency;
                        }
                        break;
                        case RewardType.RandomGrade:
                        if(StolenItem == null) {
                            Debug.Log("Gebasz van");
                            return RewardType.Currency;
                        }
                        break;
                }

                return Type;
            }
            set {
                Type = value;
            }
        }

        public void Clear() {
            stolenItem = null;
        }

        [JsonIgnore]
        public Price BuyOutPrice {
            get {
                Price p = new Price();
                // Switches on the raw field, not on RewardType. Currency gives null, item kinds
                // clone the rentable price of the stolen item's current level, and any other type
                // returns an empty Price.
                switch(Type) {
                    case RewardType.Currency:
                        p = null;
                        break;
                    case RewardType.Item:
                    case RewardType.RandomGrade:
                        p = StolenItem.CurrentLevel.Rentable.price.Clone();
                        break;
                }
                return p;
            }
        }

        [JsonSerialize]
        PurchasedItem stolenItem;
        [JsonIgnore]
        public PurchasedItem StolenItem {
            get {
                // Regenerates when no item is cached, or when the cached one has lost its
                // definition or its levels.
                if(stolenItem == null || stolenItem.Item == null || stolenItem.Item.LevelCount == 0) {
                    // itt kell generalni
                    if(Type == RewardType.Item) {
                        stolenItem = PurchasedItem.NewStolenItem(ItemID, ItemLevel);
                    }
                    else {
                        // Picks among purchasable items that have a rentable level and at least
                        // one level of the wanted Grade, then takes a random rentable level index.
                        Item randomItem = Store.PurchaseableItems.FindAll(item => item.HasRentLevel() && item.HasGrade(Grade)).Random();
                        stolenItem = PurchasedItem.NewStolenItem(randomItem.ID, randomItem.RandomRentLevel());
                    }
                }

                if(stolenItem == null || stolenItem.Item == null) {
                    Debug.LogError("Nincs ilyen item, ItemID: " + ItemID);
                }

                return stolenItem;
            }
        }
    }
}
