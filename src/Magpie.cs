/*
 * Runs a bird enemy through a timed state machine. Once visible it flies in from left of the
 * camera to hover over the player, then switches to a pickup layer and chases coin, collectible
 * and pickup spawn positions reported by the map activator, then becomes killable while drifting
 * back, and finally flies away and becomes despawnable. Update steers every active state with
 * SmoothDamp toward a player-relative point that wobbles via PingPong. Invoke timers drive the
 * transitions, so CancelInvoke on reset, fly-away and teardown stops stale timers firing. On death
 * the coin values of touched objects become its drop.
 */
using UnityEngine;
using UnityEngine.UI;

public class Magpie : BaseEnemy
{
    /// <summary>
    /// Order: WaitingForPosition, then GettingToPosition on becoming visible, Picking after
    /// GetToPositionDuration, Destroyable after PickingDuration, FlyAway after DestroyableDuration;
    /// Dead comes from OnDie.
    /// </summary>
    private enum MagpieState
    {
        WaitingForPosition,
        GettingToPosition,
        Picking,
        Destroyable,
        FlyAway,
        Dead
    }
    private const float SpawnDistance = -16.0f;

    /// <summary>
    /// Layers set per phase: untouchable while arriving, pickup while picking, kill while
    /// destroyable.
    /// </summary>
    public const int UntouchableLayer = 10;
    public const int PickupLayer = 14;
    public const int KillLayer = 25;

    private AudioSourceComp music;

    #region Object stuff
    /// <summary>
    /// Positions of spawned coins, collectibles and pickups in spawn order; currentIndex marks the
    /// one being chased.
    /// </summary>
    private readonly System.Collections.Generic.List<Vector2> Objects = new System.Collections.Generic.List<Vector2>();
    private int currentIndex;
    /// <summary>
    /// Keyed by UUID so an object touched twice is counted once on death.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, TileMapPoolBehaviourBase> pickedUpObjects = new System.Collections.Generic.Dictionary<string, TileMapPoolBehaviourBase>();
    #endregion

    private Vector2 targetPosition;

    #region Destined stuff
    /// <summary>
    /// Offsets from the player's position that the bird hovers around while arriving, picking and
    /// destroyable.
    /// </summary>
    public Vector2 FlyingPos;
    public Vector2 PickupPos;
    public Vector2 DestroyablePos;
    private MagpieState currentState = MagpieState.WaitingForPosition;
    public Vector3 CurrentPosition;
    private Vector2 dynamicPosition;
    private Vector3 velocity;
    private float timeDelta;
    private float currentDuration;
    public float PickingDuration;
    public float DestroyableDuration;
    #endregion

    public Transform TimerPos;
    public Image TimerPrefab;

    /// <summary>
    /// Share of the bird's scheduled life already spent, fed to the timer indicator; e.g. durations
    /// 2, 5 and 3 with 5 s elapsed gives 0.5. The value is not clamped.
    /// </summary>
    public float TimeIndicator
    {
        get { return currentDuration / (GetToPositionDuration + PickingDuration + DestroyableDuration); }
    }

    public float DampDelta = 0.7f;
    public float GetToPositionDuration = 2;
    public float maxAngle = 30;

    /// <summary>
    /// Returns a pooled bird to waiting and clears timers, targets and collected lists so a reused
    /// instance starts fresh.
    /// </summary>
    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        currentState = MagpieState.WaitingForPosition;

        base.RalroRoReset(element, ground);

        CancelInvoke();

        // Ends the self-rescheduling IncreasePosition chain from a previous fly-away.
        needIncrease = false;

        CurrentPosition = cachedTransform.position;

        cachedGameObject.layer = UntouchableLayer;

        Objects.Clear();

        pickedUpObjects.Clear();

        currentIndex = 0;
        currentDuration = 0;

