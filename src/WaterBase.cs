/*
 * Base for water grounds. It holds the in-water drag and gravity settings and the surface vertices
 * that subclasses fill, plus a shared static list of water-follow components that can all be
 * destroyed in one call.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterBase : GroundBase
{
    public float InWaterDrag = 5;

    public float InWaterGravityMultiplier = 3;
    
    public static List<Component> TemporaryWaterFollowComponents = new List<Component>();
    
    protected List<Vector3> upvertices = new List<Vector3>();
    
    public float GetUpVerticespositionY(int verticesIndex)
    {
        // Converts a surface vertex's local y to world y by adding the transform's y.
        return upvertices[verticesIndex].y + this.cachedTransform.position.y;
    }
    
    public static void RemoveTemporaryWaterFollows()
    {
        for (int idx = 0; idx < TemporaryWaterFollowComponents.Count; idx++)
        {
            Destroy(TemporaryWaterFollowComponents[idx]);
        }
    }
}
