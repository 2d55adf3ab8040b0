namespace Shop
{
    /// <summary>
    /// How a row of the buy panel shows an item: not yet available (Locked), for sale (New), owned
    /// with a next level (Upgradeable), owned at its last level (Maxed), or offered for rent (Rent).
    /// </summary>
    public enum ShopItemState
    {
        Locked,
        New,
        Upgradeable,
        Maxed,
        Rent
    }
}
