using UnityEngine;

namespace RalroRo
{
    public class RepositionMovementController : MovementController
    {
        Transform controllTransform;
        float t;
        Vector2 startPosition;
        Vector2 endPosition;
        float duration;
        Vector3 velocity;
        Vector3 tmpPosition;

        public void Initialize(Transform movingTransform, Vector2 endPos, float dur)
        {
            controllTransform = movingTransform;
            startPosition = movingTransform.position;
            endPosition = endPos;
            t = 0;
            duration = dur;
        }

        public void FixedUpdate()
        {
            if(t > 1)
            { return; }

            tmpPosition = controllTransform.position;
            // endPosition is an offset from the starting spot, not a world position. Once the
            // duration has passed the object is put on the target and the smoothing stops.
            t += Time.deltaTime / duration;
            var target = new Vector3(endPosition.x + startPosition.x, endPosition.y + startPosition.y, tmpPosition.z);
            controllTransform.position = t > 1 ? target : Vector3Extension.SmoothDamp(tmpPosition, target, ref velocity, duration);
        }
    }
}
