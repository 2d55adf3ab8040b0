// Engine stand-in: UnityEngine.Analytics, the engine's analytics service. Events are accepted and
// written to the log; nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }

    public static class Analytics
    {
        /// <summary>
        /// Returns nothing, where Unity's CustomEvent and Transaction return an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics event " + customEventName + " {" + data + "} (not sent)");
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Analytics transaction " + productId + " " + amount + " " + currency + " (not sent)");
        }

        public static void SetUserGender(Gender gender)
        {
            Debug.Log("Analytics user gender " + gender + " (not sent)");
        }
    }
}
