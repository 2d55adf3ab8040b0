/*
 * Describes a cost in a single Currency. For RealMoney, the in-app store entry is looked up lazily
 * by RealPriceID and cached. TagFormattedPrice builds the display text. For store prices it also
 * re-subscribes OnChange to that entry's price and state events, so UI holding this Price can
 * refresh when store data arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public class Price
    {
        [ProtoBuf.ProtoMember(1)]
        public Currency Type;
        [ProtoBuf.ProtoMember(2)]
        public int Amount;
        [ProtoBuf.ProtoMember(3)]
        public string RealPriceID;

        [JsonIgnore (JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.Serializing)]
        public System.Action OnChange = () => { };

        [NonSerialized]
        [JsonIgnore(JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.Serializing)]
        private InAppPurchaseItem m_cachedInAppItem;

        [JsonIgnore(JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.Serializing)]
        private InAppPurchaseItem cachedInAppItem
        {
            get
            {
                // A failed lookup leaves the cache null, so the lookup is retried on every later
                // access.
                if (m_cachedInAppItem == null)
                {
                    m_cachedInAppItem = IAPHelper.Instance.GetPurchaseItemFromName(RealPriceID);
                }

                return m_cachedInAppItem;
            }
        }

        [JsonIgnore(JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.Serializing)]
        public string TagFormattedPrice
        {
            get
            {
                string result = string.Empty;
                switch (Type)
                {
                    case Currency.Coin:
                    case Currency.Token:
                        // Coin and Token show the formatted amount followed by a GenerateQuad tag
                        // built from the currency name.
                        result = Amount.ToCoinFormattedString() + " " + Type.ToString().GenerateQuad("Price");  
                        break;
                    case Currency.RealMoney:
                        if (cachedInAppItem != null)
                        {
                            // This getter is not side-effect free. Every read clears the entry's
                            // events, re-adds OnChange to both events and calls Update.
                            cachedInAppItem.ClearEvents();
                            cachedInAppItem.OnPriceChanged += OnChange;
                            cachedInAppItem.OnStateChanged += OnChange;
                            cachedInAppItem.Update();
                            if (cachedInAppItem.IsLoading)
                            {
                                // Shown while the store entry reports IsLoading. The OnChange
                                // subscription lets the caller redraw once loading completes.
                                result = "connecting...";
                            }
                            else
                            {
                                result = CurrencyCodeMapper.GetFormattedValue(cachedInAppItem.CurrencyCode, cachedInAppItem.Price);
                            }
                        }
                        else
                        {
                            result = "failed to load";
                        }
                        break;
                    case Currency.VideoAD:
                        result = "Watch";
                        break;
                    // Any unhandled currency type yields an empty string.
                    default:
                        break;
                }

                return result;
            }
        }

        [JsonIgnore(JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.Serializing)]
        public bool Interactable
        {
            get
            {
                // Every currency type currently reaches the default branch, so this always returns
                // true.
                switch (Type)
                {
                    default:
                        return true;
                }
            }
        }

        public Price Clone()
        {
            // Copies the cached store entry and the OnChange delegate too, so a clone reports to
            // the same handler without a new lookup.
            return new Price()
            {
                Type = this.Type,
                Amount = this.Amount,
                RealPriceID = this.RealPriceID,
                m_cachedInAppItem = this.m_cachedInAppItem,
                OnChange = this.OnChange
            };
        }

        public static Price operator-(Price price, int amount)
        {
            // The result has only Type and the reduced Amount. RealPriceID and the cache stay
            // unset, and OnChange is the default no-op. For example, 100 Coin minus 30 gives 70
            // Coin.
            return new Price() { Amount = price.Amount - amount, Type = price.Type };
        }
    }
}
