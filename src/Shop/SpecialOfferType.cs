namespace Shop
{
    /// <summary>
    /// A daily special offer on an item: MoreQuantity shows the offer's Amount on top of the
    /// bundle's quantity, ReducePrice takes Amount off the price, Instant adds Amount to what a
    /// purchase grants.
    /// </summary>
    public enum SpecialOfferType
    {
        MoreQuantity,
        ReducePrice,
        Instant
    }
}
