using System;

namespace RalroRo
{
    /// <summary>
    /// A product of InAppPurchaseSettings: the name the shop asks for and its ID in each store.
    /// </summary>
    [Serializable]
    public class InAppPurchaseItemEntry
    {
        public string Name;
        public InAppPurchaseItemType Type;
        public string GoogleID;
        public string AmazonID;
    }
}
