/*
 * Pressing S spawns InstantiateObject through the tile map pool at the world origin.
 */
using UnityEngine;

public class TileMapPoolTest : MonoBehaviour
{
    public GameObject InstantiateObject;
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            TileMapPool.InstantiateElement(this.InstantiateObject, Vector3.zero, null);
        }
    }
}
