using System.Linq;
using RalroRo.Attributes;
using Shop;
using UnityEngine.EventSystems;

/// <summary>
/// The Bugaboo search tab: choose a field to rob, pick how many of its three bags to prepay (the
/// first is free), wait out the search or pay tokens to end it at once, then claim the bags. A bag
/// beyond the prepaid ones can still be bought after the search if it holds an item; its money is
/// lost.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Ask")]
public class ShopAskGUI : ShopGUI<ShopAskGUI>
{
    public BugabooSwitcherGUI Switcher;
    public BugabooTimerGUI Timer;
    public BugabooBagsGUI Bags;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        Timer.SpeedUp.onClick.RemoveAllListeners();
        Timer.SpeedUp.onClick.AddListener(OnSpeedUpButton);
        BindBag(Bags.Bag1, 0);
        BindBag(Bags.Bag2, 1);
        BindBag(Bags.Bag3, 2);
    }

    void BindBag(BugabooBagGUI bag, int index)
    {
        bag.button.onClick.RemoveAllListeners();
        bag.button.onClick.AddListener(() => OnBagButton(index));
    }

    public override void OnShow()
    {
        base.OnShow();
        Refresh();
    }

    public override void OnHide()
    {
        base.OnHide();
        Timer.OnHide();
    }

    public static void Refresh()
    {
        ShopAskGUI panel = RalroRoSingleton<ShopAskGUI>.Instance;
        panel.Switcher.Refresh(panel.CurrentTarget);
        panel.Timer.Refresh();
        panel.Bags.Refresh();
    }

    /// <summary>
    /// The target of the current search, if one was chosen.
    /// </summary>
    BugabooStealTarget CurrentTarget
    {
        get
        {
            BugabooStealAction search = Inventory.CurrentBugabooSearch;
            if (search.Bags == null)
            {
                return null;
            }
            return Store.Instance.BugabooStealTargets.Find(t => t.ID == search.TargetID);
        }
    }

    /// <summary>
    /// Chooses the field to rob. A running search keeps its target, and so does a finished one
    /// while a prepaid bag waits to be claimed (the player is reminded to claim it).
    /// </summary>
    public static void SelectStealTarget(BugabooStealTarget target, PointerEventData eventData)
    {
        BugabooStealAction search = Inventory.CurrentBugabooSearch;
        if (BugabooSearcher.HasActiveSearch)
        {
            return;
        }
        if (search.Started && search.Bags != null && search.Bags.Any(b => b.ClaimType == BugabooRewardClaimType.Free))
        {
            ShopNotificationGUI.DisplayText(LanguageManager.Get("shop_ask_bugaboo_claim"));
            return;
        }

        BugabooSearcher.CreateNewSearch(target);
        BugabooSearcher.Save();
        Refresh();
    }

    /// <summary>
    /// Before the search a bag starts it with that bag and the ones before it prepaid, for the
    /// bag's price; after the search it claims the bag.
    /// </summary>
    public void OnBagButton(int index)
    {
        switch (Inventory.CurrentBugabooSearch.Type)
        {
            case BugabooTimerGUI.BugabooSearchType.NotStarted:
                StartSearch(index);
                break;
            case BugabooTimerGUI.BugabooSearchType.Finished:
                BugabooSearcher.TryToClaimReward(index);
                Refresh();
                break;
        }
    }

    static void StartSearch(int bagLevel)
    {
        Price price = Inventory.CurrentBugabooSearch.Bags[bagLevel].Price;
        if (price.Amount <= 0)
        {
            OnSearchPaid(bagLevel);
        }
        else
        {
            Store.TryToPurchase(price.Clone(), () => OnSearchPaid(bagLevel), ShopNotificationGUI.OnFailNotEnoughCurrency);
        }
    }

    static void OnSearchPaid(int bagLevel)
    {
        BugabooSearcher.StartSearch(bagLevel);
        BugabooSearcher.Save();
        Refresh();
    }

    /// <summary>
    /// Pays the speed-up price and ends the search at once.
    /// </summary>
    public void OnSpeedUpButton()
    {
        Store.TryToPurchase(Inventory.CurrentBugabooSearch.SpeedUpPrice, () =>
        {
            Inventory.CurrentBugabooSearch.FinishRepair();
            BugabooSearcher.CheckSearchCompletitions();
            BugabooSearcher.Save();
        }, ShopNotificationGUI.OnFailNotEnoughCurrency);
    }

    /// <summary>
    /// Told by the timer when a search ends: the bags now show what they hold.
    /// </summary>
    public static void OnSearchFinished()
    {
        if (Initialized)
        {
            Refresh();
        }
    }
}
