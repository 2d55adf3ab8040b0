/// <summary>
/// Plain platform type that adds no behaviour of its own.
/// </summary>
public class PlatformLamp : PlatformObject
{
}
