/*
 * Shifts this object by a scaled copy of each camera movement delta broadcast by
 * ParallaxCamera.OnMove, adding it to a position cached at enable.
 */
using UnityEngine;

public class Parallax : RalroRoBehaviour {

    public float distanceX;
    public float distanceY;
    public float smoothingX = 1;
    public float smoothingY = 1;

    Vector3 cachedPosition;

    void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs twice with no
        // OnDisable between.
        ParallaxCamera.OnMove -= OnMove;
        ParallaxCamera.OnMove += OnMove;

        cachedPosition = cachedTransform.position;
    }

    void OnDisable()
    {
        ParallaxCamera.OnMove -= OnMove;
    }

    void OnDestroy()
    {
        ParallaxCamera.OnMove -= OnMove;
    }

    void OnMove(Vector2 delta)
    {
        // A distanceX of zero stops movement on both axes, even when distanceY is nonzero.
        // Example: delta (0.1, 0) with distanceX 2 moves the object 0.2 in x.
        if (this.distanceX != 0) {
            float paralaxX = delta.x * distanceX;
            float paralaxY = delta.y * distanceY;

            cachedPosition.x += paralaxX;
            cachedPosition.y += paralaxY;
            cachedTransform.position = cachedPosition;
        }
    }
}
