namespace UnityEngine.UI
{
    /// <summary>
    /// How a HerpElement shows and hides: scaling in place, sliding from an edge (or from the edge
    /// closest to it on its canvas), or falling.
    /// </summary>
    public enum Direction
    {
        Scale,
        Up,
        Down,
        Left,
        Right,
        Auto_ClosestEdge,
        Fall
    }
}
