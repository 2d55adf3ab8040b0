/// <summary>
/// An index into a ring of Capacity slots: stepping past either end wraps to the other, and adding
/// an offset wraps the same way. For example with Capacity 4, index 3 plus 2 gives 1. With a
/// Capacity of 0 or less the index is kept as it is set.
/// </summary>
public struct LoopingIndex
{
    private int m_Index;
    private int m_Capacity;

    public LoopingIndex(int capacity)
    {
        m_Index = 0;
        m_Capacity = capacity;
    }

    /// <summary>
    /// Changing the capacity leaves the current index as it is; the caller clamps it when the ring
    /// shrinks.
    /// </summary>
    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }

    /// <summary>
    /// The slot before this one, as a new index; this one is not moved.
    /// </summary>
    public LoopingIndex previous
    {
        get
        {
            LoopingIndex result = this;
            result.Previous();
            return result;
        }
    }

    public void Set(int index)
    {
        m_Index = Wrap(index);
    }

    public void Next()
    {
        m_Index = Wrap(m_Index + 1);
    }

    public void Previous()
    {
        m_Index = Wrap(m_Index - 1);
    }

    private int Wrap(int index)
    {
        if (m_Capacity <= 0)
            return index;
        index %= m_Capacity;
        return index < 0 ? index + m_Capacity : index;
    }

    public static int operator +(LoopingIndex index, int offset)
    {
        return index.Wrap(index.m_Index + offset);
    }

    public static implicit operator int(LoopingIndex index)
    {
        return index.m_Index;
    }
}
