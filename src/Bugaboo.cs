/*
 * A hidden collectible that, once its movement controller is enabled, runs along the ground and
 * jumps across spline segments while a timer indicator and chase music play. RalroRoReset puts it
 * back in the hidden pose and hooks the spline controller's start, falling and finish events.
 * OnEnableMovementController switches to the running visuals, removes any detector ray and starts
 * the indicator and music. While it runs, Update sets the speed: on the ground it decays through
 * SpeedModifier, and on a spline it is raised by the current segment's value. The spline events
 * toggle isAlive and the collider, and OnHit collects it only while isAlive is set.
 */
using RalroRo;
using UnityEngine;
using UnityEngine.UI;

public class Bugaboo : Collectible
{
    /// <summary>
    /// Pooled effect spawned at CenterPoint when the last spline segment starts; Precache loads it
    /// ahead of time.
    /// </summary>
    private const string EndParticleName = "Bugaboo_End";
    
    private AudioSourceComp music;
    /// <summary>
    /// Gates OnHit. It is false while jumping the first or last segment and after capture or
    /// escape.
    /// </summary>
    private bool isAlive;

    public Vector2 Speed;
    /// <summary>
    /// Value of the spline segment being jumped, copied in splineControllerOnStart; Update adds
    /// twice this to the base speed.
    /// </summary>
    private float additionalSpeed = 0;

    public Transform TimerPos;
    public Image TimerPrefab;

    public Controller2D _movementController;
    private SplineMovementController splineController;

    /// <summary>
    /// Lazily casts base.MovementController and caches it in the serialized field, so a controller
    /// assigned in the inspector takes precedence.
    /// </summary>
    public Controller2D MovementController
    {
        get
        {
            if (_movementController == null)
            {
                _movementController = (Controller2D) base.MovementController;
            }
            return _movementController;
        }
    }

    public Animation BugabooHidingAnimation;

    public Animation BugabooRunningAnimation;

    public GameObject BugabooHiding;
    public GameObject BugabooRunning;

    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string RunName;
    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string JumpName;
    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string FlyUpName;
    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string TurnName;
    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string FlyDownName;
    [HideConditional(Name = "Show Animation Names", Value = true)]
    public string LandName;
    
    /// <summary>
    /// Set only in OnEnableMovementController and cleared on reset, so the spline speed boost in
    /// Update applies only after the run has begun.
    /// </summary>
    private bool splineEnabled = false;

    public GameObject DeathParticle;

    /// <summary>
    /// normalizingPoint is the x of the first modifier's last path point, and distance runs from
    /// there to the x of the last modifier's first point. Example: 10 and 110 give a distance of
    /// 100, so DistanceIndicator at x=60 returns 0.5.
    /// </summary>
    private float normalizingPoint;
    private float distance;

