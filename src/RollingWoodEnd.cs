/*
 * A rolling log enemy. At reset its warning flag is detached, then moved each physics step to the
 * log's position plus a shared offset, and it is reattached when the log is freed. Enabling
 * movement makes the log dynamic and deadly to walk into and plays an impact sound; disabling it
 * makes the log kinematic and walkable. A rolling sound started on becoming visible follows
 * vertical speed, and pooled objects entering its trigger fire matching "Trigger" events.
 */
using UnityEngine;

public class RollingWoodEnd : BaseEnemy
{
    private float distanceTravelledSinceLastEmit;

    /// <summary>
    /// Static, so one offset is shared by every log. It is captured from the first reset that finds
    /// it still zero.
    /// </summary>
    static Vector3 warningFlagPosition;

    private GameObject warningFlagGameObject;

    private float lastTime;

    private AudioSourceComp rollingSound;

    /// <summary>
    /// When false, the base invisible handling is skipped.
    /// </summary>
    bool checkInvisible;

    private void FixedUpdate()
    {
        // The flag is no longer a child, so it has to be moved by hand each physics step.
        WarningFlag.transform.position = cachedTransform.position + warningFlagPosition;
        if (rollingSound != null)
        {
            // The pitch is the absolute vertical speed clamped to 0–1. For example, vy -3 gives 1
            // and vy 0.4 gives 0.4.
            rollingSound.pitch = Mathf.Clamp01(Mathf.Abs(cachedRigidbody2D.velocity.y));
        }
    }

    public override void RalroRoOnBecameInvisible()
    {
        if (checkInvisible)
        {
            base.RalroRoOnBecameInvisible();
        }
        rollingSound.Stop();
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        rollingSound = AudioManager.Assets_Sounds_SoundSFX_Enemies_WoodEnd_SFX_Log_Rolling_wav.Play(cachedTransform);
    }

    public override void OnFree()
    {
        base.OnFree();
        // The flag is reattached so it returns to the pool together with the log.
        warningFlagGameObject.transform.parent = cachedTransform;
    }

    public MovingEnemyAnimation AnimationController
    {
        get { return (MovingEnemyAnimation)base.AnimationController; }
    }

    public override void PlayDestroyAnimation()
    {
        cachedTransform.rotation = Quaternion.identity;
        AnimationController.Destroy();
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);

        GetComponent<Rigidbody2D>().isKinematic = true;
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);

        GetComponent<Rigidbody2D>().isKinematic = false;

        checkInvisible = true;

        // Because of the zero check, later logs reuse the first captured offset even if their own
        // flag sits elsewhere.
        if (warningFlagPosition == Vector3.zero)
        {
            warningFlagPosition = WarningFlag.transform.localPosition;
        }
        warningFlagGameObject = WarningFlag.gameObject;
        // The detached flag no longer turns with the rolling log, and its rotation is reset to
        // upright.
        warningFlagGameObject.transform.parent = null;
        warningFlagGameObject.transform.rotation = Quaternion.identity;
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        var tmpb = c.gameObject.GetComponent<TileMapPoolBehaviourBase>();
        if (tmpb != null)
        {
            if (Events != null && Events.Count > 0)
            {
                // Every event sent by "Trigger" to the entering object's UUID is invoked and
                // removed, so each fires only once.
                Events.InvokeAndRemoveAll((TileMapEvent e) => e.SenderMethod == "Trigger" && e.ReceiverUUID == tmpb.baseScript.UUID, (TileMapEvent ev) =>
                {
                    RalroRoEventHandler.Invoke(ev);
                });
            }
        }
    }

    public override void OnDisableMovementController()
    {
        base.OnDisableMovementController();
        GetComponent<Rigidbody2D>().isKinematic = true;
        // A stopped log lets the player walk on it; a moving one kills (WalkEvent PlayerDie).
        WalkEvent = OnPlayerCollisionActionEnum.Walk;
    }

    public override void OnEnableMovementController()
    {
        // A dead log never restarts movement.
        if (!isAlive)
        {
            return;
        }
        base.OnEnableMovementController();
        WalkEvent = OnPlayerCollisionActionEnum.PlayerDie;
        // If the player is already to the right of the log, it keeps running after leaving view.
        if (Player.Instance.cachedTransform.position.x > cachedTransform.position.x)
        {
            checkInvisible = false;
        }
        GetComponent<Rigidbody2D>().isKinematic = false;
        AudioManager.Assets_Sounds_SoundSFX_Impact_Wood_SFX_Impact_Wood_Lg_NoDestruct_01_wav.Play(transform);
    }

    public void OnCollisionEnter2D(Collision2D col)
    {
        // The sound needs a relative speed above 20 and at least one second since the last one.
        // Hits at 3.0 and 3.5 seconds play only the first.
        if (col.relativeVelocity.magnitude > 20 && lastTime + 1f < Time.time)
        {
            AudioManager.Assets_Sounds_SoundSFX_Impact_Wood_SFX_Impact_Wood_Lg_NoDestruct_01_wav.Play(transform);
            lastTime = Time.time;
        }
    }
}
