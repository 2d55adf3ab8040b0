/*
 * Base class for movement controllers. It holds a ground mask plus virtual hooks that do nothing
 * until they are overridden.
 */
using UnityEngine;

namespace RalroRo
{
    public class MovementController : RalroRoBehaviour
    {
        public LayerMask GroundLayer;

        public virtual void Initialize(TileMapPoolBehaviourBase tmpbb, TileMapElement element, Transform pTransform) { }

        public virtual void Reset() { }

        public virtual void Stop() { }

        public virtual void SetSpeed(Vector2 newSpeed) { }
    }
}
