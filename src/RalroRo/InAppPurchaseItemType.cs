namespace RalroRo
{
    /// <summary>
    /// Whether a store product can be bought again once used up, or is owned for good.
    /// </summary>
    public enum InAppPurchaseItemType
    {
        Consumable,
        NonConsumable
    }
}
