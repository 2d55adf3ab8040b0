using System;
using System.Collections.Generic;
using RalroRo.Helpers;
using Shop;

/// <summary>
/// The description bubble that a long press opens over the shop's rows, the level selector's
/// levels and the Bugaboo bags and fields: a title and the lines that tell about the pressed
/// thing, or a hint's text (the level selector's warnings). A shop item or an owned copy whose
/// description has been read is no longer flagged as new.
/// </summary>
public class DescriptionGUI : DescriptionGUIBase<DescriptionGUI>
{
    protected override void SetDescriptionFromType(object item)
    {
        if (item is KeyValuePair<PurchasedItem, bool>)
        {
            var pair = (KeyValuePair<PurchasedItem, bool>)item;
            Describe(pair.Key, pair.Value);
        }
        else if (item is PurchasedItem)
        {
            Describe((PurchasedItem)item, false);
        }
        else if (item is Item)
        {
            Describe((Item)item);
        }
        else if (item is BugabooStealActionBag)
        {
            Describe((BugabooStealActionBag)item);
        }
        else if (item is BugabooStealTarget)
        {
            Describe((BugabooStealTarget)item);
        }
        else if (item is TileMapState)
        {
            Describe((TileMapState)item);
        }
        else if (item is HintMessage)
        {
            base.SetDescriptionFromType(((HintMessage)item).Hint);
        }
        else
        {
            base.SetDescriptionFromType(item);
        }
    }

    void Title(string text)
    {
        textwithimage.AddLine(TextWithImageLineOption.SetFontSize(headerFontSize), text);
    }

    void Line(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            textwithimage.AddLine(TextWithImageLineOption.SetFontSize(descriptionFontSize), text);
        }
    }

    /// <summary>
    /// A shop item not owned: its name and what it does, or what unlocks it while it is locked.
    /// Bundles show their quantity with any special offer added.
    /// </summary>
    void Describe(Item item)
    {
        textwithimage.Clear();
        Title(item.Name.Value);
        if (item.LevelCount > 0 && item.Locked)
        {
            Line(item.GetLockedShopDescription().Value);
        }
        else if (item.Type == ItemType.Consumables)
        {
            Line(item.FormattedDescription);
        }
        else
        {
            Line(item.LevelCount > 0 ? item.GetShopDescription(0).Value : item.Description.Value);
        }

        BrisabexData.Instance.SeenItemsDescriptions.Add(item.ID.ToString());
    }

    /// <summary>
    /// An owned, rented or stolen copy: its level's description, its condition, its
    /// enchantments and, when asked for, what its next level changes.
    /// </summary>
    void Describe(PurchasedItem pItem, bool showUpgrade)
    {
        textwithimage.Clear();
        Title(pItem.Item.Name.Value);
        Line(pItem.Item.GetShopDescription(pItem.Level).Value);

        if (pItem.Rented)
        {
            Line(pItem.Rented.UsesLeft + " uses left");
        }
        else if (pItem.Stolen)
        {
            Line(pItem.Stolen.TimeLeft.GetFormattedTime() + " time left");
        }
        else if (pItem.Item.Type == ItemType.Helmet || pItem.Item.Type == ItemType.Armor)
        {
            Line(pItem.Eternal ? "Condition: Eternal" : "Condition: " + pItem.durabilityInPercentage + "%");
        }

        foreach (PurchasedItem enchant in pItem.Enchantments)
        {
            Line("+ " + enchant.Item.Name.Value);
        }
        foreach (PurchasedItem enchant in pItem.PermanentEnchantsID)
        {
            Line("+ " + enchant.Item.Name.Value);
        }

        if (showUpgrade)
        {
            List<ItemUpgradeStat> stats = pItem.UpgradeStats;
            if (stats != null)
            {
                foreach (ItemUpgradeStat stat in stats)
                {
                    if (stat.Changed)
                    {
                        Line(stat.Name + ": " + stat.OldValue + " > " + stat.NewValue);
                    }
                }
            }
        }

        BrisabexData.Instance.SeenItemsDescriptions.Add(pItem.UUID);
    }

    /// <summary>
    /// A bag of the current search: what it holds once the search is over, else its price.
    /// </summary>
    void Describe(BugabooStealActionBag bag)
    {
        textwithimage.Clear();
        if (Inventory.CurrentBugabooSearch.Type == BugabooTimerGUI.BugabooSearchType.Finished)
        {
            object reward = bag.Reward;
            if (reward is Price)
            {
                Title(((Price)reward).Amount.ToCoinFormattedString() + " " + ((Price)reward).Type);
            }
            else if (reward is PurchasedItem && ((PurchasedItem)reward).Item != null)
            {
                Title(((PurchasedItem)reward).Item.Name.Value);
                Line(((PurchasedItem)reward).Item.GetShopDescription(((PurchasedItem)reward).Level).Value);
            }
        }
        else
        {
            Title(bag.Price.Amount > 0 ? bag.Price.TagFormattedPrice : LanguageManager.Get("shop_button_free"));
            Line(LanguageManager.Get("shop_ask_bags_select"));
        }
    }

    /// <summary>
    /// A field to rob: its name, description and how long the search takes.
    /// </summary>
    void Describe(BugabooStealTarget target)
    {
        textwithimage.Clear();
        Title(target.Name.Value);
        Line(target.Description.Value);
        TimeSpan time = TimeSpan.FromSeconds(target.TimeInSeconds);
        Line(string.Format("{0:D2}h:{1:D2}m", time.Hours + time.Days * 24, time.Minutes));
    }

    /// <summary>
    /// A level of the level selector: its name and what the player has won on it.
    /// </summary>
    void Describe(TileMapState state)
    {
        textwithimage.Clear();
        Title(state.LevelName);
        if (state.IsCompleted)
        {
            Line("Stars: " + state.StarCount + "/3");
            Line("Collectibles: " + state.CollectibleCount + "/3");
            Line("Coins: " + state.TotalCollectedCoin.ToCoinFormattedString());
        }
    }
}
