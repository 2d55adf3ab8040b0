/*
 * Holds the item catalogue as a single ScriptableObject instance. That instance comes from a
 * downloaded asset bundle or from ScriptableObjectHelper. Static properties cache filtered views
 * of the items. TryToPurchase(Price) either deducts coins or tokens, or runs a real-money purchase
 * through IAPHelper. The item and rental overloads build on it to grant or rent items, then save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

namespace Shop
{
    [Serializable]
    public class Store : ScriptableObject
    {
        public List<Item> Items = new List<Item>();
        public List<BugabooStealTarget> BugabooStealTargets = new List<BugabooStealTarget>();
        public List<SpecialOffer> SpecialOfferScheduel = new List<SpecialOffer>();

        public static readonly string[] Years = new string[] { "2015", "2016", "2017" };

        public const string BundleIdentifier = "StoreBundle";

        public const int RandomEquipmentId = 70;
        public const int CoinEquipmentId = 72;

        private static AssetBundle bundle;

        /// <summary>
        /// A new LevelDependence is built on each read. The store counts as unlocked once Kingdom
        /// level 1 is completed.
        /// </summary>
        public static bool Unlocked
        {
            get
            {
                var levelDependence = new LevelDependence();
                levelDependence.Field = FieldTypes.Kingdom;
                levelDependence.Level = 1;

                return TileMapStates.IsLevelCompleted(levelDependence);
            }
        }

        public static AssetBundle Bundle
        {
            get
            {
                return bundle;
            }

            set
            {
                
                bundle = value;
            }
        }

        public static void SetInstance(Store inst)
        {
            instance = inst;
        }

        public static void OnDownloadFinished(AssetBundle returnBundle)
        {
            Bundle = returnBundle;
        }

        /// <summary>
        /// With no bundle, falls back to the loaded or created instance. Otherwise it adopts the
        /// bundle's main asset as the Store. Unload(false) releases the bundle but keeps that asset
        /// alive, and clearing Bundle means a second run takes the fallback.
        /// </summary>
        public static IEnumerator OnInitializingInternal()
        {
            if (Bundle == null)
            {
                instance = Instance;
                yield break;
            }

            SetInstance(Bundle.mainAsset as Store);

            Bundle.Unload(false);
            Bundle = null;

            yield return null;
        }

        private static List<Item> s_Helmets;
        public static List<Item> Helmets
        {
            get
            {
                // Each list is built from Instance.Items on first read and then reused. Changes to
                // Items or the instance are not seen until ClearCache runs.
                return s_Helmets ?? (s_Helmets = Instance.Items.FindAll(t => t.Type == ItemType.Helmet));
            }
        }

        private static List<Item> s_Armors;
        public static List<Item> Armors
        {
            get
            {
                return s_Armors ?? (s_Armors = Instance.Items.FindAll(t => t.Type == ItemType.Armor));
            }
        }

        private static List<Item> s_Equipments;
        public static List<Item> Equipments
        {
            get
            {
                return s_Equipments ?? (s_Equipments = Instance.Items.FindAll(t => t.Type == ItemType.Equipment));
            }
        }

        private static List<Item> s_AllPickups;
        public static List<Item> AllPickups
        {
            get
            {
                // Built from Equipments, excluding ID 7 and RandomEquipmentId. NegativePickups and
                // PositivePickups split this list by IsNegative, so together they cover it
                // exactly.
                return s_AllPickups ?? (s_AllPickups = Equipments.FindAll(t => t.ID != 7 && t.ID != RandomEquipmentId));
            }
        }

        private static List<Item> s_NegativePickups;
        public static List<Item> NegativePickups
        {
            get
            {
                return s_NegativePickups ?? (s_NegativePickups = AllPickups.FindAll(t => t.IsNegative));
            }
        }

        private static List<Item> s_PositivePickups;
        public static List<Item> PositivePickups
        {
            get
            {
                return s_PositivePickups ?? (s_PositivePickups = AllPickups.FindAll(t => t.IsNegative == false));
            }
        }

        private static List<Item> s_Enchancements;
        public static List<Item> Enchancements
        {
            get
            {
                return s_Enchancements ?? (s_Enchancements = Instance.Items.FindAll(t => t.Type == ItemType.Enchance));
            }
        }

        private static List<Item> s_Consumables;
        public static List<Item> Consumables
        {
            get
            {
                return s_Consumables ?? (s_Consumables = Instance.Items.FindAll(t => t.Type == ItemType.Consumables));
            }
        }

        private static List<Item> s_InAppLives;
        public static List<Item> InAppLives
        {
            get
            {
                // The in-app lists are filtered from the cached Consumables list by
                // ConsumableType.
                return s_InAppLives ?? (s_InAppLives = Consumables.FindAll(t => t.ConsumableType == InAppItemType.Life));
            }
        }

        private static List<Item> s_InAppCoins;
        public static List<Item> InAppCoins
        {
            get
            {
                return s_InAppCoins ?? (s_InAppCoins = Consumables.FindAll(t => t.ConsumableType == InAppItemType.Coin));
            }
        }

        private static List<Item> s_InAppTokens;
        public static List<Item> InAppTokens
        {
            get
            {
                return s_InAppTokens ?? (s_InAppTokens = Consumables.FindAll(t => t.ConsumableType == InAppItemType.Token));
            }
        }

        private static List<Item> s_InAppCommons;
        public static List<Item> InAppCommons
        {
            get
            {
                return s_InAppCommons ?? (s_InAppCommons = Consumables.FindAll(t => t.ConsumableType == InAppItemType.Common));
            }
        }

        public static List<Item> AllItems
        {
            get
            {
                // Not cached: returns the live Items list of the current instance.
                return Instance.Items;
            }
        }

        public static List<Item> s_PurchaseableItems;
        public static List<Item> PurchaseableItems
        {
            get
            {
                // Everything that is not a consumable and not hidden.
                return s_PurchaseableItems ?? (s_PurchaseableItems = Instance.Items.FindAll(t => t.Type != ItemType.Consumables && t.Hidden == false));
            }
        }

        /// <summary>
        /// Call after replacing the instance. Every cache is reset, so derived lists such as
        /// PositivePickups are rebuilt from fresh parents rather than stale ones.
        /// </summary>
        public static void ClearCache()
        {
            s_PurchaseableItems = null;
            s_InAppCommons = null;
            s_InAppTokens = null;
            s_InAppCoins= null;
            s_InAppLives = null;
            s_Consumables = null;
            s_Enchancements = null;
            s_PositivePickups = null;
            s_NegativePickups = null;
            s_AllPickups = null;
            s_Equipments = null;
            s_Armors = null;
            s_Helmets = null;
        }

        private static Store instance;

        public static Store Instance
        {
            get
            {
                // Unity's object bool is also false for a destroyed object, so that case reloads
                // too.
                if(!instance)
                {
                    instance = ScriptableObjectHelper.CreateOrLoadInstance<Store>();
                }

                return instance;
            }
        }

        public static void TryToPurchase(Price price, System.Action OnSuccess, System.Action<Currency> OnFailNotEnoughtCurrnecy)
        {
            // Only Coin and Token can fail here. HasEnoughtCurrency treats every other type as
            // affordable.
            if (!HasEnoughtCurrency(price))
            {
                OnFailNotEnoughtCurrnecy(price.Type);
                return;
            }

            switch (price.Type)
            {
                case Currency.Coin:
                    // Coin and Token are deducted, saved and reported as successful synchronously.
                    UserData.TotalCoins -= price.Amount;
                    Save();
                    OnSuccess();
                    break;
                case Currency.Token:
                    UserData.TotalTokens -= price.Amount;
                    Save();
                    OnSuccess();
                    break;
                case Currency.RealMoney:
                {
                    // For real money, OnSuccess runs later, from the IAP success callback. Failure
                    // and cancellation only close the warning with a message, and
                    // OnFailNotEnoughtCurrnecy is not called. Other types, such as VideoAD, have
                    // no branch, so neither callback runs.
                    var warning = new Warning("Connecting to store...");
                    var item = IAPHelper.Instance.GetPurchaseItemFromName(price.RealPriceID);
                    IAPHelper.Buy(item,
                    msg =>
                    {
                        warning.closeAction("Purchase successful. Thank you!");
                        BrisabexData.SaveCloud();
                        OnSuccess();
                        // An exception from Analytics.Transaction is swallowed, so it cannot
                        // escape the success callback after OnSuccess has already run.
                        try
                        {
                            Analytics.Transaction(item.ID, (decimal)item.Price, item.CurrencyCode, null, null);
                        }
                        catch 
                        {

                        }
                    },
                    msg =>
                    {
                        Analytics.LogEvent("Purchase", "failed", null, null);
                        Debug.Log("Handle Fail " + msg);
                        warning.closeAction("Purchase failed");
                    },
                    msg =>
                    {
                        Analytics.LogEvent("Purchase", "cancelled", null, null);
                        Debug.Log("Handle cancelled " + msg);
                        warning.closeAction("Purchase cancelled");

                    });

                    warning.AddButton("Cancel", () =>
                    {
                        // Lets the player abort the pending purchase from the warning dialog.
                        IAPHelper.CancelCurrentPurchase();
                    });
                    WarningGUI.Show(warning);
                }
                break;
            }
        }

        static PurchasedItem Purchase(Item item, int level)
        {
            PurchasedItem alreadyOwnedItem = null;
            // AlwaysOn items always get a fresh PurchasedItem. It is added to AlwaysOnItems unless
            // the item is NonConsumable and an entry with its ItemID already exists.
            if (item.AlwaysOn)
            {
                alreadyOwnedItem = PurchasedItem.New(item);
                if (!item.NonConsumable || !BrisabexData.Instance.AlwaysOnItems.Any(i => i.ItemID == item.ID))
                {
                    BrisabexData.Instance.AlwaysOnItems.Add(alreadyOwnedItem);
                }
            }
            else
            {
                alreadyOwnedItem = BrisabexData.Instance.PurchasedItems.Find(i => i.ItemID == item.ID);
                if (alreadyOwnedItem != null)
                {
                    // Buying an owned item upgrades it. At its last level the item is returned
                    // unchanged.
                    if (alreadyOwnedItem.HasNextLevel)
                    {
                        alreadyOwnedItem.Upgrade();
                    }
                }
                else
                {
                    alreadyOwnedItem = PurchasedItem.New(item);
                    // Only first-time purchases of normal items are flagged NewlyPurchased.
                    alreadyOwnedItem.NewlyPurchased = true;
                    BrisabexData.Instance.PurchasedItems.Add(alreadyOwnedItem);
                }
            }

            return alreadyOwnedItem;
        }

        static PurchasedItem PurchaseCurrency(Item item, int level)
        {
            PurchasedItem alreadyOwnedItem = null;
            if (item.AlwaysOn)
            {
                alreadyOwnedItem = Purchase(item, level);
                UserData.TotalLives = UserData.TotalLives;
                UserData.TotalTokens = UserData.TotalTokens;
                UserData.TotalCoins = UserData.TotalCoins;
            }
            else
            {
                // Only Instant special offers add a bonus. For example, a 500-coin pack with an
                // Instant offer Amount of 100 adds 600 coins.
                int specialOfferBonus = item.SpecialOffer != null && item.SpecialOffer.Type == SpecialOfferType.Instant ? (int)item.SpecialOffer.Amount : 0;

                switch (item.ConsumableType)
                {
                    case InAppItemType.Life:
                        UserData.TotalLives += item.Quantity + specialOfferBonus;
                        break;
                    case InAppItemType.Coin:
                        UserData.TotalCoins += item.Quantity + specialOfferBonus;
                        break;
                    case InAppItemType.Token:
                        UserData.TotalTokens += item.Quantity + specialOfferBonus;
                        break;
                }

                alreadyOwnedItem = Purchase(item, level);
            }

            return alreadyOwnedItem;
        }

        public static void TryToPurchase(Item item, int level, System.Action<PurchasedItem> OnSuccess, System.Action<Currency> OnFailNotEnoughtCurrnecy)
        {
            PurchasedItem pItem = null;
            var lvl = item.GetLevel(level);

            // The price comes from the requested level. For Coin and Token the item is granted
            // inside the success callback. Save runs as soon as TryToPurchase returns, which for
            // real money is before the asynchronous grant.
            TryToPurchase(lvl.Price, () =>
            {
                switch (item.Type)
                {
                    case ItemType.Armor:
                    case ItemType.Helmet:
                    case ItemType.Equipment:
                    case ItemType.Enchance:
                        pItem = Purchase(item, level);
                        break;
                    case ItemType.Consumables:
                        pItem = PurchaseCurrency(item, level);
                        break;
                }

                // pItem stays null if item.Type matches none of the cases.
                OnSuccess(pItem);

            }, OnFailNotEnoughtCurrnecy);

            Save();
        }

        public static void TryToPurchase(object reward, System.Action<object> OnSuccess, System.Action<object> OnFailNotEnoughtCurrnecy)
        {
            // A Price reward is always reported as a failure.
            if (reward is Price)
            {
                OnFailNotEnoughtCurrnecy(reward);
            }
            else if (reward is PurchasedItem)
            {
                var item = (PurchasedItem)reward;
                // Rentable PurchasedItems are charged their rental price. This overload does not
                // call Save itself. For a rental price that is not Coin or Token, the
                // affordability check passes but no case matches, so no callback runs.
                if (!HasEnoughtCurrency(item.CurrentLevel.Rentable.price.Clone()))
                {
                    OnFailNotEnoughtCurrnecy(reward);
                }
                else
                {
                    switch (item.CurrentLevel.Rentable.price.Type)
                    {
                        case Currency.Coin:
                            UserData.TotalCoins -= item.CurrentLevel.Rentable.price.Amount;
                            OnSuccess(reward);
                            break;
                        case Currency.Token:
                            UserData.TotalTokens -= item.CurrentLevel.Rentable.price.Amount;
                            OnSuccess(reward);
                            break;
                    }
                }
            }
            else
            {
                OnFailNotEnoughtCurrnecy(reward);
            }
        }

        public static void TryToRent(PurchasedItem item, System.Action<PurchasedItem> OnSuccess, System.Action<Currency> OnFailNotEnoughtCurrnecy)
        {
            // On success the item moves from Inventory.RentableItems to RentedItems and the change
            // is saved. On failure the caller gets the rental price's currency.
            TryToPurchase(item.CurrentLevel.Rentable.price,
                () =>
                {
                    BrisabexData.Instance.RentedItems.Add(item);
                    Inventory.RentableItems.Remove(item);
                    Store.Save();
                    OnSuccess(item);
                }, curr =>
                {
                    OnFailNotEnoughtCurrnecy(item.CurrentLevel.Rentable.price.Type);
                });
        }

        public static bool HasEnoughtCurrency(Price price)
        {
            // Example: 250 coins against a 300-coin price returns false. Non-coin, non-token
            // prices always return true.
            switch (price.Type)
            {
                case Currency.Coin:
                    return UserData.TotalCoins >= price.Amount;
                case Currency.Token:
                    return UserData.TotalTokens >= price.Amount;
                default:
                    return true;
            }
        }

        public static void Save()
        {
            BrisabexData.SaveLocal();
        }

        public static Item GetItemByID(int itemID)
        {
            // Returns null when no item has that ID.
            return Instance.Items.Find(t => t.ID == itemID);
        }
    }
}
