using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// A varying list of vertex positions.
    /// </summary>
    public class VaryingVector3List : VaryingList<Vector3>
    {
    }
}
