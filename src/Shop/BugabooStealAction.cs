/*
 * Holds the persisted state of one search: target, bags, bought bag level and finish time in UTC
 * ticks. SetTarget builds the bags, Start rolls their rewards and marks which were bought, and the
 * timing properties all derive from FinishTime compared with the current UTC time.
 */
using UnityEngine;
using System;
using ProtoBuf;

namespace Shop {
    [System.Serializable]
    [ProtoContract]
    public class BugabooStealAction {
        [ProtoMember(1)]
        public int BagLevel;
        /// <summary>
        /// Stored in UTC ticks; the default 0 and FinishRepair's 0 both count as finished.
        /// </summary>
        [ProtoMember(2)]
        public long FinishTime;
        [ProtoMember(3)]
        public bool Started;
        [ProtoMember(4)]
        public bool Checked;
        [ProtoMember(5)]
        public int TargetID;
        [ProtoMember(6)]
		public BugabooStealActionBag[] Bags;

        public BugabooStealAction() {
            Checked = false;
        }

        BugabooStealTarget Target {
            get {
                // List.Find yields null for an unknown ID. A negative ID instead replaces the
                // inventory's current search with a blank one and returns null.
                if(TargetID > -1) {
                    return Store.Instance.BugabooStealTargets.Find(b => b.ID == TargetID);
                }
                else {
                    Inventory.CurrentBugabooSearch = new BugabooStealAction();
                    return null;
                }
            }
        }

        public long TotalTime {
            get {
                return Target.TimeInSeconds;
            }
        }

        public void SetTarget(int iD) {
            Debug.Log("SetTargetiD" + iD);
            TargetID = iD;
            // Always builds three bags, each with a price cloned from the matching target bag, so
            // the target needs at least three bags.
            Bags = new BugabooStealActionBag[3];
            for(int i = 0; i < Bags.Length; ++i) {
                Bags[i] = new BugabooStealActionBag();
                Bags[i].Price = Target.Bags[i].Price.Clone();
            }
        }

        [JsonIgnore]
        public bool Finished {
            get {
                return FinishTime < DateTime.UtcNow.Ticks;
            }
        }

        [JsonIgnore]
        public TimeSpan TimeLeft {
            get {
                return TimeSpan.FromTicks(FinishTime - DateTime.UtcNow.Ticks);
            }
        }

        [JsonIgnore]
        public float normalizedTimeLeft {
            get {
                // Gives the fraction already elapsed: 150 s left of 600 gives 1 - 0.25 = 0.75.
                return 1 - (float)(TimeLeftInSeconds/ (float)Target.TimeInSeconds);
            }
        }

        [JsonIgnore]
        public Price SpeedUpPrice {
            get {
                Price p = new Price();
                // One token per whole minute left, clamped to 1..200: 1800 s gives 30, 30 s gives
                // 1, and 18000 s gives 200.
                p.Amount = Mathf.Min(200, Mathf.Max(1, TimeLeftInSeconds/60));
                p.Type = Currency.Token;
                return p;
            }
        }

        [JsonIgnore]
        public int TimeLeftInSeconds {
            get {
                // Truncates toward zero and turns negative once FinishTime has passed.
                return (int)TimeLeft.TotalSeconds;
            }
        }


        public void FinishRepair() {
            FinishTime = 0;
        }

        public void Start(int bagLevel) {
            // Clears the target's cached reward items so that GetRandomReward generates fresh ones
            // for this run; bags up to bagLevel are marked bought.
            Target.Clear();
            BagLevel = bagLevel;
            for(int i = 0; i < Bags.Length; ++i) {
               	BugabooStealActionBag bag = Bags[i];
                bag.Purchased = (i<=bagLevel);
                bag.Price = Target.Bags[i].Price.Clone();
                bag.Claimed = false;
                bag.Index = i;

                bag.SetReward(Target.Bags[i].GetRandomReward());
            }

            Started = true;
        }

        [JsonIgnore]
        public BugabooTimerGUI.BugabooSearchType Type {
            get {
                if(Target == null || Bags == null) {
                    return BugabooTimerGUI.BugabooSearchType.Empty;
                }

                if(!Inventory.CurrentBugabooSearch.Started) {
                    return BugabooTimerGUI.BugabooSearchType.NotStarted;
                }
                else if (Inventory.CurrentBugabooSearch.Finished) {
                    return BugabooTimerGUI.BugabooSearchType.Finished;
                }
                else {
                    return BugabooTimerGUI.BugabooSearchType.InSearch;
                }
            }
        }
    }

}
