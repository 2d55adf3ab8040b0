using System;
using RalroRo;
using UnityEngine;

/// <summary>
/// Flies an object at a constant velocity. When it follows the ground it keeps its height at
/// groundY above the ground found straight below it on the ground layers, and running into
/// something on those layers counts as a hit.
/// </summary>
public class FlyingMovementController : MovementController
{
    /// <summary>
    /// How far below the object the ground is looked for.
    /// </summary>
    public const float GroundSearchDistance = 50f;

    private Vector2 speed;
    private Transform movingTransform;
    private bool followGround;
    private float groundY;
    private int groundLayer;
    private Action onHit;

    public void Initialize(Vector2 pSpeed, Transform pTransform, bool pFollowGround, float pGroundY, int pGroundLayer, Action pOnHit)
    {
        speed = pSpeed;
        movingTransform = pTransform;
        followGround = pFollowGround;
        groundY = pGroundY;
        groundLayer = pGroundLayer;
        onHit = pOnHit;
    }

    public override void SetSpeed(Vector2 newSpeed)
    {
        speed = newSpeed;
    }

    public override void Stop()
    {
        base.Stop();
        if (cachedRigidbody2D != null)
        {
            cachedRigidbody2D.velocity = Vector2.zero;
        }
    }

    public void FixedUpdate()
    {
        if (movingTransform == null)
        {
            return;
        }

        Vector3 position = movingTransform.position;
        position.x += speed.x * Time.deltaTime;
        position.y += speed.y * Time.deltaTime;

        if (followGround)
        {
            RaycastHit2D ground = Physics2D.Raycast(position, -Vector2.up, GroundSearchDistance, groundLayer);
            if (ground.collider != null)
            {
                // Eases toward the height over the ground rather than snapping to it.
                position.y = Mathf.Lerp(position.y, ground.point.y + groundY, Time.deltaTime * 5f);
            }
        }

        movingTransform.position = position;
    }

    public void OnCollisionEnter2D(Collision2D col)
    {
        if (followGround && onHit != null && (groundLayer & (1 << col.gameObject.layer)) != 0)
        {
            onHit();
        }
    }
}
