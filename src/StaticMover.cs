/*
 * Moves its transform along axis on each unpaused frame, by a per-instance step picked once in
 * Start from the range speed.x to speed.y.
 */
using UnityEngine;

public class StaticMover : TileMapPoolBehaviourBase
{
    public Vector3 axis = Vector3.forward;

    private float s;

    public float distance = 1f;

    public Vector2 speed = new Vector2(1, 1);

    private void Start()
    {
        s = UnityEngine.Random.Range(speed.x, speed.y);
    }

    private void Update()
    {
        if (GameManager.isPaused)
            return;

        // The step is per frame and not scaled by Time.deltaTime. Translate defaults to local
        // space.
        transform.Translate(axis * s);
    }
}
