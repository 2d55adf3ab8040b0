/*
 * Writes the day's offers file, named by the local date, into the server's SpecialOffers folder.
 * It then checks that SpecialOfferManager.Init loads it, so Get finds the offered item and returns
 * null for any other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalroRo.Extensions;
using Xunit;

namespace Game.Tests
{
    public class SpecialOfferTests : ServerTest
    {
        [Fact]
        public void TodaysOffersReachTheShop()
        {
            var offers = new List<Shop.SpecialOffer> { new Shop.SpecialOffer { ItemID = 12, Amount = 30 } };
            Directory.CreateDirectory(Path.Combine(ServerData, "SpecialOffers"));
            File.WriteAllText(Path.Combine(ServerData, "SpecialOffers", DateTime.Now.ToString("yyyy-MM-dd") + ".json"), offers.ToJson());

            SpecialOfferManager.Init();
            // CurrentSpecialOffers stays null until the download lands, so frames run until it is
            // set.
            RunUntil(() => SpecialOfferManager.CurrentSpecialOffers != null);
            Assert.Equal(30, SpecialOfferManager.Get(12).Amount);
            Assert.Null(SpecialOfferManager.Get(13));
        }
    }
}
