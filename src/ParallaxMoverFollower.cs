/*
 * Places this object at its enable-time position plus the ParallaxMover offset, scaled per axis.
 * The position is recomputed from each absolute offset rather than added up.
 */
using UnityEngine;

public class ParallaxMoverFollower : RalroRoBehaviour
{

    public float distanceX;
    public float distanceY;
    public float smoothingX = 1;
    public float smoothingY = 1;

    Vector3 cachedPosition;

    Vector2 startPosition;

    void OnEnable()
    {
        ParallaxMover.OnMove -= OnMove;
        ParallaxMover.OnMove += OnMove;

        cachedPosition = cachedTransform.position;
        // Only x and y of the start are kept; cachedPosition keeps the enable-time z.
        startPosition = cachedPosition;
    }

    void OnDisable()
    {
        ParallaxMover.OnMove -= OnMove;
    }

    void OnDestroy()
    {
        ParallaxMover.OnMove -= OnMove;
    }

    void OnMove(Vector2 position)
    {
        // A distanceX of zero stops both axes. Example: offset (0.5, -0.2) with distances (2, 1)
        // places the object (1, -0.2) from its start.
        if (this.distanceX != 0) {
            cachedPosition.x = position.x * distanceX;
            cachedPosition.y = position.y * distanceY;
            cachedTransform.position = cachedPosition.Add(startPosition);
        }
    }
}
