namespace Shop
{
    /// <summary>
    /// Rarity of an item level, lowest first. ItemUpgrade.GradeColors is indexed by it, so the
    /// order matches those five colours.
    /// </summary>
    public enum Grade
    {
        Common,
        Rare,
        Epic,
        Legendary,
        Artifact
    }
}
