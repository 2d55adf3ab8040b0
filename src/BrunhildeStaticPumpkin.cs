/// <summary>
/// Pumpkin with only base behaviour, giving the ground volleys their own component type to look up.
/// </summary>
public class BrunhildeStaticPumpkin : BrunhildeBasePumpkin
{
}
