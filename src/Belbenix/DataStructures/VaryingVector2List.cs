using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// A varying list of UV coordinates.
    /// </summary>
    public class VaryingVector2List : VaryingList<Vector2>
    {
    }
}
