/// <summary>
/// An inclusive range of indexes, e.g. the characters a text quad covers.
/// </summary>
public struct IndexRange
{
    public int Start;
    public int End;

    public IndexRange(int start, int end)
    {
        Start = start;
        End = end;
    }
}
