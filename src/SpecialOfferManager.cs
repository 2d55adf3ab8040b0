/*
 * Fetches today's special offers from the game server into a static list and looks them up by item
 * ID.
 */
using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;

public static class SpecialOfferManager
{
    public static List<Shop.SpecialOffer> CurrentSpecialOffers;
    private const string FileName = "SpecialOffers.json";

    public static string LoadUrl
    {
        get
        {
            return string.Format("{0}/controller.php?operation=GetTodaySpecialOffers", URLHelper.BaseGamesURLWithBundle);
        }
    }

    public static void Init()
    {
        if (NetworkController.IsInternetAvailable())
        {
            // A failed request, or JSON that throws while parsing, leaves CurrentSpecialOffers as
            // it was; the list is replaced only after a successful parse.
            NetworkController.GET(SpecialOfferManager.LoadUrl, delegate(bool b, WWW www)
            {
                if (!b)
                {
                    return;
                }
                try
                {
                    SpecialOfferManager.CurrentSpecialOffers = www.text.FromJsonString<List<Shop.SpecialOffer>>();
                }
                catch
                {
                }
            });
        }
    }

    /// <summary>
    /// Returns null before any successful load or when no offer has this ItemID.
    /// </summary>
    public static Shop.SpecialOffer Get(int iD)
    {
        if (SpecialOfferManager.CurrentSpecialOffers == null)
        {
            return null;
        }
        return SpecialOfferManager.CurrentSpecialOffers.Find((Shop.SpecialOffer t) => t.ItemID == iD);
    }
}
