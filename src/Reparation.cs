/*
 * Tracks one item repair at a time and finishes it on a timer. The persisted state is a
 * RepairingItem in BrisabexData.Instance.CurrentRepair, which holds the item's UUID plus the
 * ReEquip and Seen flags. The CurrentRepair property turns that UUID back into the matching
 * PurchasedItem. Assigning it starts the repair and arms a CoroutineHandler invoke keyed
 * "RepairFinishEvent". Resuming the app re-runs the completion check. FinishRepair re-equips the
 * item if flagged, shows a message, clears the state, raises OnItemRepairFinished and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Repairer
{
    /// <summary>
    /// Starts with an empty handler, so invoking it with no subscribers does not throw.
    /// </summary>
    public static event Action<Shop.PurchasedItem> OnItemRepairFinished = (a) => { };

    /// <summary>
    /// Unity calls Init once at startup with no scene object needed, so these static subscriptions
    /// exist before any repair is started.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        PushManager.OnRegisterNotifications += PushManager_OnRegisterNotifications;
        CoroutineHandler.OnApplicationPauseEvent += CoroutineHandler_OnApplicationPauseEvent;
    }

    /// <summary>
    /// A false argument means the app is resuming, so a repair whose time ran out while paused is
    /// completed or rescheduled on return.
    /// </summary>
    private static void CoroutineHandler_OnApplicationPauseEvent(bool obj)
    {
        if (!obj)
        {
            CheckRepairItemCompletitions();
        }
    }

    private static void PushManager_OnRegisterNotifications()
    {
        if (CurrentRepair != null)
        {
            // RepairFinishTime is passed to the DateTime(long) constructor, so it is treated as a
            // tick count for the local notification.
            PushManager.ScheduleLocalNotification(string.Empty, LanguageManager.Get("pushnotification_repair_finished"), new DateTime(CurrentRepair.RepairFinishTime), 1);
        }
    }

    [JsonIgnore (JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static Shop.PurchasedItem CurrentRepair
    {
        get
        {
            // Uses RepairingItem's implicit bool: no state, or state with an empty ID, means no
            // repair.
            if (!BrisabexData.Instance.CurrentRepair)
            {
                return null;
            }

            // Returns null when no purchased item has the stored UUID.
            return BrisabexData.Instance.PurchasedItems.Find(item => item.UUID == BrisabexData.Instance.CurrentRepair.ID);
        }

        set
        {
            // A new RepairingItem is created each time, so ReEquip and Seen reset to false. The
            // pending invoke is cancelled so an earlier repair's timer cannot finish the new one.
            BrisabexData.Instance.CurrentRepair = value == null ? null : new RepairingItem(value.UUID);
            CoroutineHandler.CancelMethodInvoke("RepairFinishEvent");

            // Reads back through the getter, so a value whose UUID is not in PurchasedItems starts
            // nothing.
            if (CurrentRepair != null)
            {
                CurrentRepair.StartRepair();
                CheckRepairItemCompletitions();
            }
        }
    }

    [JsonIgnore (JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static bool ItemFinishedButNotSeen
    {
        get
        {
            // Reading this property has a side effect: it marks the repair seen. It therefore
            // returns true at most once for each finished repair.
            if (BrisabexData.Instance.CurrentRepair != null && CurrentRepair.RepairFinished && !BrisabexData.Instance.CurrentRepair.Seen)
            {
                BrisabexData.Instance.CurrentRepair.Seen = true;
                return true;
            }

            return false;
        }
    }

    public static void SetCurrentRepairSeen()
    {
        // Same condition as ItemFinishedButNotSeen, but only marks the repair seen and returns
        // nothing.
        if (BrisabexData.Instance.CurrentRepair != null && CurrentRepair.RepairFinished && !BrisabexData.Instance.CurrentRepair.Seen)
        {
            BrisabexData.Instance.CurrentRepair.Seen = true;
        }
    }

    public static void StartNewRepair(Shop.PurchasedItem item, bool repairingEquippedItem)
    {
        CurrentRepair = item;
        // These flags must be set after the assignment, because the setter replaces the
        // RepairingItem and would discard earlier values.
        BrisabexData.Instance.CurrentRepair.ReEquip = repairingEquippedItem;
        BrisabexData.Instance.CurrentRepair.Seen = false;
    }

    public static void CheckRepairItemCompletitions()
    {
        // Either finishes at once, or cancels and re-arms a single invoke that fires after
        // RepairDuration seconds. Calling it again therefore never stacks timers.
        if (CurrentRepair != null)
        {
            if (CurrentRepair.RepairFinished)
            {
                Debug.Log("Finished Repair Found!");
                FinishRepair();
            }

            else
            {
                Debug.Log("Active Repair Found! Invoking finish in: " + CurrentRepair.RepairDuration + "seconds. + (" + CurrentRepair.normalizedDurability + ")");
                CoroutineHandler.CancelMethodInvoke("RepairFinishEvent");
                CoroutineHandler.Invoke(FinishRepair, CurrentRepair.RepairDuration, "RepairFinishEvent");
            }
        }
    }

    static void FinishRepair()
    {
        CurrentRepair.FinishRepair();

        // ReEquip is read here because the stored state is dropped below.
        if (BrisabexData.Instance.CurrentRepair.ReEquip)
        {
            Equipment.Equip(CurrentRepair);
            ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_item_repair_finished_and_reequipped", CurrentRepair.Item.Name.Value));
        }
        else
        {
            ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_item_repair_finished", CurrentRepair.Item.Name.Value));
        }

        // The item is captured before clearing, because afterwards the getter returns null. The
        // event and the DamagedItemsSeen cleanup both use this captured reference.
        Shop.PurchasedItem purchasedItem = CurrentRepair;
        CurrentRepair = null;
        OnItemRepairFinished(purchasedItem);

        BrisabexData.Instance.DamagedItemsSeen.Remove(purchasedItem.UUID);

        Save();
    }

    /// <summary>
    /// Completes every damaged item at once. Two or more items give one summary message. Exactly
    /// one item gives an item-specific message, and damagedItems[0] is re-equipped if a tracked
    /// repair has ReEquip set. Zero items show nothing. Clearing CurrentRepair afterwards also
    /// cancels any pending finish invoke.
    /// </summary>
    public static void RepairAllItem()
    {
        List<Shop.PurchasedItem> damagedItems = Inventory.DamagedItems;
        foreach (var item in damagedItems)
        {
            item.FinishRepair();
        }

        if (damagedItems.Count > 1)
        {
            ShopNotificationGUI.DisplayText(LanguageManager.Get("shop_repair_allrepaired_success"));
        }
        else if(damagedItems.Count == 1)
        {
            if (BrisabexData.Instance.CurrentRepair && BrisabexData.Instance.CurrentRepair.ReEquip)
            {
                Equipment.Equip(damagedItems[0]);
                ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_item_repair_finished_and_reequipped", damagedItems[0].Item.Name.Value));
            }
            else
            {
                ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_item_repair_finished", damagedItems[0].Item.Name.Value));
            }
        }

        CurrentRepair = null;
        Save();
    }

    public static void FinishedCurrentRepair()
    {
        // Expects an active repair: FinishRepair dereferences CurrentRepair without a null check.
        FinishRepair();
    }

    public static void Save()
    {
        BrisabexData.SaveLocal();
    }
}

/// <summary>
/// Persisted through ProtoBuf member numbers 1 to 3, which saved data depends on.
/// </summary>
[Serializable]
[ProtoBuf.ProtoContract]
public class RepairingItem
{
    [ProtoBuf.ProtoMember(1)]
    public string ID;
    [ProtoBuf.ProtoMember(2)]
    public bool ReEquip;
    [ProtoBuf.ProtoMember(3)]
    public bool Seen;

    /// <summary>
    /// Parameterless constructor used when deserializing.
    /// </summary>
    public RepairingItem()
    {

    }

    public RepairingItem(string uUID)
    {
        this.ID = uUID;
    }

    /// <summary>
    /// True only for a non-null instance with a non-empty ID. Callers use this as "a repair is in
    /// progress".
    /// </summary>
    public static implicit operator bool(RepairingItem item)
    {
        return item != null && !string.IsNullOrEmpty(item.ID);
    }
}
