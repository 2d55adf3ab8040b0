using UnityEngine;

public static class LayerHelper
{
    /// <summary>
    /// The mask of the layers that 2D physics lets collide with the given layer.
    /// </summary>
    public static int Get2DLayers(int layer)
    {
        int mask = 0;
        for (int i = 0; i < 32; i++)
        {
            if (!Physics2D.GetIgnoreLayerCollision(layer, i))
            {
                mask |= 1 << i;
            }
        }
        return mask;
    }

    public static int NameToLayer(string layerName)
    {
        return LayerMask.NameToLayer(layerName);
    }
}
