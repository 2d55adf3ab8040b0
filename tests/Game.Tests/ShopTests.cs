/*
 * Exercises the shop's rules directly against the game's static managers: buying and failing to
 * buy, upgrades, rents, real-money purchases, crafting, equipping, repairs, the bugaboo search and
 * the day's special offers. The constructor sets the state every test builds on, and Dispose
 * resets the offers, the frame length and the loaded save a test may have changed. Buy wraps
 * Store.TryToPurchase and fails the test through Fail when funds run short; Damage lowers
 * durability hit by hit. Every balance asserted is traced from the starting 1000 coins or from
 * what the test sets.
 */
using System.Collections.Generic;
using System.Linq;
using RalroRo.Extensions;
using Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop's jobs, each through Store, Inventory, PurchasedItem, Repairer and BugabooSearcher
    /// as the shop's screens call them. Every test starts from a new player's save in a fresh
    /// folder: the starter helmet (1) and armor (4), the always-on gauntlets (7), 1000 coins; and
    /// the Kingdom's second level done, which opens the shop (and unlocks the magnet).
    /// </summary>
    public class ShopTests : GameTest
    {
        public ShopTests()
        {
            // ClearAll comes first so the new player's save exists before the level stat is added.
            StorageManager.ClearAll();
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1).AddStat(new TileMapStat());
            // As in a new process: no level has been started (equipping waits for a level's end).
            GameControl.FirstStart = false;
            Equipment.RefreshSkills();
            // As after a scene load: no shop panel open or moving.
            ShopGUIHolder.Clear();
            // The billing plug-in answers whichever test first shows a real-money price.
            IAPHelperInterface.Register();
        }

        public override void Dispose()
        {
            // Offers are static, so they are cleared to keep the next test's prices unchanged.
            SpecialOfferManager.CurrentSpecialOffers = null;
            // Puts back the 60 fps frame length for tests that lengthen frames to let timers pass
            // quickly.
            PlayerLoop.FrameDuration = 1f / 60f;
            StorageManager.ClearAll();
            base.Dispose();
        }

        static void Fail(Currency currency)
        {
            // Serves as the not-enough-currency callback wherever a purchase must succeed.
            Assert.Fail("not enough " + currency);
        }

        static PurchasedItem Buy(int itemID, int level = 0)
        {
            PurchasedItem bought = null;
            // For coin and token prices the success callback runs before TryToPurchase returns,
            // which is why bought is checked at once.
            Store.TryToPurchase(Store.GetItemByID(itemID), level, p => bought = p, Fail);
            Assert.NotNull(bought);
            return bought;
        }

        [Fact]
        public void BuyingWithCoinsTakesThePriceAndTheSaveKeepsTheItem()
        {
            Item magnet = Store.GetItemByID(8);
            Assert.Equal(Currency.Coin, magnet.GetLevel(0).Price.Type);
            Assert.Equal(500, magnet.GetLevel(0).Price.Amount);
            Assert.Equal(ShopItemState.New, magnet.GetState(null));

            PurchasedItem bought = Buy(8);

            // The magnet's 500 coins leave 500 of the 1000.
            Assert.Equal(500, UserData.TotalCoins);
            Assert.Same(bought, Inventory.PurchasedItems.Find(p => p.ItemID == 8));
            Assert.True(bought.NewlyPurchased);
            Assert.Equal(ShopItemState.Upgradeable, magnet.GetState(bought));

            // ClearAll reloads from disk; the purchase must survive with the same UUID at level 0.
            StorageManager.ClearAll();

            Assert.Equal(500, UserData.TotalCoins);
            PurchasedItem loaded = Inventory.PurchasedItems.Find(p => p.ItemID == 8);
            Assert.NotNull(loaded);
            Assert.Equal(bought.UUID, loaded.UUID);
            Assert.Equal(0, loaded.Level);
        }

        [Fact]
        public void WithTooFewCoinsNothingChangesAndTheShopSaysWhyThenOpensTheInAppTab()
        {
            // 100 coins is below the magnet's 500.
            UserData.TotalCoins = 100;
            Item magnet = Store.GetItemByID(8);

            // The real notification handler is the failure callback, so its text is what gets
            // checked.
            Store.TryToPurchase(magnet, 0, p => Assert.Fail("bought"), ShopNotificationGUI.OnFailNotEnoughCurrency);

            Assert.Equal(100, UserData.TotalCoins);
            Assert.DoesNotContain(Inventory.PurchasedItems, p => p.ItemID == 8);
            Assert.Equal(LanguageManager.Get("notification_purchase_fail_notenough_coin"), ShopNotificationGUI.Instance.Text.text);
            // The first failure only notifies; the in-app tab is not created yet.
            Assert.False(RalroRoSingleton<ShopInAppGUI>.Initialized);

            // A second failed try opens the in-app tab.
            Store.TryToPurchase(magnet, 0, p => Assert.Fail("bought"), ShopNotificationGUI.OnFailNotEnoughCurrency);

            ShopInAppGUI inApp = RalroRoSingleton<ShopInAppGUI>.Instance;
            // translatingSelf turns false once the panel stops moving; the wait allows 120 frames.
            Assert.True(PlayerLoop.RunUntil(() => inApp.isVisible && !inApp.translatingSelf, 120));
            Assert.Same(inApp, ShopGUI<ShopInAppGUI>.ActivePanels.Peek());
            // Opened for the coins with no filter: every group of bundles is listed.
            Assert.Null(ShopInAppGUI.type);

            // Closing the tab fades its backing from the shown colour to clear, not the other way.
            Image backing = inApp.GetComponent<Image>();
            // Starting at alpha 0.5, one frame later the alpha must lie between 0.4 and 0.5, so
            // the fade runs downward from the shown colour.
            backing.color = new Color(0f, 0f, 0f, 0.5f);
            inApp.Hide();
            PlayerLoop.RunFrames(1);
            Assert.InRange(backing.color.a, 0.4f, 0.5f);
            Assert.True(PlayerLoop.RunUntil(() => !inApp.isVisible, 120));
            // Once hidden, the alpha has reached clear.
            Assert.InRange(backing.color.a, 0f, 0.001f);
        }

        /// <summary>The Buy tab opened and come in, on the list of the given kind.</summary>
        static ShopBuyGUI BuyTab(ShopBuyGUI.BuyPanelType type)
        {
            ShopBuyGUI buy = RalroRoSingleton<ShopBuyGUI>.Instance;
            buy.Show();
            // Waits for the tab to finish coming in before selecting the list; the two frames
            // after the selection let the list fill.
            Assert.True(PlayerLoop.RunUntil(() => buy.isVisible && !buy.translatingSelf, 120));
            buy.SelectType(type);
            PlayerLoop.RunFrames(2);
            return buy;
        }

        [Fact]
        public void TheBuyTabsTimerCountsDownFromTheRentOffersExpiry()
        {
            ShopBuyGUI buy = BuyTab(ShopBuyGUI.BuyPanelType.Helmet);
            // The timer must read 02:59 and any two digits, within a minute of three hours left.
            Assert.Matches("^" + LanguageManager.Get("rent_newitems_label") + @" 02:59:\d\d$", buy.Switcher.TimerText.text);
        }

        [Fact]
        public void TheMagnetsRowOfTheBuyTabStartsNoFingerTutorialThatWouldLockTheShop()
        {
            // The finger tutorial could show (the magnet not bought, 1000 coins), but it starts at
            // the level selector's door, not at the rows the list fills.
            TutorialSequenceManager.ActiveSequenceID = -1;
            Assert.True(TutorialSequenceManager.SequenceCanShow(0));
            ShopBuyGUI buy = BuyTab(ShopBuyGUI.BuyPanelType.Equipment);
            Assert.Contains(buy.GetComponentsInChildren<BuySwitcherItemGUI>(), row => row.Title.text == "Coin Magnet");
            // Still -1 after the list filled, so no row started a sequence.
            Assert.Equal(-1, TutorialSequenceManager.ActiveSequenceID);
        }

        [Fact]
        public void AnOwnedItemIsUpgradedToItsNextLevelUntilTheLast()
        {
            // 50 tokens cover the second upgrade, which costs 20.
            UserData.TotalTokens = 50;
            PurchasedItem helmet = Inventory.Helmets.Single();
            Item squire = helmet.Item;
            Assert.Equal(1, squire.ID);
            Assert.Equal(ShopItemState.Upgradeable, squire.GetState(helmet));

            // As the buy tab: an owned item buys its next level.
            Assert.Same(helmet, Buy(1, helmet.Level + 1));
            Assert.Equal(1, helmet.Level);
            // The first upgrade costs 300 coins: 1000 down to 700.
            Assert.Equal(700, UserData.TotalCoins);
            // The new level raises the maximum to 80 and refills durability to full.
            Assert.Equal(80, helmet.CurrentLevel.MaxDurability);
            Assert.Equal(1f, helmet.normalizedDurability);

            Buy(1, helmet.Level + 1);
            Assert.Equal(2, helmet.Level);
            // The second upgrade costs 20 tokens: 50 down to 30.
            Assert.Equal(30, UserData.TotalTokens);
            Assert.False(helmet.HasNextLevel);
            Assert.Equal(ShopItemState.Maxed, squire.GetState(helmet));

            // A level past the last reads as the last one.
            helmet.Level = squire.LevelCount;
            Assert.Same(squire.GetLevel(2), helmet.CurrentLevel);
            Assert.Equal(2, helmet.Level);
        }

        [Fact]
        public void ARentedItemIsWornForItsUsesAndThenTheRentEnds()
        {
            // Balances high enough for any rent price in either currency.
            UserData.TotalCoins = 10000;
            UserData.TotalTokens = 1000;
            List<PurchasedItem> offer = Inventory.RentableItems;
            Assert.Equal(3, offer.Count);
            PurchasedItem rent = offer[0];
            Price price = rent.CurrentLevel.Rentable.price;
            Assert.True(rent.Rented);

            PurchasedItem rented = null;
            Store.TryToRent(rent, p => rented = p, Fail);

            Assert.Same(rent, rented);
            Assert.Contains(rent, BrisabexData.Instance.RentedItems);
            Assert.DoesNotContain(rent, Inventory.RentableItems);
            // Only the currency the price names is charged; the other balance stays at its start.
            Assert.Equal(price.Type == Currency.Coin ? 10000 - price.Amount : 10000, UserData.TotalCoins);
            Assert.Equal(price.Type == Currency.Token ? 1000 - price.Amount : 1000, UserData.TotalTokens);

            Equipment.Equip(rent);
            Assert.True(rent.Equipped);

            int uses = rent.Rented.UsesLeft;
            Assert.True(uses > 0);
            // Each use lowers the count, and the item must stay equipped up to the last use.
            for (int i = 0; i < uses; i++)
            {
                Assert.True(rent.Equipped);
                rent.DecreaseUsesCount();
            }

            Assert.Equal(0, rent.Rented.UsesLeft);
            // At zero uses it is unequipped and listed among RecentlyDamaged.
            Assert.False(rent.Equipped);
            Assert.Contains(rent, Inventory.RecentlyDamaged);
        }

        [Fact]
        public void ARealMoneyItemIsGrantedOnlyOncePaid()
        {
            IAPHelper.init();
            // Three frames after init let the billing plug-in load its products, so the lookup
            // below finds the pack's real price id.
            PlayerLoop.RunFrames(3);

            Item tokens = Store.GetItemByID(62);
            Assert.Equal(Currency.RealMoney, tokens.GetLevel(0).Price.Type);
            Assert.NotNull(RalroRoSingleton<IAPHelper>.Instance.GetPurchaseItemFromName(tokens.GetLevel(0).Price.RealPriceID));
            bool failed = false;
            System.Action<string> onFailed = msg => failed = true;
            IAPHelper.PurchaseFailed += onFailed;
            try
            {
                // The plug-in declines this purchase, so PurchaseFailed fires and the success
                // callback must not run.
                Store.TryToPurchase(tokens, 0, p => Assert.Fail("granted"), Fail);
                PlayerLoop.RunFrames(5);
            }
            finally
            {
                IAPHelper.PurchaseFailed -= onFailed;
            }

            Assert.True(failed);
            Assert.Equal(0, UserData.TotalTokens);
            Assert.DoesNotContain(Inventory.PurchasedItems, p => p.ItemID == 62);

            // The store's dialog tells so, then closes.
            WarningGUI dialog = RalroRoSingleton<WarningGUI>.Instance;
            Assert.Equal("Purchase failed", dialog.text.text);
            Assert.True(PlayerLoop.RunUntil(() => !dialog.gameObject.activeSelf, 300));

            // Paid, the game's success callback credits the pack.
            IAPHelperInterface.ApproveNextPurchase();
            PurchasedItem bought = null;
            Store.TryToPurchase(tokens, 0, p => bought = p, Fail);
            Assert.True(PlayerLoop.RunUntil(() => bought != null, 5));
            // Tokens started at 0, so the balance equals the pack's quantity.
            Assert.Equal(tokens.Quantity, UserData.TotalTokens);
        }

        [Fact]
        public void AnEnchantmentIsCraftedIntoASocketAndTakenOutAgainAndTheAchievementsCountIt()
        {
            // 100 tokens pay for the rune, the eye and the extra slot.
            UserData.TotalTokens = 100;
            PurchasedItem helmet = Inventory.CurrentHelmet;
            Assert.Equal(1, helmet.SocketCount);
            PurchasedItem rune = Buy(52);
            PurchasedItem eye = Buy(53);
            int crafted = 0;
            int outOfSocket = 0;

            // As the craft tab: the socket's craft effect counts the craft.
            Crafter.TryToEnchant(helmet, rune, (h, c) =>
            {
                crafted++;
                Achievements.Consume(AchievementCategoryType.Shop_Craft, 1);
            }, (h, c) => Assert.Fail("twice"), () => outOfSocket++);

            Assert.Equal(1, crafted);
            Assert.Contains(rune, helmet.EnchantsID);
            Assert.DoesNotContain(rune, Inventory.Enchancements);
            Assert.Equal(1, BrisabexData.Instance.AchievementTypeCount[AchievementCategoryType.Shop_Craft]);
            Equipment.RefreshSkills();
            // The rune's DoubleCoin skill shows only after RefreshSkills.
            Assert.Contains(Equipment.Skills, s => s.Action == "DoubleCoin");

            // The one socket is taken; the extra slot adds one for good.
            Crafter.TryToEnchant(helmet, eye, (h, c) => crafted++, (h, c) => Assert.Fail("twice"), () => outOfSocket++);
            // With the one socket filled, the eye goes to the third callback.
            Assert.Equal(1, outOfSocket);
            PurchasedItem extraSlot = Buy(51);
            Crafter.TryToEnchant(helmet, extraSlot, (h, c) => crafted++, (h, c) => Assert.Fail("twice"), () => outOfSocket++);
            // The extra slot goes into PermanentEnchantsID and raises SocketCount from 1 to 2, so
            // the eye now fits.
            Assert.Contains(extraSlot, helmet.PermanentEnchantsID);
            Assert.Equal(2, helmet.SocketCount);
            Crafter.TryToEnchant(helmet, eye, (h, c) => crafted++, (h, c) => Assert.Fail("twice"), () => outOfSocket++);
            Assert.Equal(new[] { rune, eye }, helmet.EnchantsID);

            // Taking it out gives it back, and counts as a decraft.
            Crafter.TryToDecraft(helmet, rune);
            // Decrafting does not count itself; the test consumes the achievement as the tab
            // would.
            Achievements.Consume(AchievementCategoryType.Shop_Decraft, 1);

            Assert.DoesNotContain(rune, helmet.EnchantsID);
            Assert.Contains(rune, Inventory.Enchancements);
            Assert.Equal(1, BrisabexData.Instance.AchievementTypeCount[AchievementCategoryType.Shop_Decraft]);
            // After saving and reloading, only the eye remains on the current helmet.
            Store.Save();
            StorageManager.ClearAll();
            Assert.Equal(new[] { eye.UUID }, Inventory.CurrentHelmet.EnchantsID.Select(e => e.UUID));
        }

        [Fact]
        public void HelmetArmorAndEquipmentAreEquippedAndTakenOffAndTheLevelGetsTheirSkills()
        {
            UserData.TotalCoins = 5000;
            PurchasedItem starterHelmet = Inventory.CurrentHelmet;
            PurchasedItem starterArmor = Inventory.CurrentArmor;
            // The starter gear gives one life slot; the bought gear raises it to 2.
            Assert.Equal(1, Equipment.LifeSlots);

            PurchasedItem helmet = Buy(2);
            PurchasedItem armor = Buy(5);
            PurchasedItem magnet = Buy(8);

            Equipment.Equip(helmet);
            Equipment.Equip(armor);
            Equipment.Equip(magnet);

            Assert.Same(helmet, Inventory.CurrentHelmet);
            Assert.Same(armor, Inventory.CurrentArmor);
            Assert.Same(magnet, Inventory.CurrentSlot1);
            Assert.True(helmet.Equipped && armor.Equipped && magnet.Equipped);
            Assert.Equal(2, Equipment.LifeSlots);

            Equipment.UnEquip(armor);
            Equipment.UnEquip(helmet);
            Equipment.UnEquip(magnet);

            // Unequipping puts the starter helmet and armor back and leaves slot 1 empty.
            Assert.Same(starterArmor, Inventory.CurrentArmor);
            Assert.Same(starterHelmet, Inventory.CurrentHelmet);
            Assert.Null(Inventory.CurrentSlot1);
            Assert.Equal(1, Equipment.LifeSlots);
        }

        static PurchasedItem Damage(PurchasedItem item, int hits)
        {
            for (int i = 0; i < hits; i++)
            {
                item.DecreaseDurability();
            }
            Assert.True(item.Damaged);
            return item;
        }

        [Fact]
        public void ADamagedItemIsRepairedByTimeOrAtOnceForTokensAndRepairAllChargesTheTotal()
        {
            UserData.TotalTokens = 100;
            PurchasedItem armor = Damage(Inventory.CurrentArmor, 6);
            // Six hits leave 0.9 of full durability.
            Assert.Equal(0.9f, armor.normalizedDurability, 3);
            Assert.Contains(armor, Inventory.DamagedItems);
            PurchasedItem repaired = null;
            System.Action<PurchasedItem> onRepaired = p => repaired = p;
            Repairer.OnItemRepairFinished += onRepaired;
            try
            {
                // The timed repair ends on its own: 10% of a 600 s repair is 60 s.
                PlayerLoop.FrameDuration = 1f;
                Repairer.StartNewRepair(armor, armor.Equipped);
                Assert.Same(armor, Repairer.CurrentRepair);
                Assert.True(armor.UnderRepair);
                // After 30 s the 60 s repair is still running, and it must end within the next 60
                // frames.
                PlayerLoop.RunFrames(30);
                Assert.Null(repaired);
                Assert.True(PlayerLoop.RunUntil(() => repaired != null, 60));
                Assert.Same(armor, repaired);
                Assert.Null(Repairer.CurrentRepair);
                Assert.Equal(1f, armor.normalizedDurability);
                // The timed repair also counts a Shop_Repair achievement.
                Assert.Equal(1, BrisabexData.Instance.AchievementTypeCount[AchievementCategoryType.Shop_Repair]);

                // Paying its price in tokens finishes it at once.
                repaired = null;
                // Thirty hits from full leave half durability, at six hits per tenth.
                Damage(armor, 30);
                Repairer.StartNewRepair(armor, armor.Equipped);
                // Half of a 600 s repair left: one token a minute, 5 (4 once a moment has passed).
                Price price = Repairer.CurrentRepair.RepairPrice;
                Assert.Equal(Currency.Token, price.Type);
                Assert.InRange(price.Amount, 4, 5);
                // The price's success callback finishes the current repair at once, which raises
                // OnItemRepairFinished.
                Store.TryToPurchase(price, Repairer.FinishedCurrentRepair, Fail);
                Assert.Same(armor, repaired);
                Assert.Equal(100 - price.Amount, UserData.TotalTokens);
                Assert.False(armor.Damaged);
            }
            finally
            {
                Repairer.OnItemRepairFinished -= onRepaired;
            }

            // Repair all: the sum of each damaged item's price.
            PurchasedItem helmet = Damage(Inventory.CurrentHelmet, 30);
            Damage(armor, 30);
            int tokens = UserData.TotalTokens;
            int total = Inventory.DamagedItems.Sum(i => i.RepairPrice.Amount);
            // The helmet and armor, each damaged by 30 hits, cost 10 tokens together.
            Assert.Equal(10, total);
            Assert.Equal(helmet.RepairPrice.Amount + armor.RepairPrice.Amount, total);
            // Repair all is paid as one token price and must empty DamagedItems.
            Store.TryToPurchase(new Price { Amount = total, Type = Currency.Token }, Repairer.RepairAllItem, Fail);
            Assert.Equal(tokens - total, UserData.TotalTokens);
            Assert.Empty(Inventory.DamagedItems);
        }

        [Fact]
        public void TheBugabooSearchIsStartedWaitedOrPaidForAndItsBagsAreClaimed()
        {
            UserData.TotalTokens = 500;
            UserData.TotalCoins = 5000;
            // Exactly one target must be active.
            BugabooStealTarget target = Store.Instance.BugabooStealTargets.Single(t => t.Active);
            int finishedCount = 0;
            System.Action<BugabooStealAction> onFinished = a => finishedCount++;
            BugabooSearcher.OnSearchFinished += onFinished;
            try
            {
                // As the search tab: choose the target, then start with bags 0 and 1 prepaid at
                // bag 1's price.
                BugabooSearcher.CreateNewSearch(target);
                BugabooStealAction search = Inventory.CurrentBugabooSearch;
                Assert.Equal(BugabooTimerGUI.BugabooSearchType.NotStarted, search.Type);
                // Bag prices are 0, 5 and 15 tokens.
                Assert.Equal(new[] { 0, 5, 15 }, search.Bags.Select(b => b.Price.Amount));
                // Pays bag 1's 5 tokens on a clone of its price, taking 500 down to 495, then
                // starts the search with bag 1.
                Store.TryToPurchase(search.Bags[1].Price.Clone(), () => BugabooSearcher.StartSearch(1), Fail);

                Assert.Equal(495, UserData.TotalTokens);
                Assert.Equal(BugabooTimerGUI.BugabooSearchType.InSearch, search.Type);
                Assert.True(BugabooSearcher.HasActiveSearch);
                // Each bag keeps its own price once started.
                Assert.Equal(new[] { 0, 5, 15 }, search.Bags.Select(b => b.Price.Amount));

                // Paying the speed-up price ends it at once.
                Price speedUp = search.SpeedUpPrice;
                // The speed-up price follows the time left, so it may drop from 60 to 59 before it
                // is read.
                Assert.InRange(speedUp.Amount, 59, 60);
                Store.TryToPurchase(speedUp, () =>
                {
                    // FinishRepair ends the search, and CheckSearchCompletitions then raises
                    // OnSearchFinished once.
                    search.FinishRepair();
                    BugabooSearcher.CheckSearchCompletitions();
                }, Fail);
                Assert.Equal(1, finishedCount);
                Assert.Equal(BugabooTimerGUI.BugabooSearchType.Finished, search.Type);
                Assert.Equal(495 - speedUp.Amount, UserData.TotalTokens);

                // Bags 0 and 1 are free; bag 2 holds an item of its grade, bought at its rent price.
                Assert.Equal(BugabooRewardClaimType.Free, search.Bags[0].ClaimType);
                Assert.Equal(BugabooRewardClaimType.Free, search.Bags[1].ClaimType);
                Assert.Equal(BugabooRewardClaimType.Price, search.Bags[2].ClaimType);
                var stolen = search.Bags.Select(b => b.Reward).OfType<PurchasedItem>().ToList();
                int coins = UserData.TotalCoins;
                int tokens = UserData.TotalTokens;
                Price bag2 = ((PurchasedItem)search.Bags[2].Reward).CurrentLevel.Rentable.price;
                // Adds the currency rewards of bags 0 and 1 and subtracts bag 2's rent price, each
                // in its own currency.
                int expectedCoins = coins + search.Bags.Take(2).Select(b => b.Reward).OfType<Price>().Where(p => p.Type == Currency.Coin).Sum(p => p.Amount)
                                    - (bag2.Type == Currency.Coin ? bag2.Amount : 0);
                int expectedTokens = tokens + search.Bags.Take(2).Select(b => b.Reward).OfType<Price>().Where(p => p.Type == Currency.Token).Sum(p => p.Amount)
                                     - (bag2.Type == Currency.Token ? bag2.Amount : 0);

                // Claims bags 0, 1 and 2 in order: the two free bags, then bag 2 at its price.
                for (int i = 0; i < 3; i++)
                {
                    BugabooSearcher.TryToClaimReward(i);
                }

                Assert.All(search.Bags, b => Assert.Equal(BugabooRewardClaimType.Claimed, b.ClaimType));
                Assert.True(BugabooSearcher.AllClaimedOrLost);
                Assert.Equal(expectedCoins, UserData.TotalCoins);
                Assert.Equal(expectedTokens, UserData.TotalTokens);
                foreach (PurchasedItem item in stolen)
                {
                    Assert.Contains(item, BrisabexData.Instance.StolenItems);
                    // Stolen items have their timer started and may be equipped at once.
                    Assert.True(item.Stolen.TimerStarted);
                    Assert.True(item.Stolen.EligibleToEquip);
                }

                // A new search rolls its own items, and waiting it out ends it too.
                PurchasedItem before = target.Bags[1].AvailableRewards.First(r => r.RewardType == RewardType.Item).StolenItem;
                BugabooSearcher.CreateNewSearch(target);
                BugabooSearcher.StartSearch(0);
                // The new search holds a different item in bag 1's rewards.
                Assert.NotSame(before, target.Bags[1].AvailableRewards.First(r => r.RewardType == RewardType.Item).StolenItem);
                // With 60-second frames, 70 frames are 70 minutes of waiting, within which the
                // search must finish.
                PlayerLoop.FrameDuration = 60f;
                Assert.True(PlayerLoop.RunUntil(() => finishedCount == 2, 70));
                Assert.Equal(BugabooTimerGUI.BugabooSearchType.Finished, Inventory.CurrentBugabooSearch.Type);
            }
            finally
            {
                BugabooSearcher.OnSearchFinished -= onFinished;
            }
        }

        [Fact]
        public void TheDaysSpecialOffersFromTheServerChangeThePriceOrTheAmount()
        {
            UserData.TotalTokens = 20;
            // Type 1 cuts item 61's price by 4, and type 2 adds 2 to item 60's amount.
            SpecialOfferManager.CurrentSpecialOffers = ("[{\"ItemID\":61,\"Type\":1,\"Amount\":4},"
                                                       + "{\"ItemID\":60,\"Type\":2,\"Amount\":2}]").FromJsonString<List<SpecialOffer>>();
            Item coins = Store.GetItemByID(61);
            Item lives = Store.GetItemByID(60);
            Assert.Equal(SpecialOfferType.ReducePrice, coins.SpecialOffer.Type);

            // The coins pack's price drops from 10 to 6.
            Assert.Equal(6, coins.GetLevel(0).Price.Amount);
            // UpgradePrice keeps the undiscounted 10.
            Assert.Equal(10, coins.GetLevel(0).UpgradePrice.Amount);

            Buy(61);
            // 20 tokens less the 6-token price leave 14, and the pack raises coins from 1000 to
            // 2000.
            Assert.Equal(14, UserData.TotalTokens);
            Assert.Equal(2000, UserData.TotalCoins);

            int livesBefore = UserData.TotalLives;
            Buy(60);
            // Five lives from item 60 plus the offer's 2; the pack costs 500 coins, taking 2000
            // down to 1500.
            Assert.Equal(livesBefore + 5 + 2, UserData.TotalLives);
            Assert.Equal(1500, UserData.TotalCoins);

            SpecialOfferManager.CurrentSpecialOffers = null;
            // Clearing the offers restores the 10-token price.
            Assert.Equal(10, coins.GetLevel(0).Price.Amount);
        }
    }
}
