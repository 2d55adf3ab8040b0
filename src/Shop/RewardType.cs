namespace Shop
{
    /// <summary>
    /// What a Bugaboo bag gives: a given item (Item), coins or tokens (Currency), or a random item
    /// of a grade (RandomGrade). The values are the bag's saved RType, where 1 means money.
    /// </summary>
    public enum RewardType
    {
        Item = 0,
        Currency = 1,
        RandomGrade = 2
    }
}