    public override void Precache()
    {
        base.Precache();
		TileMapPool.PreloadElement(DeathParticle);
		TileMapPool.PreloadElement(TileMapPool.GetGameObject(EndParticleName));
        // The running visuals are switched on here for preloading; RalroRoReset turns them off
        // again.
        BugabooRunning.SetActive(true);
        AudioManager.Assets_Resources_BundleResources_Internal_Audio_BrisaBex_Kingdom_Bugaboo_Run_wav.PreLoad();
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);        
        // Pooled instances are reused, so coroutines from an earlier life must not keep running.
        StopAllCoroutines();
        BugabooHidingAnimation.Stop();
        BugabooHidingAnimation.Play("hide_idle");
        BugabooRunning.SetActive(false);
        if (MovementController)
            MovementController.Reset();
        SpeedModifier = 1;
        var col = GetComponent<CircleCollider2D>();
        col.isTrigger = false;
        // The collider stays solid (not a trigger) but is told to ignore the player's ground
        // collider.
        Physics2D.IgnoreCollision(col, Player.Instance.characterController2D.GroundCollider.GetComponent<Collider2D>());
        isAlive = true;
        splineEnabled = false;
        MovementController movController;
        // Handlers are removed before being added, so repeated resets of a pooled instance never
        // subscribe twice.
        if (MovementModifiers != null && MovementModifiers.Count > 0)
        {
            if (AdditionalMovementControllers.TryGetValue(typeof (SplineMovementController), out movController))
            {
                splineController = (SplineMovementController) movController;
                splineController.OnStart -= splineControllerOnStart;
                splineController.OnStart += splineControllerOnStart;
                splineController.OnFinished -= splineControllerOnFinished;
                splineController.OnFinished += splineControllerOnFinished;
                splineController.OnStartsFalling -= splineController_OnStartsFalling;
                splineController.OnStartsFalling += splineController_OnStartsFalling;

                // Same path endpoints as described on the fields above.
                normalizingPoint = MovementModifiers[0].Path[MovementModifiers[0].Path.Length - 1].x;
                distance = MovementModifiers.Last().Path[0].x - normalizingPoint;
            }
        }
    }

    public override void OnForceStart()
    {
    }

    private void splineControllerOnStart(int currentIndex)
    {
        // The first and last segments make the bugaboo uncatchable and switch its collider off;
        // splineControllerOnFinished switches the collider back on.
        if (currentIndex == MovementModifiers.Count - 1 || currentIndex == 0)
        {
            isAlive = false;
            GetComponent<Collider2D>().enabled = false;
        }
        // Starting the last segment after a run began (the indicator exists) counts as an escape:
        // the indicator is removed, the music fades over 0.5 s, the end effect spawns and the
        // object despawns.
        if (currentIndex == MovementModifiers.Count - 1 && currentIndicator != null)
        {
            IngameWorldGUI.RemoveIndicator(TimerPos);
            music.Stop(0.5f);
            TileMapPool.InstantiateElement(EndParticleName, CenterPoint);

			TileMapPool.Despawn(cachedGameObject);
            AudioManager.Assets_Sounds_SoundSFX_Enemies_Witch_SFX_Death_Witch_Wind_wav.Play();
        }
        // Update turns this into extra speed, e.g. Speed.x 10 with Value 3 gives 16.
        additionalSpeed = MovementModifiers[currentIndex].Value;
        BugabooRunningAnimation.CrossFade(JumpName, 0.1f);
        BugabooRunningAnimation.CrossFadeQueued(FlyUpName, 0.1f);
    }

    /// <summary>
    /// Turn plays first, then the fly-down clip is queued for when it ends.
    /// </summary>
    private void splineController_OnStartsFalling()
    {
        BugabooRunningAnimation.CrossFade(TurnName, 0.1f);
        BugabooRunningAnimation.CrossFadeQueued(FlyDownName, 0.1f);
    }

    private void splineControllerOnFinished(int currentIndex)
    {
        // Finishing the first segment makes it catchable again, and any finish restores the
        // collider. Finishing the last segment despawns it as escaped.
        if (currentIndex == 0)
        {
            isAlive = true;
        }
        GetComponent<Collider2D>().enabled = true;
        BugabooRunningAnimation.CrossFade(LandName, 0.1f);
        BugabooRunningAnimation.CrossFadeQueued(RunName, 0.1f);
        if (currentIndex == MovementModifiers.Count - 1)
        {
            isAlive = false;
        	TileMapPool.Despawn(cachedGameObject);
        }
    }



    /// <summary>
    /// Returns false without side effects when not alive. Otherwise it reports the find, updates
    /// level stats through Interact, grants the achievement, and spawns smoke at z=-1 so it draws
    /// in front.
    /// </summary>
    public override bool OnHit()
    {
        if (!isAlive) return false;

        TileMapPool.Despawn(cachedGameObject);
        IngameWorldGUI.RemoveIndicator(TimerPos, false);
        music.Stop(0.5f);
        BugabooFound();
        Interact();
        AchieveAchievement();
        isAlive = false;

        var deathSmoke = TileMapPool.InstantiateElement(DeathParticle, cachedTransform.position.SetZ(-1), Vector3.zero);
        deathSmoke.Object.GetComponent<Animation>().Play("bugaboo_smoke");
        FireworksExplosion.Pop(true);
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Witch_SFX_Death_Witch_Wind_wav.Play();
        return true;
    }

    /// <summary>
    /// Only the x component of Speed is used as the ground speed.
    /// </summary>
    public override void SetDefaultMovementController(TileMapElement element)
    {
        movementController = MovementController;
        if (MovementController != null)
            MovementController.MovementSpeed = Speed.x;
    }

    /// <summary>
    /// The empty body stops Collectible's trigger-based collection; capture goes through the player
    /// collision callbacks below.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D col)
    {
    }

    public override void OnPlayerHitBoxCollision(bool playAnimation = true)
    {
        Hit();
    }

    public override void OnPlayerHeadCollision(bool playAnimation = true)
    {
        Hit();
    }

    public override void OnPlayerLegCollision(bool playAnimation = true)
    {
        Hit();
    }

    public float SpeedModifier = 1;

    /// <summary>
    /// With no movement modifiers nothing runs, which also skips the splineController access below.
    /// </summary>
    void Update()
    {
        if (MovementModifiers == null || MovementModifiers.Count == 0)
        {
            return;
        }

        if (!splineController.IsActive)
        {
            // Ground speed decays as SpeedModifier loses 1/50 per second. After 10 s it is 0.8, so
            // Speed.x 10 gives speed 8 and a run animation speed of 0.8.
            MovementController.MovementSpeed = Speed.x * SpeedModifier;
            SpeedModifier -= Time.deltaTime / 50;
            BugabooRunningAnimation[RunName].speed = MovementController.MovementSpeed / 10;
        }
        else if (splineController.IsActive && splineEnabled)
        {
            // On a spline the decay is ignored: speed is Speed.x plus twice the segment value.
            MovementController.MovementSpeed = Speed.x + additionalSpeed * 2;
        }
    }
    /// <summary>
    /// Restores the hidden look, drops the indicator, stops the music if it ever started, and
    /// unhooks the spline events added in RalroRoReset.
    /// </summary>
    public override void OnFree()
    {
        base.OnFree();

        BugabooHiding.SetActive(true);
        BugabooRunning.SetActive(false);

        IngameWorldGUI.RemoveIndicator(TimerPos, false);
        if (music != null)
            music.Stop(0.5f);
        if (MovementModifiers != null && MovementModifiers.Count > 0 && splineController != null)
        {
            splineController.OnStart -= splineControllerOnStart;
            splineController.OnStartsFalling -= splineController_OnStartsFalling;
            splineController.OnFinished -= splineControllerOnFinished;
        }
    }

    /// <summary>
    /// Reports the collection with the bugaboo's screen position from the main camera.
    /// </summary>
    [RegisterEventMethod("Bugaboo was found")]
    public void BugabooFound()
    {
        GameControl.Collected(ID, MainCamera.Instance.GetComponent<Camera>().WorldToScreenPoint(transform.position));
    }

    /// <summary>
    /// The indicator and music start only when TimerPos has no indicator yet, so re-enabling does
    /// not create a second one. The rigidbody becomes dynamic for the run.
    /// </summary>
    public override void OnEnableMovementController()
    {
        base.OnEnableMovementController();

        BugabooHiding.SetActive(false);
        BugabooRunning.SetActive(true);
        if (Ray != null)
        {
            DistanceGUI.Instance.Bugaboo.gameObject.SetActive(false);
			TileMapPool.Despawn(Ray);
        }
        cachedTransform.rotation = Quaternion.identity;
        splineEnabled = true;
        BugabooRunningAnimation.CrossFade(JumpName, 0.1f);
        BugabooRunningAnimation.CrossFadeQueued(FlyUpName, 0.1f);
        GetComponent<Rigidbody2D>().isKinematic = false;
        if (!IngameWorldGUI.Indicators.ContainsKey(TimerPos))
        {    
            currentIndicator = IngameWorldGUI.AddIndicator(TimerPos, TimerPrefab, () => DistanceIndicator);
            music = MusicManager.StartBugabooTheme();
        }
    }

    /// <summary>
    /// Fraction of the track covered along x, measured from normalizingPoint over distance; it
    /// feeds the timer indicator.
    /// </summary>
    public float DistanceIndicator
    {
        get
        {
            return (cachedTransform.position.x - normalizingPoint) / distance;
        }
    }

    private Indicator currentIndicator;

    /// <summary>
    /// The collider goes off and the body becomes kinematic, so the bugaboo neither collides nor
    /// falls while its controller is off.
    /// </summary>
    public override void OnDisableMovementController()
    {
        base.OnDisableMovementController();
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;
    }
}
