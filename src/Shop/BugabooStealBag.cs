/*
 * Holds a target bag's price and weighted reward table, and draws one reward per search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace Shop {
    [System.Serializable]
    public class BugabooStealBag {
        public Price Price;
        [JsonIgnore]
        public int BagIndex;
		public List<BugabooReward> AvailableRewards;

		public BugabooReward GetRandomReward() {
			BugabooReward selectedItem = AvailableRewards.RandomElementByWeight(r => r.Chance);

			// A null draw is replaced by a zero-coin currency reward, so callers always get a
			// reward.
			if(selectedItem == null) {
				Debug.LogError("Nem letezo bugaboo taska, tessek feltolteni! ");
			    selectedItem = new BugabooReward();
			    selectedItem.RewardType = RewardType.Currency;
			    selectedItem.CurrencyAmount = 0;
			    selectedItem.CurrencyType = Currency.Coin;
			}

			return selectedItem;
		}
    }
}
