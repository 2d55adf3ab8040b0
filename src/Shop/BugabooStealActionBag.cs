/*
 * Stores one bag of a running search: its index, its price, whether it was bought at start,
 * whether it was claimed, and the rolled reward. The reward is kept as an item or a price, and
 * RType selects which one is live (1 = price, 0 = item).
 */
using UnityEngine;
using System;
using ProtoBuf;

namespace Shop {
    [System.Serializable]
    [ProtoContract]
    public class BugabooStealActionBag {
        [ProtoMember(1)]
        public int Index;
        [ProtoMember(2)]
        public bool Claimed;
        [ProtoMember(3)]
        public bool Purchased;
        [ProtoMember(4)]
        public Price Price;

        [ProtoMember(5)]
        public int RType;
        [ProtoMember(6)]
        public PurchasedItem itemReward;
        [ProtoMember(7)]
        public Price moneyReward;

        public object Reward {
            get {
                if(RType == 1) {
                   return moneyReward;
                }
                else {
                   return itemReward;
                }
            }
        }

        public void SetReward(BugabooReward bugabooReward) {
            // Reading RewardType may fall back to Currency when no item can be made; any other
            // type leaves RType and the reward untouched.
            switch(bugabooReward.RewardType) {
                case RewardType.Currency:
                    moneyReward = new Price() {
						Type = bugabooReward.CurrencyType,
						Amount = bugabooReward.CurrencyAmount,
					};
                    RType = 1;
                    break;
                case RewardType.Item:
                case RewardType.RandomGrade:
                    itemReward = bugabooReward.StolenItem;
                    RType = 0;
                    break;
            }
        }

        [JsonIgnore]
        public BugabooRewardClaimType ClaimType {
            get {
                // Claimed wins over everything, then a bag bought at start is Free; an unbought
                // currency bag is Lost and an unbought item bag has a Price.
                if(Claimed) {
                    return BugabooRewardClaimType.Claimed;
                }
                else {
                    if(Purchased) {
                        return BugabooRewardClaimType.Free;
                    }
                    else {
                        if(RType == 1) { // 1 == Nem lehet penzt venni
                            return BugabooRewardClaimType.Lost;
                        }
                        else {
                            return BugabooRewardClaimType.Price;
                        }
                    }
                }
            }
        }
    }

    
}
