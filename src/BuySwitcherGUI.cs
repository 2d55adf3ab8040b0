/*
 * Fills a vertical scroll rect with the shop items of the selected panel type, or with rentable
 * items for any other type, and runs the rent offer's countdown and speed-up price. Setting
 * CurrentType triggers Refresh plus a tween that drives rentvisibility to show or collapse the
 * rent timer strip. Update reprices the speed-up every frame from the time left. SpeedUpButton
 * charges that same price, then clears the expiry and refreshes.
 */
using System;
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class BuySwitcherGUI : RalroRoBehaviour
{
    public OptimizedVerticalScrollRect SRect;
    public BuySwitcherItemGUI Prefab;
    public RectTransform Timer;
    public Text TimerText;    
    private float m_rentVisibility;

    public Text RentSpeedButtonText;


    private Shop.Item refreshItem;
    /// <summary>
    /// Lazily caches the first store item with ID 74. If no such item exists, the field stays null
    /// and the search repeats on every access.
    /// </summary>
    public Shop.Item RefreshItem
    {
        get
        {
            if (refreshItem == null)
            {
                refreshItem = Shop.Store.Instance.Items.Find(item => item.ID == 74);
            }

            return refreshItem;
        }
    }
	
    List<BuySwitcherItemGUI> items = new List<BuySwitcherItemGUI>();
    private TweenRunner<ActionTween> rentVisibilityTween = new TweenRunner<ActionTween>() { continuous = true };

    /// <summary>
    /// Tween value from 0 to 1. It scales the timer strip vertically and moves the list's top
    /// offset down to make room, from -3 at 0 to -39 at 1.
    /// </summary>
    public float rentvisibility
    {
        get
        {
            return m_rentVisibility;
        }
        set
        {
            m_rentVisibility = value;

            Timer.localScale = new Vector3(1, value, 1);
            SRect.GetComponent<RectTransform>().offsetMax = SRect.GetComponent<RectTransform>().offsetMax.SetY(-36 * value - 3);
        }
    }

    private ShopBuyGUI.BuyPanelType currentType;
    public ShopBuyGUI.BuyPanelType CurrentType
    {
        get
        {
            return currentType;
        }
        set
        {
            var prev = currentType;
            currentType = value;
            // Refresh gets true only when the type really changed, and that is what resets the
            // scroll to the top.
            Refresh(prev != currentType);

            if (value == ShopBuyGUI.BuyPanelType.Rent)
            {
                // The Rent branch and the other branch differ only in the sign of the duration
                // passed to ActionTween.Start.
                ActionTween.Start(this, ref rentVisibilityTween, (perc) =>
                {
                    rentvisibility = perc;
                }, 0.2f);
            }
            else
            {
                ActionTween.Start(this, ref rentVisibilityTween, (perc) =>
                {
                    rentvisibility = perc;
                }, -0.2f);
            }
        }
    }

	public void Awake ()
	{
		items.Add(Prefab);

	}

	public void Refresh (bool typeChanged = true)
	{
	    UnlockItemGUI.Show(() => {});

        List<Shop.Item> enumerable;
        var rents = new List<Shop.PurchasedItem>();

	    switch (CurrentType)
	    {
	        case ShopBuyGUI.BuyPanelType.Helmet:
                enumerable = Shop.Store.Helmets;
                // Snapshot of the order before sorting, used as the final tie-breaker because
                // List.Sort is not stable.
                var originalOrder = new List<Shop.Item>(enumerable);
	            // Sorts the Store.Helmets list itself, not a copy. Helmets that are not maxed come
	            // first, then lower level-0 grade, then the earlier snapshot position. For
	            // example, two unmaxed helmets of equal grade keep their original relative order.
	            enumerable.Sort(
	                (i, j) => {
	                    var i_maxed =  i.GetState(Inventory.PurchasedItems.Find(it => it.ItemID == i.ID)) == Shop.ShopItemState.Maxed;
	                    var j_maxed = j.GetState(Inventory.PurchasedItems.Find(it => it.ItemID == j.ID)) == Shop.ShopItemState.Maxed;

	                    if (!i_maxed && j_maxed)
	                    {
	                        return -1;
	                    }
                        if (i_maxed && !j_maxed)
	                    {
	                        return 1;
	                    }

	                    var gradeComparsion = ((int) i.GetLevel(0).Grade).CompareTo((int) j.GetLevel(0).Grade);
                        var listIndexComparison = originalOrder.IndexOf(i).CompareTo(originalOrder.IndexOf(j));

	                    return gradeComparsion == -1 ? -1 : gradeComparsion > 0 ? 1 : listIndexComparison;
	                });
	            break;
	        case ShopBuyGUI.BuyPanelType.Armor:
                enumerable = Shop.Store.Armors;
	            break;
	        case ShopBuyGUI.BuyPanelType.Equipment:
                enumerable = Shop.Store.Equipments;
	            break;
	        case ShopBuyGUI.BuyPanelType.Enchant:
                enumerable = Shop.Store.Enchancements;
	            break;
	        default:
	            // Any other type, including the rent panel, lists Inventory.RentableItems instead
	            // of store items.
	            enumerable = null;
	            rents = Inventory.RentableItems;
	            break;
	    }

	    if (typeChanged)
	    {
	        SRect.verticalNormalizedPosition = 1;
            SRect.StopMovement();
	    }
        
	    if (enumerable != null )
	    {
             // Hidden items are filtered into a fresh list, so the store list itself keeps them.
             enumerable = new List<Shop.Item>(enumerable.FindAll(item => !item.Hidden));

            SRect.Setup();

	        // Fill is set before the elements are added; rent rows get ItemCopyRent instead.
	        SRect.Fill = ItemCopy;

	        for (var i = 0; i < enumerable.Count; i++)
	        {
	            this.SRect.AddElement(enumerable[i]);
	        }

	        SRect.Finish();
	    }
        else if (rents != null)
        {
            SRect.Setup();

            SRect.Fill = ItemCopyRent;

            for (var i = 0; i < rents.Count; i++)
            {
                this.SRect.AddElement(rents[i]);
            }

            SRect.Finish();
        }
    }

    public void ItemCopy(object from, Component to)
    {
        var plus = (Shop.Item)from;
        var switcherItemGUI = to.GetComponent<BuySwitcherItemGUI>();
        switcherItemGUI.Setup(plus, this, this.CurrentType);
    }

    public void ItemCopyRent(object from, Component to)
    {
        var plus = (Shop.PurchasedItem)from;
        var switcherItemGUI = to.GetComponent<BuySwitcherItemGUI>();
        switcherItemGUI.SetupRent(plus, this, this.CurrentType);
    }
	
	public void Update ()
	{
        // Read first: the rent offer's getter sets the expiry the timer counts down to (0 on a save
        // that never read the offer) and renews an offer that has run out.
        var offer = Inventory.RentableItems;
        var ts = new DateTime(BrisabexData.Instance.RentExpirationTime) - DateTime.UtcNow;
	    TimerText.text = LanguageManager.Get("rent_newitems_label") + " " + string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);

	    var price = RefreshItem.GetLevel(0).Price.Clone();

	    // The price scales linearly with the time left against three hours and never drops below
	    // 1. A base of 30 with 5400 s left costs 30 * 5400 / 10800 = 15. More than three hours
	    // left costs above base, and an expired offer costs 1.
	    var priceAmount = Mathf.Max(1, price.Amount * (float)ts.TotalSeconds / (3 * 3600)); // 3 часа сокращения максимум
        price.Amount = Mathf.RoundToInt(priceAmount);

        RentSpeedButtonText.text = price.TagFormattedPrice;
	}

    public void SpeedUpButton()
    {
        var ts = new DateTime(BrisabexData.Instance.RentExpirationTime) - DateTime.UtcNow;

        var price = RefreshItem.GetLevel(0).Price.Clone();

        // Uses the same formula as Update, so the charge matches the price shown on the button at
        // that moment.
        var priceAmount = Mathf.Max(1, price.Amount * (float)ts.TotalSeconds / (3 * 3600)); // 3 часа сокращения максимум
        price.Amount = Mathf.RoundToInt(priceAmount);

        Shop.Store.TryToPurchase(price, () =>
        {
            // A zero expiry lies in the past, so the next RentableItems read renews the offer.
            // Refresh(false) keeps the scroll position.
            BrisabexData.Instance.RentExpirationTime = 0;
            Refresh(false);
        }, (curr) => { ShopNotificationGUI.OnFailNotEnoughCurrency(curr); });
    }
}
