/*
 * A boss dragon that flies ahead of the player and is never despawned. When it becomes visible it
 * appears 20 units ahead at depth ZDistance. Each frame it eases toward a point that sways 0–15
 * units ahead of the player, never moving left, at a height set by a ground raycast once per
 * second. Unless it is roaring, it runs its fireball animation on a random 3–5 second loop, and
 * Fire spawns a pooled fireball. A forced stop cancels the loops and ramps an offset that carries
 * it off screen.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class StartDragon : TileMapPoolBehaviourBase
{
    /// <summary>
    /// This is the eased position; Update writes it to the transform every frame.
    /// </summary>
    Vector3 positionInternal;
    float pingpongDistance;

    /// <summary>
    /// The Z distance from the horizon
    /// </summary>
    public float ZDistance;

    public Vector2 StartSpeed = new Vector2(1, 1);

    public float BaseSpeed = 10f;

    public bool ShootFireBall;

    /// <summary>
    /// The Dragon Animation controller
    /// </summary>
    public Animation AnimationController;

    Vector3 shootPosition;
    public GameObject FireBall;
    public Transform FireBallRoot;
    public Vector2 AdditionalFireBallRootPosition;
    public Vector2 FireBallVelocity;

    #region Roar

    public bool IsRoaring;

    #endregion Roar

    /// <summary>
    /// Which direction to fly away in
    /// </summary>
    float flyAwayPositionModifier = 0;

    #region Pathfinding

    public LayerMask GroundLayer;
    public float RayCastDistance;

    /// <summary>
    /// baseDistanceY comes from the tile element at reset. targetDistanceY stays at its old value
    /// until PathFind gets a ground hit.
    /// </summary>
    float baseDistanceY;
    float targetDistanceY;

    #endregion

    /// <summary>
    /// <para>This special boss should not be despawned even when out of range.</para>
    /// </summary>
    protected override bool isEligibleToDespawn
    {
        get
        {
            return false;
        }
    }

    public override void Precache()
    {
        base.Precache();
        // Five fireballs are precached for Fire.
        ObjectPool.Precache(FireBall, 5);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        pingpongDistance = 0;
        flyAwayPositionModifier = 0;
        // This cancels the Shoot and PathFind loops left from the previous use.
        CancelInvoke();
        baseDistanceY = element.DistanceFromGound;
    }

    public override bool WaitForGameStart()
    {
        return false;
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        AnimationController.Play("fly");

        if (ShootFireBall)
        {
            Invoke("Shoot", Random.Range(3f, 5f));
        }

        // PathFind runs at once and then every second until CancelInvoke.
        InvokeRepeating("PathFind", 0, 1f);

        // The dragon starts 20 units right of its placed position, at depth ZDistance.
        positionInternal = cachedTransform.position.SetZ(ZDistance).AddX(20f);
        cachedTransform.position = positionInternal;
    }

    void Update()
    {
        // The value sweeps 0→15→0 over a 30-second cycle; for example, at 20 seconds it is 10.
        pingpongDistance = Mathf.PingPong(Time.time, 15);
        // The target is the player's x plus the sway and the fly-away offset, at the raycast
        // height and ZDistance. Time.deltaTime is passed as the step.
        Vector3Extension.Lerp(ref positionInternal, new Vector3(Player.Instance.cachedTransform.position.x + pingpongDistance + this.flyAwayPositionModifier, targetDistanceY, ZDistance), Time.deltaTime);
        // Clamping to the current x keeps the dragon from ever moving left, even when the target
        // falls behind.
        positionInternal.x = Mathf.Max(positionInternal.x, cachedTransform.position.x);
        cachedTransform.position = positionInternal;
    }

    #region Pathfinding

    public void PathFind()
    {
        // The ray starts RayCastDistance ahead and casts 100 units down against GroundLayer. For
        // example, a hit at y 2 with baseDistanceY 6 gives a target of 8; a miss keeps the
        // previous target.
        RaycastHit2D hit = Physics2D.Raycast(cachedTransform.position.AddX(RayCastDistance), Vector3.down, 100f, (int)GroundLayer);
        if (hit.collider != null)
        {
            targetDistanceY = hit.point.y + baseDistanceY;
        }
    }

    #endregion Pathfinding

    public void Shoot()
    {
        // While roaring, the animation and sounds are skipped, but the next shot is still
        // scheduled.
        if (!IsRoaring)
        {
            AnimationController.CrossFade("fireball_front_event");
            AnimationController.CrossFadeQueued("fly");

            AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_FireSpit_wav.Play();

            AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarShort_wav.Play();
        }

        // Rescheduling runs every time, so the loop lasts until CancelInvoke.
        Invoke("Shoot", Random.Range(3f, 5f));
    }

    public void RoarEnded()
    {
        IsRoaring = false;
    }

    public void Fire()
    {
        // The fireball comes from the pool at the root plus the offset and goes back to the pool
        // after 5 seconds.
        GameObject instance = ObjectPool.Spawn(FireBall, null, FireBallRoot.position.Add(AdditionalFireBallRootPosition), Quaternion.identity, true);
        var script = instance.GetComponent<MiniDragonFireball>();
        script.EmitSmoke = false;
        script.SetVelocity(FireBallVelocity);
        ObjectPool.Despawn(instance, 5);
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();
        CancelInvoke();

        // The fly-away ramps over width/100 + 2 seconds. For example, a view 50 wide at this depth
        // gives widthAtZ 55 and time 2.55, and the offset grows in proportion to t up to 55.
        var widthAtZ = MainCamera.WidthAtZ(cachedTransform.position.z) * 1.1f;
        var time = ((widthAtZ / 100f) + 2);
        GameManager.FrameEnumerator(time, (float t) =>
        {
            flyAwayPositionModifier = widthAtZ * (t / time);
        });
    }

    #region External Events

    [RegisterEventMethod("Current object has Roared")]
    public void Roar()
    {
        InvokeIfExists("Roar");
        OnRoar();
    }

    public virtual void OnRoar()
    {
        // This flag blocks Shoot's animation until RoarEnded clears it.
        IsRoaring = true;

        AnimationController.CrossFade("ordit_event");
        AnimationController.CrossFadeQueued("fly");
        AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarShort_wav.Play();
    }

    #endregion External Events
}
