using System.Collections.Generic;
using UnityEngine;

namespace RalroRo
{
    /// <summary>
    /// The products sold through the store's billing. Loaded from Resources on first access and then
    /// cached.
    /// </summary>
    public class InAppPurchaseSettings : ScriptableObject
    {
        static InAppPurchaseSettings instance;
        public static InAppPurchaseSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ScriptableObjectHelper.CreateOrLoadInstance<InAppPurchaseSettings>();
                }
                return instance;
            }
        }

        public List<InAppPurchaseItemEntry> PurchaseItems = new List<InAppPurchaseItemEntry>();
    }
}
