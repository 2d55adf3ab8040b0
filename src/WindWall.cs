/*
 * A wind wall that moves right at 17 units per second while following the ground height near the
 * player. For its first 100 units it raycasts down from a point offset from the player and aims
 * its height at the hit point plus WindwallHeight. After that it rises and may despawn. Flying
 * enemies it touches die, and its animation and looping wind sound start when it becomes visible;
 * the sound stops when it is hidden.
 */
using UnityEngine;

public class WindWall : TileMapPoolBehaviourBase
{

    float playerDiff;
    float targetLevel;
    public float WindwallHeight;
    Vector3 cachedPosition;
    Vector3 lastRayHitPoint;
    float distanceTraveled;
    public LayerMask GroundLayer;
    Vector3 velocity;
    public Animation anim;
    public Transform SoundPos;




    public override void RalroRoReset(TileMapElement element, TileMapGround ground)
    {
        base.RalroRoReset(element, ground);
        cachedPosition = element.WorldPosition;
        distanceTraveled = 0;
        eligibleToDespawn = false;

    }

    bool eligibleToDespawn = false;

    protected override bool isEligibleToDespawn
    {
        get
        {
            return eligibleToDespawn;
        }
    }

    public override void OnEnableMovementController()
    {
        base.OnEnableMovementController();
    }

    public override void OnDisableMovementController()
    {
        base.OnDisableMovementController();
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Windmill_WindBlow_LP_wav.Stop(SoundPos);
        Debug.Log("RalroRoOnBecameInvisible");
    }

    public override void SetInvisible()
    {
        // Runs the invisible handlers only for an object that is active.
        if (!cachedGameObject.activeInHierarchy) return;
        if (!cachedGameObject.activeSelf) return;

        RalroRoOnBecameInvisible();
        OnBecameInvisible();
    }

    public void FixedUpdate()
    {
        Vector3 p = Player.Instance.cachedTransform.position;

        cachedPosition.x += Time.fixedDeltaTime * 17;
        distanceTraveled += Time.fixedDeltaTime * 17;

        // At 17 units per second this tracking phase lasts about 5.9 s.
        if (distanceTraveled < 100)
        {
            var info = Raycast2DHelper.RaycastPriority(p.Add(20, 100), Vector2Extension.down, Vector2.up, 200, GroundLayer);
            if (info.DidHit)
            {
                lastRayHitPoint = info.Hit.point.AddY(WindwallHeight);
            }
        }
        else
        {
            // The target climbs WindwallHeight units per second.
            lastRayHitPoint.y += Time.fixedDeltaTime * WindwallHeight;
            eligibleToDespawn = true;
        }

        // Lerping by fixedDeltaTime closes that fraction of the gap each step, e.g. 2% with a 0.02
        // s step, so the height follows smoothly.
        cachedPosition.y = Mathf.Lerp(cachedPosition.y, lastRayHitPoint.y, Time.fixedDeltaTime);

        cachedTransform.position = cachedPosition;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        FlyingEnemy fe = null;
        if (fe = col.GetComponent<FlyingEnemy>())
        {
            fe.Die();
        }
    }

    public override void RalroRoOnBecameVisible()
    {
        Debug.Log("Windwall visibles");
        base.RalroRoOnBecameVisible();
        anim.Play();
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Windmill_WindBlow_LP_wav.Play(SoundPos);
    }
}