        targetPosition = Vector2.zero;
    }

    public override void Precache()
    {
        base.Precache();

        // Preloads a music asset on top of the base precache.
        AudioManager.Assets_Sounds_Music_Maps_Bugaboo_BrisaBex_BugabooRun_wav.PreLoad();
    }

    #region Particle stuff
    public System.Collections.Generic.List<ParticleSystem> ParticleSystems;
    #endregion

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        for (int i = 0, l = ParticleSystems.Count; i < l; i++)
        {
            ParticleSystems[i].gameObject.SetActive(true);
            ParticleSystems[i].Clear(true);
        }

        // Unsubscribing first keeps repeated visibility from registering the handler twice.
        GameControl.CurrentMap.Activator.ObjectSpawn -= OnPickupSpawn;
        GameControl.CurrentMap.Activator.ObjectSpawn += OnPickupSpawn;

        currentState = MagpieState.GettingToPosition;

        // The indicator is keyed by TimerPos; the check keeps a second one from being added.
        if (!IngameWorldGUI.Indicators.ContainsKey(TimerPos))
            IngameWorldGUI.AddIndicator(TimerPos, TimerPrefab, () => TimeIndicator);

        // Starts five units left of what MainCamera.LeftPositionAtZ returns for this depth and ten
        // units above the player.
        CurrentPosition = new Vector3(MainCamera.LeftPositionAtZ(CurrentPosition.z).x - 5, RalroRoSingleton<Player>.Instance.cachedTransform.position.y + 10, cachedTransform.position.z);

        cachedTransform.position = CurrentPosition;

        // Restarts the arrival timer checked in Update.
        timeDelta = 0;

        music = MusicManager.StartMagPieTheme();
    }

    /// <summary>
    /// Runs after PickingDuration: makes the bird killable and moves its hover offset 1.4 units
    /// left every 0.5 s, so it drifts back relative to the player until FlyAway fires after
    /// DestroyableDuration.
    /// </summary>
    public void Destroyable()
    {
        targetPosition = DestroyablePos;

        cachedGameObject.layer = KillLayer;

        InvokeRepeating("DecreasePosition", 0.1f, 0.5f);

        currentState = MagpieState.Destroyable;

        Invoke("FlyAway", DestroyableDuration);
    }

    void DecreasePosition()
    {
        Vector2Extension.AddXLocal(ref targetPosition, -1.4f);
    }

    protected override bool isEligibleToDespawn
    {
        get
        {
            // Only a bird that is flying away may be despawned.
            return currentState == MagpieState.FlyAway;
        }
    }

    bool needIncrease;

    private float maxY;

    /// <summary>
    /// CancelInvoke also stops the DecreasePosition repeat. IncreasePosition then reschedules
    /// itself every 0.1 s while needIncrease is true, moving the offset 1 right and 0.2 up per
    /// step, about 10 and 2 units a second.
    /// </summary>
    public void FlyAway()
    {
        currentState = MagpieState.FlyAway;

        IngameWorldGUI.RemoveIndicator(TimerPos, false);

        CancelInvoke();

        IncreasePosition();

        needIncrease = true;

        InvokeAction(IncreasePosition, 0.1f);

        cachedGameObject.layer = Layers.DEADENEMY_LAYER;
    }

    /// <summary>
    /// Leaves at once from the destroyable offset, pushed 3 right and 0.2 up every 0.1 s, three
    /// times faster sideways than a normal fly-away.
    /// </summary>
    public override void RalroRoForceStopMovement()
    {
        targetPosition = DestroyablePos;

        currentState = MagpieState.FlyAway;

        IngameWorldGUI.RemoveIndicator(TimerPos, false);

        CancelInvoke();

        GoOutPosition();

        InvokeRepeating("GoOutPosition", 0.1f, 0.1f);

        cachedGameObject.layer = Layers.DEADENEMY_LAYER;
    }

    void IncreasePosition()
    {
        Vector2Extension.AddLocal(ref targetPosition, 1f, 0.2f);

        if (needIncrease)
            InvokeAction(IncreasePosition, 0.1f);
    }

    void GoOutPosition()
    {
        Vector2Extension.AddLocal(ref targetPosition, 3f, 0.2f);
    }

    public override void RalroRoOnBecameInvisible()
    {
        // Tears down timers, indicator, subscription and music without changing the state.
        FinalizeState();
    }

    Raycast2DHelper.Raycast2DInfo hit;

    public void Update()
    {
        // Waiting and dead birds do not move.
        if (currentState == MagpieState.WaitingForPosition || currentState == MagpieState.Dead)
                return;

        // Cast each frame from the bird's position; only Picking reads the result.
        hit = Raycast2DHelper.RaycastPriority(cachedTransform.position, 20, 512, true);

        switch (currentState)
        {
            case MagpieState.GettingToPosition:
                // Arrival ends once GetToPositionDuration seconds of frames have passed; the bird
                // does not move on the switching frame.
                if (timeDelta >= GetToPositionDuration)
                {
                    currentState = MagpieState.Picking;

                    cachedGameObject.layer = PickupLayer;

                    Invoke("Destroyable", PickingDuration);
                }
                else
                {
                    // Wobble: x swings between -2 and 2 with a period of about 2.7 s, y between 0
                    // and 2 every 4 s, added to the offset and then to the player's position.
                    dynamicPosition = FlyingPos.Add(Mathf.PingPong(Time.time * 3f, 4f) - 2f, Mathf.PingPong(Time.time, 2));

                    dynamicPosition = dynamicPosition + Player.GetPosition();

                    CurrentPosition = Vector3.SmoothDamp(CurrentPosition, dynamicPosition, ref velocity, DampDelta);
                }

                timeDelta += Time.deltaTime;
                break;
            case MagpieState.Picking:
                dynamicPosition = PickupPos.Add(Mathf.PingPong(Time.time * 3f, 4f) - 2f, Mathf.PingPong(Time.time, 2));

                dynamicPosition = dynamicPosition + Player.GetPosition();

                if (currentIndex < Objects.Count)
                {
                    // While a target remains, its y replaces the hover height, raised to at least
                    // 0.7 above the hit point when the cast reports DidHit and FirstHit.
                    Vector2Extension.SetYLocal(ref dynamicPosition, hit.DidHit && hit.FirstHit ? Mathf.Max(hit.Hit.point.y + 0.7f, Objects[currentIndex].y) : Objects[currentIndex].y);
                    // A target is dropped once the hover point is more than 10 units past it; e.g.
                    // an object at x 50 is skipped when the point passes 60.
                    if (Objects[currentIndex].x + 10 < dynamicPosition.x)
                        NextCoin();
                }

                CurrentPosition = Vector3.SmoothDamp(CurrentPosition, dynamicPosition, ref velocity, DampDelta);
                break;
            case MagpieState.Destroyable:
            case MagpieState.FlyAway:
                dynamicPosition = targetPosition.Add(Mathf.PingPong(Time.time * 3f, 4f) - 2f, Mathf.PingPong(Time.time, 2));

                dynamicPosition = dynamicPosition + Player.GetPosition();

                CurrentPosition = Vector3.SmoothDamp(CurrentPosition, dynamicPosition, ref velocity, DampDelta);
                break;
        }

        // Counts time in every moving state for TimeIndicator.
        currentDuration += Time.deltaTime;

        // Only the transform gets z -0.8; CurrentPosition keeps its own z.
        cachedTransform.position = CurrentPosition.SetZ(-0.8f);
    }

    public override void OnFree()
    {
        base.OnFree();

        // Release to the pool undoes what becoming visible set up.
        FinalizeState();
    }

    private void OnPickupSpawn(TileMapBaseElement element, Vector2 position)
    {
        // Subscribed while visible; other element types are ignored and positions are appended in
        // spawn order.
        if (element.Type != ElemType.Coin && element.Type != ElemType.Collectible && element.Type != ElemType.PickUp) return;

        Objects.Add(position);
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Touches count only while picking; each one records the object and moves to the next
        // target.
        if (currentState != MagpieState.Picking) return;

        var tm = col.GetComponent<TileMapPoolBehaviourBase>();

        AddPickedUpObject(tm.baseScript.UUID, tm);

        NextCoin();
    }

    public void AddPickedUpObject(string uuid, TileMapPoolBehaviourBase behaviour)
    {
        if (!pickedUpObjects.ContainsKey(uuid))
            pickedUpObjects.Add(uuid, behaviour);
    }

    /// <summary>
    /// Advances past the current target, then keeps skipping objects whose direction from the bird
    /// is more than maxAngle from +x, stopping at the first within the cone or at the list's end.
    /// E.g. with maxAngle 30, an object at offset (1, 1) is 45 degrees and skipped; one at (2, 1)
    /// is about 26.6 degrees and kept.
    /// </summary>
    private void NextCoin()
    {
        currentIndex++;
        float angle = 0;

        if (Objects.Count > currentIndex)
        {
            angle = Vector2.Angle(Objects[currentIndex] - (Vector2)cachedTransform.position, Vector2.right);
            while (angle > maxAngle)
            {
                currentIndex++;
                if (Objects.Count > currentIndex)
                {
                    angle = Vector2.Angle(Objects[currentIndex] - (Vector2)cachedTransform.position, Vector2.right);
                }
                else
                    break;
            }
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        // Sums the coin values of all touched objects into Coin and calls Ignore on each before
        // the base death handling runs.
        int val = 0;

        foreach (var p in pickedUpObjects)
        {
            var o = p.Value;

            val += o.Coin;

            o.Ignore();
        }

        Coin = val;

        currentState = MagpieState.Dead;

        FinalizeState();

        for (int i = 0, l = ParticleSystems.Count; i < l; i++)
            ParticleSystems[i].gameObject.SetActive(false);

        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);

        Explosion.Pop(transform.position);

        // Despawns once the destroy animation has had its full length.
        Invoke("Hide", AnimationController.DestroyEntry.Length);
    }

    public void Hide()
    {
        TileMapPool.Despawn(cachedGameObject);
    }

    /// <summary>
    /// Called from death, pool release and leaving view; undoes what becoming visible set up.
    /// </summary>
    public void FinalizeState()
    {
        CancelInvoke();

        IngameWorldGUI.RemoveIndicator(TimerPos, false);

        GameControl.CurrentMap.Activator.ObjectSpawn -= OnPickupSpawn;

        // A bird freed before it was seen (a restart) has no theme playing.
        if (music != null)
            music.Stop(0.5f);
    }

    public void OnFlap()
    {
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Magpie_SFX_Magpie_WingFlap_01_wav.Play(transform);
    }
}
