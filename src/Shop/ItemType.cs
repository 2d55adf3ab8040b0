namespace Shop
{
    /// <summary>
    /// The kind of a shop item: what the knight wears (Helmet, Armor), the two equipment slots
    /// (Equipment), what is crafted into a helmet's sockets (Enchance), and the bundles of lives,
    /// coins and tokens (Consumables).
    /// </summary>
    public enum ItemType
    {
        Helmet,
        Armor,
        Equipment,
        Enchance,
        Consumables
    }
}
