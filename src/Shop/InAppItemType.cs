namespace Shop
{
    /// <summary>
    /// What a consumable bundle gives, and the tab of the in-app panel that lists it. Coin and
    /// Token carry the names of the currencies, so a currency's name parses to its tab.
    /// </summary>
    public enum InAppItemType
    {
        Life,
        Coin,
        Token,
        Common
    }
}
