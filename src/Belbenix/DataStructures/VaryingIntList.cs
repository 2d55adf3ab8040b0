namespace Belbenix.DataStructures
{
    /// <summary>
    /// A varying list of triangle indexes.
    /// </summary>
    public class VaryingIntList : VaryingList<int>
    {
    }
}
