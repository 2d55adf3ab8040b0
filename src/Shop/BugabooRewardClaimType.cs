namespace Shop
{
    /// <summary>
    /// The state of a bag once a search has finished: prepaid and waiting (Free), to be bought at
    /// its item's rent price (Price), a money reward that was not prepaid (Lost), or taken
    /// (Claimed).
    /// </summary>
    public enum BugabooRewardClaimType
    {
        Free,
        Price,
        Lost,
        Claimed
    }
}
