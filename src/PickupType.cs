/// <summary>
/// Pickup filter selecting all pickups, only positive ones, or only negative ones.
/// </summary>
public enum PickupType
{
    All,
    OnlyPositive,
    OnlyNegative
}
