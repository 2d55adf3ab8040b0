/*
 * Pooled fireball that waits until the player approaches, then flies to TargetPosition. Setup
 * resets its state and, when target objects exist, places it at TargetPosition plus SpawnLocation
 * and computes travel time. FixedUpdate moves it, turns it, aims the particles and scrolls the
 * texture. Finished triggers the target, activates the first target object, explodes, shakes the
 * camera, hides the ball and despawns the object 2 s later.
 */
using UnityEngine;
using RalroRo.Extensions;

public class FireBallInstantiate : Spawning
{
    public ParticleSystem Fire;
    public ISwitchable Target;

    float t = 0f;
    Vector3 startPos;
    float speed;
    public bool Inverted;
    public Vector2 SpawnLocation;
    public TweenRunner<ActionTween> Disappear;
    public bool NeedExplosion = true;
    public string ExplosionResourceName = "Explosion";
    public float ActivationDistance = 20f;

    bool finished;
    bool activated;

    Vector3 prevPosition;

    public GameObject FireBall;

    Vector3Ref lerpRef;

    public override void Setup(TileMapElement element, TileMapGround ground = null)
    {
        base.Setup(element, ground);
        this.enabled = true;
        activated = false;
        finished = false;
        FireBall.SetActive(true);

        // Without target objects, position and timing are left unchanged, and FixedUpdate returns
        // early.
        if (TargetObjects != null && TargetObjects.Count > 0)
        {
            cachedTransform.position = TargetPosition.Add(SpawnLocation);
            t = 0;
            // Travel time in seconds, not a speed; for example, 46 units inverted takes 2 s.
            speed = Vector2.Distance(TargetPosition, cachedTransform.position) / (Inverted ? 23f : 40f);
            startPos = cachedTransform.position;
        }
    }

    void FixedUpdate()
    {
        if (TargetObjects == null || TargetObjects.Count == 0 || TargetObjects[0] == null)
        {
            return;
        }

        if (!activated)
        {
            // Example: with target x 100 and ActivationDistance 20, flight starts once the player
            // reaches x 80. After that, activated stays set until the next Setup.
            if (Player.Instance.cachedTransform.position.x < (TargetPosition.x - ActivationDistance))
                return;

            activated = true;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step.
        t += Time.deltaTime / speed;
        float y = Mathf.Lerp(startPos.y, TargetPosition.y, t);
        cachedTransform.position = lerpRef.Lerp(startPos, TargetPosition.SetY(y), t);

        Vector2 deltaPosition = ((Vector2)cachedTransform.position - (Vector2)prevPosition).normalized;
        cachedTransform.rotation = Quaternion.AngleAxis(Mathf.Atan2(deltaPosition.y, deltaPosition.x) * Mathf.Rad2Deg, Vector3.forward);
        prevPosition = cachedTransform.position;
        // Particles start rotated 90 degrees from the flight heading.
        Fire.startRotation = Mathf.Atan2(deltaPosition.y, deltaPosition.x) * Mathf.Rad2Deg + 90;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(t * 3f, 0);

        if (t > 1 && !finished)
            Finished();
    }

    void Finished()
    {
        finished = true;

        if (Target != null)
            Target.Trigger();

        if (TargetObjects != null && TargetObjects.Count > 0 && TargetObjects[0] != null)
            TargetObjects[0].SetActive(true);

        if (NeedExplosion)
            Explosion.Pop(cachedTransform.position, false, true);

        MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f);
        FireBall.SetActive(false);

        // The ball hides at once, while the object is only disabled and returned to the pool when
        // the 2 s tween completes.
        ActionTween.Start(this, ref Disappear, null, 2f, () =>
        {
            cachedGameObject.SetActive(false);
            TileMapPool.Despawn(cachedGameObject);
        }, true);



        // Flags the object as despawnable for the base pooling logic.
        m_isEligibleToDespawn = true;
    }
}
