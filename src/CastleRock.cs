/*
 * An enemy that joins the jump loop of MovingJumpingEnemy. It can stay kinematic from reset,
 * freezes and shakes the camera when it lands, and when the player strikes its head it dies and
 * slides down onto the ground beneath it.
 */
using UnityEngine;

public class CastleRock : MovingJumpingEnemy
{
    public bool isStatic;

    TweenRunner<ActionTween> DestroyTween;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // This runs after the base reset, which sets isKinematic to false, so a static rock
        // overrides that value.
        if (isStatic)
        {
            cachedRigidbody2D.isKinematic = true;
        }
        else
        {
            cachedRigidbody2D.isKinematic = false;
        }
    }

    public override void OnLand()
    {
        base.OnLand();
        // The rock goes kinematic after each landing, so physics no longer moves it.
        cachedRigidbody2D.isKinematic = true;
        MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f); // To shake the ground
    }

    public override void OnPlayerHeadCollision(bool playAnimation = true)
    {
        base.OnPlayerHeadCollision(playAnimation);
        Die(false, false, false);
        // The raycast checks up to 10 units straight down and only hits objects on layer index 9
        // (mask 1 << 9).
        RaycastHit2D pos = Physics2D.Raycast(cachedTransform.position, Vector2.down, 10f, 1 << 9);
        // If nothing is hit within 10 units, the rock dies where it is and does not slide.
        if (pos.collider != null)
        {
            var start = cachedTransform.position;
            var end = cachedTransform.position.Set(pos.point);
            // The tween runs f from 0 to 1 over 0.3 seconds and lerps from the captured start to
            // end.
            ActionTween.Start(this, ref DestroyTween, (float f) =>
            {
                cachedTransform.position = Vector3.Lerp(start, end, f);
            }, 0.3f);
        }
    }
}
