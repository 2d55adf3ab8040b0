// Stand-in for Amazon In-App Purchasing v2 for Unity (com.amazon.device.iap.cpt): the product-data
// and purchase requests the game makes. There is no Amazon store here: a request gets its id at once
// and, on the next frame, the listeners get a response: no product data, and a purchase that
// FAILED; nothing is ever bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
    public delegate void GetProductDataResponseDelegate(GetProductDataResponse response);
    public delegate void PurchaseResponseDelegate(PurchaseResponse response);

    public interface IAmazonIapV2
    {
        RequestOutput GetProductData(SkusInput skusInput);

        void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);

        RequestOutput Purchase(SkuInput skuInput);

        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
    }

    public class AmazonIapV2Impl : IAmazonIapV2
    {
        static readonly AmazonIapV2Impl instance = new AmazonIapV2Impl();

        readonly List<GetProductDataResponseDelegate> productDataListeners = new List<GetProductDataResponseDelegate>();
        readonly List<PurchaseResponseDelegate> purchaseListeners = new List<PurchaseResponseDelegate>();

        public static IAmazonIapV2 Instance
        {
            get { return instance; }
        }

        public RequestOutput GetProductData(SkusInput skusInput)
        {
            var output = new RequestOutput { RequestId = Guid.NewGuid().ToString() };
            Debug.Log("Amazon IAP GetProductData " + string.Join(", ", skusInput.Skus) + ": request " + output.RequestId + ", no Amazon store here");
            var response = new GetProductDataResponse();
            NextFrame.Run(() =>
            {
                foreach (GetProductDataResponseDelegate listener in productDataListeners.ToArray()) listener(response);
            });
            return output;
        }

        public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate)
        {
            productDataListeners.Add(responseDelegate);
        }

        public RequestOutput Purchase(SkuInput skuInput)
        {
            var output = new RequestOutput { RequestId = Guid.NewGuid().ToString() };
            Debug.Log("Amazon IAP Purchase " + skuInput.Sku + ": request " + output.RequestId + ", no Amazon store here");
            var response = new PurchaseResponse { RequestId = output.RequestId, Status = "FAILED" };
            NextFrame.Run(() =>
            {
                foreach (PurchaseResponseDelegate listener in purchaseListeners.ToArray()) listener(response);
            });
            return output;
        }

        public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate)
        {
            purchaseListeners.Add(responseDelegate);
        }
    }

    public class SkuInput
    {
        public string Sku { get; set; }
    }

    /// <summary>The answer to a purchase request: its id and a status such as SUCCESSFUL or FAILED.</summary>
    public class PurchaseResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
    }

    public class SkusInput
    {
        public List<string> Skus { get; set; }
    }

    public class RequestOutput
    {
        public string RequestId { get; set; }
    }

    /// <summary>The answer to a product-data request; the game's listener reads nothing from it.</summary>
    public class GetProductDataResponse
    {
    }
}
