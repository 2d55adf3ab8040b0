/// <summary>
/// States whether data is already merged, can be merged, or cannot be merged.
/// </summary>
public enum MergeStatus
{
    Merged,
    Mergeable,
    NotMergeAble
}
