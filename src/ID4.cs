using System;
using UnityEngine;

/// <summary>
/// A category id of up to five levels packed into one int, six bits per level (CategoryType goes
/// five deep: Object, Element, Pickup, Positive, Coin). The lowest six bits are the top-level
/// number, so a top-level id is its plain number ((ID4)2 is 2); each lower level stores its child
/// index plus one. For example Kill = 2, Kill[0] = 2 + (1 &lt;&lt; 6) = 66 and Kill[0][3] = 66 +
/// (4 &lt;&lt; 12) = 16450. The int form is what fields and saved counts hold.
/// </summary>
[Serializable]
public struct ID4
{
    private const int LevelCount = 5;
    private const int LevelBits = 6;
    private const int LevelMask = 0x3F;

    [SerializeField]
    private int m_Value;

    public ID4(int value)
    {
        m_Value = value;
    }

    /// <summary>
    /// Number of levels in use: 1 for a top-level id, 0 for the empty id 0.
    /// </summary>
    private int depth
    {
        get
        {
            int depth = 0;
            for (int i = 0; i < LevelCount; i++)
            {
                if (((m_Value >> (i * LevelBits)) & LevelMask) != 0)
                    depth = i + 1;
            }
            return depth;
        }
    }

    public bool hasSuper
    {
        get { return depth > 1; }
    }

    /// <summary>
    /// The parent id: the deepest level cleared. A top-level id is its own super.
    /// </summary>
    public ID4 super
    {
        get
        {
            int d = depth;
            if (d <= 1)
                return this;
            return new ID4(m_Value & ~(LevelMask << ((d - 1) * LevelBits)));
        }
    }

    /// <summary>
    /// The child with the given index under this id.
    /// </summary>
    public ID4 this[int index]
    {
        get
        {
            int d = depth;
            if (d == 0 || d >= LevelCount)
                throw new InvalidOperationException("ID4 " + m_Value + " can have no child");
            if (index < 0 || index >= LevelMask)
                throw new ArgumentOutOfRangeException("index");
            return new ID4(m_Value | ((index + 1) << (d * LevelBits)));
        }
    }

    /// <summary>
    /// True when this id is other or lies under it, e.g. Object_Enemy_Live_Witch.same(Object_Enemy)
    /// but not Object_Enemy.same(Object_Enemy_Live_Witch).
    /// </summary>
    public bool same(ID4 other)
    {
        ID4 current = this;
        while (true)
        {
            if (current.m_Value == other.m_Value)
                return true;
            if (!current.hasSuper)
                return false;
            current = current.super;
        }
    }

    public static implicit operator ID4(int value)
    {
        return new ID4(value);
    }

    public static implicit operator int(ID4 id)
    {
        return id.m_Value;
    }

    public static bool operator ==(ID4 a, ID4 b)
    {
        return a.m_Value == b.m_Value;
    }

    public static bool operator !=(ID4 a, ID4 b)
    {
        return a.m_Value != b.m_Value;
    }

    public override bool Equals(object obj)
    {
        return obj is ID4 && ((ID4)obj).m_Value == m_Value;
    }

    public override int GetHashCode()
    {
        return m_Value;
    }
}
