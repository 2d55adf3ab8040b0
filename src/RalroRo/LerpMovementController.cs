/*
 * Moves this object from its position at initialization toward either a followed Transform or a
 * fixed point, by passing progress t to lerpRef.Lerp. Each Initialize overload records the start
 * position, resets t and picks the target mode. Update then stops once t reaches 1.
 */
using UnityEngine;

namespace RalroRo
{
    public class LerpMovementController : MovementController
    {
        Transform targetTransform;
        Vector3 targetPosition;
        Vector3 startPosition;
        Vector3 velocity;
        float multiplier;
        float t;
        Vector3Ref lerpRef;
        bool transformversion;

        public void Initialize(Transform target, float multi)
        {
            transformversion = true;
            targetTransform = target;
            startPosition = cachedTransform.position;
            t = 0;
            multiplier = multi;
        }

        public void Initialize(Vector3 target, float multi)
        {
            transformversion = false;
            targetPosition = target;
            startPosition = cachedTransform.position;
            t = 0;
            multiplier = multi;
        }
        
        public void Update()
        {
            if(t >= 1.0f)
            { return; }

            // Example: a multiplier of 2 at 60 fps adds about 0.033 per frame, so the move ends in
            // roughly half a second.
            t += Mathf.Clamp01(Time.deltaTime * multiplier);

            cachedTransform.position = lerpRef.Lerp(startPosition, transformversion ? targetTransform.position : targetPosition, t);
        }
    }
}
