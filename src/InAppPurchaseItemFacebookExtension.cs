/*
 * Fills an InAppPurchaseItem from a Graph API reply by reading data.price and taking each entry's
 * amount and, when present, its currency. The last entry wins, and a missing currency keeps the
 * previous code.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

public static class InAppPurchaseItemFacebookExtension
{
    public static void OnFacebookLoadCallback(this InAppPurchaseItem item, FBResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            var dict = (Dictionary<string, object>)Json.Deserialize(result.Text);

            var data = (Dictionary<string, object>)dict["data"];
            var priceDattas = (List<object>)data["price"];
            foreach (Dictionary<string, object> priceDatta in priceDattas)
            {
                item.Price = Convert.ToSingle(priceDatta["amount"]);
                if (priceDatta.ContainsKey("currency"))
                {
                    item.CurrencyCode = priceDatta["currency"].ToString();
                }
            }
            item.Loaded = true;
        }
        // Cleared even on error while Loaded stays false, so InAppUpdateProduct can query the item
        // again.
        item.IsLoading = false;
    }
}
