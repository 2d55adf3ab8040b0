/*
 * Destroys its own GameObject 3 seconds after Start.
 */
using UnityEngine;

public class Smoke : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 3.0f);
    }
}
