/// <summary>
/// Options for a death event: Default, StuckHead or StuckAll, in declaration order.
/// </summary>
public enum OnDieEvent
{
    Default,
    StuckHead,
    StuckAll
}
