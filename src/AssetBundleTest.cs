/*
 * Moves this object up 0.001 units every frame; Start does nothing.
 */
using UnityEngine;

public class AssetBundleTest : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        transform.position = transform.position.AddY(0.001f);
    }
}
