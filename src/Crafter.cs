/*
 * Attaches an enchant item to a host item's socket and detaches it again, moving the enchant out
 * of and back into the player's purchased items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shop;

public static class Crafter {
    public static void TryToEnchant(PurchasedItem item, PurchasedItem craft, Action<PurchasedItem, PurchasedItem> OnSuccess, Action<PurchasedItem, PurchasedItem> OnFailMoreThanOne, Action OnFailOutOfSocket) {
        if(item.HasEmptySocket) {
            Craft(item, craft, OnSuccess, OnFailMoreThanOne);
        }
        else {
            // With no empty socket, an enchant whose current level carries the ExtraSocket skill
            // may still go onto an item that has no extra socket yet.
            if(!item.HasExtraSocket && craft.CurrentLevel.SkillInfos.Any(si => si.SkillProperty.Action == SkillProperty.Item_Modifier_ExtraSocket)) {
                Craft(item, craft, OnSuccess, OnFailMoreThanOne);
            }
            else {
                OnFailOutOfSocket();
            }
        }
    }

    static void Craft(PurchasedItem item, PurchasedItem craft, Action<PurchasedItem, PurchasedItem> OnSuccess, Action<PurchasedItem, PurchasedItem> OnFailMoreThanOne) {
        // The same enchant ID is refused twice; otherwise the enchant leaves the owned items only
        // after Craft has run.
        if(item.HasEnchantID(craft.ItemID)) {
            OnFailMoreThanOne(item, craft);
        }
        else {
            item.Craft(craft);
            BrisabexData.Instance.PurchasedItems.Remove(craft);
            OnSuccess(item, craft);
        }
    }

    public static void TryToDecraft(PurchasedItem pItem, PurchasedItem craft) {
        pItem.DeCraft(craft);
        BrisabexData.Instance.PurchasedItems.Add(craft);
    }
}
