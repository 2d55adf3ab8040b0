using System;
using RalroRo;

/// <summary>
/// A product sold through the platform's billing: its ID in the store, the Name that a shop price
/// (Price.RealPriceID) asks for, and the price and currency the store reports once it has loaded
/// them. Price and the loading state raise their events when they change, so a shown price can
/// follow them.
/// </summary>
[Serializable]
public class InAppPurchaseItem
{
    public string ID;
    public string Name;
    public InAppPurchaseItemType Type;
    public string CurrencyCode;

    private float price;
    private bool loaded;
    private bool isLoading;

    public event Action OnPriceChanged = () => { };
    public event Action OnStateChanged = () => { };

    public float Price
    {
        get
        {
            return price;
        }
        set
        {
            if (price != value)
            {
                price = value;
                OnPriceChanged();
            }
        }
    }

    /// <summary>
    /// True once the store has reported the price.
    /// </summary>
    public bool Loaded
    {
        get
        {
            return loaded;
        }
        set
        {
            if (loaded != value)
            {
                loaded = value;
                OnStateChanged();
            }
        }
    }

    /// <summary>
    /// True while a request for the price is out.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            return isLoading;
        }
        set
        {
            if (isLoading != value)
            {
                isLoading = value;
                OnStateChanged();
            }
        }
    }

    public void ClearEvents()
    {
        OnPriceChanged = () => { };
        OnStateChanged = () => { };
    }

    /// <summary>
    /// Asks the store for the price when it is neither loaded nor being loaded.
    /// </summary>
    public void Update()
    {
        if (!Loaded && !IsLoading)
        {
            IAPHelper.UpdateProduct(this);
        }
    }

    public override string ToString()
    {
        return Name + " (" + ID + "): " + Price + " " + CurrencyCode + (Loaded ? "" : IsLoading ? ", loading" : ", not loaded");
    }
}
