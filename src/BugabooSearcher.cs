/*
 * Drives the single Bugaboo search held in Inventory.CurrentBugabooSearch. CreateNewSearch
 * replaces it and sets its target, StartSearch rolls rewards and stamps a finish time, and
 * CheckSearchCompletitions either finishes it at once or schedules FinishSearch through
 * CoroutineHandler. Init hooks the pause event and notification registration, so a search still
 * running gets its timer and local notification again. FinishSearch raises OnSearchFinished once
 * per search, guarded by Checked. TryToClaimReward hands out bag rewards, free for bought bags and
 * through Store otherwise, and ClaimReward credits them and saves.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Shop;

public static class BugabooSearcher {
    /// <summary>
    /// Both events start with an empty handler, so raising them needs no null check when nobody
    /// subscribes.
    /// </summary>
    public static event Action<BugabooStealAction> OnSearchFinished = a => {};
    public static event Action OnSearchStarted = () => {};

    /// <summary>
    /// Unity calls Init on load, so the static class subscribes without being attached to any
    /// object.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init() {
        PushManager.OnRegisterNotifications += PushManager_OnRegisterNotifications;
        CoroutineHandler.OnApplicationPauseEvent += CoroutineHandler_OnApplicationPauseEvent;
    }

    static void CoroutineHandler_OnApplicationPauseEvent(bool obj) {
        // Only a false argument, the unpaused state, triggers the check, which completes or
        // reschedules a search whose time ran on meanwhile.
        if(!obj) {
            CheckSearchCompletitions();
        }
    }

    static void PushManager_OnRegisterNotifications() {
        // A notification is scheduled only for a started search whose FinishTime is still ahead,
        // and the stored ticks are turned back into a DateTime for it.
        if(Inventory.CurrentBugabooSearch != null && Inventory.CurrentBugabooSearch.Started && !Inventory.CurrentBugabooSearch.Finished) {
            PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("pushnotification_bugaboo_finished"), new DateTime(Inventory.CurrentBugabooSearch.FinishTime), 1);
        }
    }
        
    public static void CreateNewSearch(BugabooStealTarget target) {
        // Discards any previous search, including its unclaimed bags; StartSearch dereferences the
        // current search, so this must run first.
        Inventory.CurrentBugabooSearch = new BugabooStealAction();
        Inventory.CurrentBugabooSearch.SetTarget(target.ID);
    }
    public static void StartSearch(int bagLevel) {
        Inventory.CurrentBugabooSearch.Start(bagLevel);
        // Adds TotalTime seconds to the current UTC tick count; e.g. 600 s adds 600 × 10,000,000 =
        // 6,000,000,000 ticks.
        Inventory.CurrentBugabooSearch.FinishTime   = (new TimeSpan(DateTime.UtcNow.Ticks) + new TimeSpan(TimeSpan.TicksPerSecond * Inventory.CurrentBugabooSearch.TotalTime)).Ticks;

        OnSearchStarted();
        // Queues the finish callback for the new timer.
        CheckSearchCompletitions();
    }

    public static void CheckSearchCompletitions() {
        if(Inventory.CurrentBugabooSearch != null) {
            // A past FinishTime alone is not enough: Type must also be Finished, which needs a
            // started search with a resolvable target and bags, so an unstarted search (FinishTime
            // 0) is left alone.
            if(Inventory.CurrentBugabooSearch.Finished) {
                if(Inventory.CurrentBugabooSearch.Type == BugabooTimerGUI.BugabooSearchType.Finished) {
                    FinishSearch();
                }
            }
            else {
                Debug.Log("Active Search Found! Invoking finish in: " + (Inventory.CurrentBugabooSearch.TimeLeftInSeconds + 1) + " seconds.");
                // Cancelling under the same key keeps only one finish callback queued. The extra
                // second offsets the truncation of TimeLeftInSeconds: with 59.7 s left it waits 60
                // s, by which time FinishTime has passed.
                CoroutineHandler.CancelMethodInvoke("BugabooSearchEvent");
                CoroutineHandler.Invoke(FinishSearch, Inventory.CurrentBugabooSearch.TimeLeftInSeconds + 1, "BugabooSearchEvent", true);
            }
        }
    }

    static void FinishSearch() {
        // Cancels the pending timer in case this runs early, then zeroes FinishTime so Finished is
        // true from now on.
        CoroutineHandler.CancelMethodInvoke("BugabooSearchEvent");
        Inventory.CurrentBugabooSearch.FinishRepair();
        // Checked makes the event fire at most once per search, even when the check runs again on
        // resume.
        if(!Inventory.CurrentBugabooSearch.Checked)
            OnSearchFinished(Inventory.CurrentBugabooSearch);
        Inventory.CurrentBugabooSearch.Checked = true;
    }


    public static bool HasActiveSearch {
        get {
            // An unstarted search has FinishTime 0 and so counts as inactive here.
            return Inventory.CurrentBugabooSearch != null && !Inventory.CurrentBugabooSearch.Finished;
        }
    }


    public static void TryToClaimReward(int bagLevel) {
        Debug.Log("TryToClaimReward " + bagLevel + " " + Inventory.CurrentBugabooSearch.Bags[bagLevel].ToString());

        BugabooStealActionBag bag = Inventory.CurrentBugabooSearch.Bags[bagLevel];
        // bagLevel indexes Bags, which has three entries from SetTarget. Bags up to the level
        // chosen at start are free; e.g. started with 1, bags 0 and 1 are free and bag 2 must be
        // bought.
        if(bagLevel <= Inventory.CurrentBugabooSearch.BagLevel &&
           !bag.Claimed) {
            // Ingyenes nyeremeny
            object reward = bag.Reward;
            // Marked before crediting, so a second call finds it claimed.
            bag.Claimed = true;
            ClaimReward(reward);
        }
        else if(!bag.Claimed) {
            // Currency bags beyond the bought level cannot be bought, matching the Lost claim
            // type; only item rewards go to the store.
            if(bag.RType != 1) {
                // Ha nem penz
                Store.TryToPurchase(bag.Reward, (rew) => {
                    // Claimed is set only inside the success callback, so a failed purchase leaves
                    // the bag claimable.
                    bag.Claimed = true;
                    OnSuccess(rew);
                }, OnFailNotEnoughCurrency);
            }
        }
    }

    static void OnSuccess(object reward) {
        ClaimReward(reward);
    }

    static void OnFailNotEnoughCurrency(object reward) {
        // Always reports a token shortage, whatever the reward's own price type.
        ShopNotificationGUI.OnFailNotEnoughCurrency(Currency.Token);
    }

    static void ClaimReward(object reward) {
        // Ha penz jutalom
        if(reward is Price) {
            switch(((Price)reward).Type) {
            case Currency.Coin:
                UserData.TotalCoins += ((Price)reward).Amount;
                break;
            case Currency.Token:
                UserData.TotalTokens += ((Price)reward).Amount;
                break;
            }
        }
        // Ha cucc jutalom
        if(reward is PurchasedItem) {
            // Item rewards get their stolen timer started and go to the inventory; an item hidden
            // in its first level is also recorded as found.
            Debug.Log("Claiming " + ((PurchasedItem) reward).Item.Name.Value);
            ((PurchasedItem) reward).Stolen.StartTimer();
            Inventory.AddStolenItem((PurchasedItem) reward);
                    
            if(((PurchasedItem) reward).Item.GetLevel(0).HiddenInLevel) {
                BrisabexData.Instance.FoundItems.Add(((PurchasedItem) reward).ItemID);
            }
        }

        // Saves after either reward kind, and also when the object matches neither.
        Save();
    }



    public static bool AllClaimedOrLost {
        get {
            var cur = Inventory.CurrentBugabooSearch;
            // True only for a finished search in which every bag is claimed or lost; any Free or
            // Price bag keeps it false.
            return cur != null && (cur.Type == BugabooTimerGUI.BugabooSearchType.Finished) && cur.Bags.All(b => b.ClaimType == BugabooRewardClaimType.Claimed || b.ClaimType == BugabooRewardClaimType.Lost);
        }
    }

    public static void Save() {
        BrisabexData.SaveLocal();
    }
}
