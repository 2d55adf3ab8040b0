/// <summary>
/// Two ints kept together, e.g. a list index and a position within it.
/// </summary>
public class IntIntPair
{
    public int Key;
    public int Value;
}
