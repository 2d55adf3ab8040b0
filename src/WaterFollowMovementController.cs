/*
 * Keeps an object on a water surface by following the y of one surface vertex. The first
 * Initialize eases the transform's y toward that vertex with SmoothDamp each physics step. The
 * second uses a rigidbody: it swaps in water drag and mass and sets gravity scale from how far the
 * object sits above the vertex. Both subscribe to the behaviour's OnFree event, which destroys
 * this component, and destruction restores the saved rigidbody values.
 */
using RalroRo;
using UnityEngine;

public class WaterFollowMovementController : MovementController {
    public WaterBase FollowWater;
    public int VerticesIndex;
    public float DampTime = 0.1f;
    public float MaxDampSpeed = 6f;
    public float currentVelocity;

    public Transform transformToMove;
    public Rigidbody2D rBody;
    public float defaultGravity;
    public float defaultDrag;
    public float defaultAngularDrag;
    public float defaultMass;

    public bool usePhysics;
    public bool floating;
    private float yOffset;

    private Vector3 tmpPosition;

    public override void Initialize(TileMapPoolBehaviourBase tmpbb, TileMapElement element, Transform transformParam) {
        if (tmpbb) {
            tmpbb.SubscribeEvent("OnFree", new RalroRoEvent {
                Receiver = this,
                ReceiverMethod = nameof(OnWaterFree),
            }, false);
        }
        // The water is looked up by the element's id, and the vertex index also comes from the
        // element.
        FollowWater     = TileMapPool.GetGround<Water>(element.WaterUUID);
        VerticesIndex   = element.WaterIndex;
        transformToMove = transformParam;
        usePhysics      = false;
        floating        = true;
    }

    public void Initialize(TileMapPoolBehaviourBase tmpbb,WaterBase water, int index, Rigidbody2D rBody, float yOffset, bool floating) {
        if (tmpbb) {
            tmpbb.SubscribeEvent("OnFree", new RalroRoEvent {
                Receiver = this,
                ReceiverMethod = nameof(OnWaterFree),
            }, false);
        }
        FollowWater = water;
        VerticesIndex = index;
        transformToMove = cachedTransform;
        this.rBody = rBody;
        this.yOffset = yOffset;
        usePhysics = true;
        this.floating = floating;
        // These are saved so Reset can restore them when the component is destroyed.
        defaultGravity = rBody.gravityScale;
        defaultDrag = rBody.drag;
        defaultAngularDrag = rBody.angularDrag;
        defaultMass = rBody.mass;
        rBody.mass = 1f;
        rBody.drag = water.InWaterDrag;
        rBody.angularDrag = water.InWaterDrag;
        // A non-floating body keeps 30% of its velocity, sinks under weak gravity and is not
        // driven by FixedUpdate.
        if (!floating) {
            rBody.velocity = rBody.velocity * 0.3f;
            rBody.gravityScale = 0.1f;
        }
    }

    [RegisterInvokableMethod]
    public void OnWaterFree() {
        // Destroying triggers OnDestroy, which restores the body's saved values.
        Destroy(this);
    }

    public void FixedUpdate() {
        if (!floating)
        {
            return;
        }

        if (!usePhysics) {
            tmpPosition = transformToMove.position;
            transformToMove.position = tmpPosition.SetY(Mathf.SmoothDamp(tmpPosition.y, FollowWater.GetUpVerticespositionY(VerticesIndex),ref currentVelocity, DampTime, MaxDampSpeed));
        } else {
            // Gravity scale is the height above the vertex plus yOffset, divided by the
            // multiplier: 0.5 above with multiplier 2 gives 0.25, pulling the object down, while a
            // position below gives a negative scale that pushes it up.
            rBody.gravityScale = (transformToMove.position.y + yOffset - FollowWater.GetUpVerticespositionY(VerticesIndex)) / FollowWater.InWaterGravityMultiplier;
        }
    }

    public void OnDestroy() {
        Reset();
    }

    public override void Reset() {
        // Only the rigidbody setup records defaults; the transform-only setup has no body to
        // restore.
        if (rBody) {
            rBody.gravityScale = defaultGravity;
            rBody.drag = defaultDrag;
            rBody.angularDrag = defaultAngularDrag;
            rBody.mass = defaultMass;
        }
    }
}
