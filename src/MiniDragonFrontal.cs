/*
 * A dragon enemy that spits a MiniDragonFireball when it becomes visible and passes itself as the
 * fireball's CallbackHandler. When the parameterless Callback runs, the dragon plays its fireball
 * animation, either at once or after FireDelay seconds through Invoke. Death switches on physics,
 * pushes the body right and arms WaitForLand, so the next collision plays the land animation.
 * Reset and forced stop cancel any pending Invoke.
 */
using UnityEngine;

public class MiniDragonFrontal : BaseEnemy, ICallback
{
    public GameObject EmberPrefab;

    public GameObject FireballPrefab;

    public Transform MouthTransform;

    public Animation cachedAnimation;

    public float FireDelay;

    public bool CreateEmber;

    bool WaitForLand;

    public Vector2 FireBallVelocity;
    MiniDragonFireball currentFireBall;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        cachedRigidbody2D.isKinematic = true;
        // Reset sets CreateEmber back to true each time; it feeds the fireball's EmitSmoke.
        CreateEmber = true;
        // This drops a ThrowFireball still scheduled from the object's previous use.
        CancelInvoke();
        WaitForLand = false;
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        ThrowCastBall();
    }

    public void ThrowFireball()
    {
        // Both checks are needed: once RalroRoForceStopMovement clears isAlive, no animation or
        // fireball is started.
        if (isAlive && Status == StatusEnum.dormant)
        {
            cachedAnimation.CrossFade("mini_dragon_fireball");
            // The fly animation is queued, so it resumes after the fireball animation ends.
            cachedAnimation.PlayQueued("fly");
        }
    }

    public void ThrowCastBall()
    {
        if (isAlive && Status == StatusEnum.dormant)
        {
            // The fireball spawns offset by (-0.5, -0.55) from the mouth, using Instantiate rather
            // than the pool.
            currentFireBall = Instantiate(FireballPrefab, MouthTransform.position.Add(-0.5f, -0.55f), Quaternion.identity).GetComponent<MiniDragonFireball>();
            currentFireBall.EmitSmoke = CreateEmber;
            currentFireBall.Velocity = FireBallVelocity;
            currentFireBall.CallbackHandler = this;

            AudioManager.Assets_Sounds_SoundSFX_Enemies_EvilDragon_SFX_EvilDragon_FireSpit_wav.Play(transform);
        }
    }

    public void Callback()
    {
        // Delays under 0.1 in magnitude, negative values included, fire at once. For example, 0.05
        // fires now and 1.5 fires after 1.5 seconds. Invoke looks the method up by its string
        // name, so renaming ThrowFireball breaks the delay.
        if (Mathf.Abs(FireDelay) < 0.1f)
        {
            ThrowFireball();
        }
        else
        {
            Invoke("ThrowFireball", FireDelay);
        }
    }

    public void Callback(Collision2D col)
    {
    }

    public override bool WaitForGameStart()
    {
        return false;
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();
        CancelInvoke();
        // Clearing isAlive blocks ThrowFireball and ThrowCastBall until something sets it again.
        isAlive = false;
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        if (MovementController != null)
            MovementController.enabled = false;
        cachedAnimation.Play("death");
        cachedRigidbody2D.isKinematic = false;
        // The corpse is pushed 10 units per second to the right as it falls.
        cachedRigidbody2D.velocity = new Vector2(10f, 0);
        WaitForLand = true;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (WaitForLand)
        {
            // Only the first collision after death plays the land animation, because the flag is
            // cleared right away.
            WaitForLand = false;
            cachedRigidbody2D.isKinematic = false;
            cachedTransform.rotation = Quaternion.identity;
            cachedAnimation.Play("land");
        }
    }
}
