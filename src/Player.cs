/*
 * Drives the player character as a scene-wide singleton: it turns jump and attack button input
 * into calls on the Controller2D, and turns the controller's land, jump, fall, stuck and hit-box
 * events into animation, sound, ground-effect and death handling. Much of its state is static
 * (lives, alive flag, control category, jump-button history), so static entry points such as Die,
 * OnJumpButton and ApplyAttack all act on the one Instance. At awake every Rigidbody2D under
 * PlayerRoot is recorded as a ragdoll element and its physics components are removed; for death
 * types without special handling DetachPhysicsComponent rebuilds them so knight, horse and lance
 * fall apart, and AttachPhysicsComponents restores the pose on resurrection. A death runs as a
 * coroutine that plays effects, waits 2.5 seconds, then resurrects if lives remain or shows the
 * defeat screen. FixedUpdate sets movement speed from base speed, the tantrum modifier and the
 * decaying attack boost, and drains or refills stamina.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalroRo;
using RalroRo.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

public class Player : RalroRoSingleton<Player>, IWaterEnter
{
    /// <summary>
    /// Every event starts with an empty handler, so the class raises them directly
    /// (OnJumpStarted(), Instance.OnPlayerDie()) with no null check.
    /// </summary>
    public event Action OnJumpStarted = () => { };
    public event Action OnAttackStarted = () => { };
    /// <summary>
    /// longJump is true when the jump button was freshly pressed again after the jump began,
    /// because Jump and DoubleJump reset jumpButtonCounter to 1 and OnLand tests it for &gt; 1.
    /// </summary>
    public event Action<float, bool> OnJumpFinished = (a, b) => { }; //y velocity, longJump
    public event Action OnAttackFinished = () => { };
    public event Action OnFallStarted = () => { };
    public event Action OnPlayerDie = () => { };
    public event Action<TantrumBehave> OnTantrumBehaviourChanged = a => { };
    public event Action<bool> OnPegasusChanged = a => { };

    public Rigidbody2D PlayerRigidbody;

    public enum PlayerModeType
    {
        Standard,
        Pegasus
    }

    private static int currentLives;
    /// <summary>
    /// Every assignment, including the ++ and -- in AddLives and ReduceLives, also pushes the new
    /// count to the HearthsGUI display.
    /// </summary>
    public static int CurrentLives
    {
        get { return currentLives; }
        set { currentLives = value; RalroRoSingleton<HearthsGUI>.Instance.Count = currentLives;}
    }

    private GroundEffectType currentGroundType;
    /// <summary>
    /// The setter fires OnGroundTypeChanged only when the value differs, which is why
    /// OnLevelReseted calls OnGroundTypeChanged itself after setting None.
    /// </summary>
    public GroundEffectType CurrentGroundType
    {
        get { return currentGroundType; }
        set
        {
            if (value != currentGroundType)
            {
                currentGroundType = value;
                OnGroundTypeChanged();
            }
        }
    }

    public Controller2D characterController2D;

    /// <summary>
    /// Time stamp before which OnFall ignores falls; set to now + 2 on level start and resurrection
    /// and now + 10 when the level is about to start.
    /// </summary>
    public static float InitTime;
    public static bool Invulnerable;
    public static bool canControl = true;
    /// <summary>
    /// Gates Die, attacks, jumps, flight and stamina refill; PlayerDeath clears it and Start and
    /// Resurrection set it again.
    /// </summary>
    public static bool isAlive = true;
    public static float LastDeathTime;

    public GameObject Indicator;
    public ParticleSystem IndicatorParticle;
    public ParticleSystem FallParticle;
    public SpriteRenderer TantrumEye;

    /// <summary>
    /// Cached in awake; UpdateAttack scales its width with the current attack speed.
    /// </summary>
    private Transform IndicatorTransform;

    public GameObject RebirthRay;
    public ParticleEmitter RebirthEmitter;

    private GameObject RayHolder;

    /// <summary>
    /// The three holders are created in awake and receive the ragdoll parts at death, so the
    /// detached parts no longer move with the player transform.
    /// </summary>
    private GameObject PlayerHolder;
    private GameObject LanceHolder;
    private GameObject HorseHolder;

    public Material Ghostmaterial;
    public Material Basematerial;
    /// <summary>
    /// While true, FixedUpdate runs OnGhostUpdate, which replaces the controller's collision-based
    /// ground detection.
    /// </summary>
    private bool isGhost;

    public Renderer PlayerMesh;

    public PlayerHelmet Helmet;

    public Transform PlayerRoot;

    /// <summary>
    /// Either Player_Running or Player_Pegasus; OnJumpButton uses it to choose between jumping and
    /// flying, and UpdateAttack to decide whether an attack may end in the air.
    /// </summary>
    public static ID4 PlayerCategory;

    /// <summary>
    /// Filled once in awake in GetComponentsInChildren order; the joint lookup there only sees
    /// elements already added, so each joint's connected body must come earlier in that order for
    /// ConnectedBody to be set.
    /// </summary>
    private readonly List<RagdollElement> RagdollElements = new List<RagdollElement>();

    /// <summary>
    /// Holds the looping horse sound started when the tantrum turns Mad, so the switch back to
    /// Normal can stop it.
    /// </summary>
    public static AudioSourceComp tantrumMadWhiney;

    /// <summary>
    /// Snapshot of one physics part: its hierarchy parent, local position, world rotation and
    /// collider and joint settings, enough to destroy those components and rebuild them identically
    /// at the next death.
    /// </summary>
    public class RagdollElement
    {
        public Transform Transform;
        public Transform Parent;
        public Rigidbody2D Rigidbody;
        /// <summary>
        /// Set to 1 divided by the number of parts, so the whole ragdoll weighs 1; with 8 parts
        /// each weighs 0.125.
        /// </summary>
        public float RigidbodyMass;
        public Vector3 Position;
        public Quaternion Rotation;
        public CircleCollider2D Collider;
        public bool HasCircleCollider;
        /// <summary>
        /// Shared by the circle and box colliders; when a part has both, the box offset, read
        /// second in awake, is the one kept.
        /// </summary>
        public Vector2 ColliderCenter;
        public Vector2 ColliderSize;
        public bool HasBoxCollider;
        public BoxCollider2D BoxCollider;
        public PlayerRagdollComponent RagdollComponent;
        public float ColliderRadius;
        public HingeJoint2D Joint;
        public bool HasHingeJoint2D;
        public Vector2 Anchor;
        public Vector2 ConnectedAnchor;
        public RagdollElement ConnectedBody;
        public int Layer;
    }

    public enum TantrumBehave
    {
        Normal,
        Mad
    }

    /// <summary>
    /// Public backing field; writing it directly skips the speed, button and sound changes the
    /// property setter performs.
    /// </summary>
    public static TantrumBehave m_tantrumBehaviour;
    public static TantrumBehave TantrumBehaviour
    {
        get { return m_tantrumBehaviour; }
        // The switch runs on every assignment, even an unchanged one: Mad cuts movement to 0.6 of
        // base speed, disables the attack and jump buttons under the key "TantrumMad" and starts
        // the looping sound, while Normal restores speed 1 and re-enables the buttons under the
        // same key.
        set
        {
            m_tantrumBehaviour = value;

            switch (m_tantrumBehaviour)
            {
                case TantrumBehave.Normal:
                    Instance.MovementSpeedModification = 1;
                    RalroRoSingleton<ControllGUI>.Instance.AttackButton.Enable("TantrumMad");
                    RalroRoSingleton<ControllGUI>.Instance.JumpButton.Enable("TantrumMad");
                    if (tantrumMadWhiney)
                    {
                        tantrumMadWhiney.Stop();
                    }
                    break;
                case TantrumBehave.Mad:
                    Instance.MovementSpeedModification = 0.6f;
                    RalroRoSingleton<ControllGUI>.Instance.AttackButton.Disable("TantrumMad");
                    RalroRoSingleton<ControllGUI>.Instance.JumpButton.Disable("TantrumMad");
                    tantrumMadWhiney = AudioManager.Assets_Sounds_SoundSFX_Horse_SFX_Amb_HorseNoises_01_wav.Play();
                    tantrumMadWhiney.StartRandomLooping();
                    break;
            }

            Instance.OnTantrumBehaviourChanged.Invoke(m_tantrumBehaviour);
        }
    }

    /// <summary>
    /// State of the charged attack: AttackSpeed is extra speed added to movement, starts at
    /// AttackForce and decays in UpdateAttack; Enabled and Count block a new attack until
    /// UpdateAttack finishes the current one.
    /// </summary>
    public class AttackController
    {
        public bool Enabled;
        public bool Attacking;
        public int Count;

        public float AttackSpeed;
        public float LastTime;

        /// <summary>
        /// Per-second decay factors used in UpdateAttack: with a 0.02 s step the boost keeps 1 -
        /// 0.02 * 4.71 = 0.906 of itself per step when released or airborne, but 1 - 0.02 * 0.5 =
        /// 0.99 while charging, so a released boost falls from 2.92 below 0.5 in about 18 steps.
        /// </summary>
        public float AttackForceLoss = 4.71f;
        public float AttackForceLossCharge = 0.5f;
        public float AttackForce = 2.92f;

        public float AttackButtonTime;

        /// <summary>
        /// Minimum gap after LastTime before CanAttack allows another attack.
        /// </summary>
        public float RepeatTime = 0.04f;

        //Methods
        public bool CanAttack()
        {
            // All four must hold: enabled, the repeat gap passed, no attack counted, and the
            // button released since the last attack (ApplyAttack clears the flag, CancelAttack
            // sets it), so holding the button never retriggers.
            return (Enabled == true && LastTime + RepeatTime < Time.time && Count < 1 && Instance.AttackButtonReleased);
        }
    }

    /// <summary>
    /// Flight state for pegasus mode: ButtonTime measures the current press from 0.5 up to 0.8, and
    /// MaxY is the height ApplyDynamicFly caps the climb at.
    /// </summary>
    public class FlyController
    {
        public bool Enabled;
        public float CurrentForce;
        public float LastTime;
        public float ButtonTime;
        public float MaxY;

        public float FlyForceY = 5f;
        public float RepeatTime = 0.2f;

        public bool CanFly()
        {
            // Only checks the repeat gap after LastTime.
            return ((LastTime + RepeatTime) < Time.time);
        }
    }

    public AttackController attackController = new AttackController();
    public FlyController flyController = new FlyController();

    /// <summary>
    /// Indexed by the integer value of GroundEffectType; OnGroundTypeChanged enables the entry
    /// matching the current ground.
    /// </summary>
    [HideConditional(Name = "EffectSettings", Value = true)]
    [EnumList(typeof(GroundEffectType))]
    public ParticleSystemList MudSystems;

    [HideConditional(Name = "EffectSettings", Value = true)]
    [EnumList(typeof(DeathType))]
    public ParticleSystemList DeathParticleSystems;


    [HideConditional(Name = "RagdollSettings", Value = true)]
    public Transform KnightPhysicsRoot;
    [HideConditional(Name = "RagdollSettings", Value = true)]
    public Transform KnightHeadNode;
    [HideConditional(Name = "RagdollSettings", Value = true)]
    public Transform HorsePhysicsRoot;

    [HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpForceX;
	[HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpForceY;

    [HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpRepeatTime;

    /// <summary>
    /// False from ApplyAttack until CancelAttack; UpdateAttack charges only while it is false.
    /// </summary>
    private bool AttackButtonReleased;

	//Movement variables
    private float BaseMovementSpeed;
    /// <summary>
    /// 1 normally and 0.6 while the tantrum is Mad, set by the TantrumBehaviour setter.
    /// </summary>
    private float MovementSpeedModification; //Reduce the player's velocity with this modifier

	//Jump variables
    private int JumpCount;

    /// <summary>
    /// Teleports the player and resets the controller; collisions are re-enabled because ghost mode
    /// turns them off.
    /// </summary>
    public static void SetPosition(Vector3 vector3, bool fitToGround = false)
    {
        if (fitToGround)
        {
            // Casts down from 10 units above the target, up to 100 units, on the ground layers
            // minus Player, then lands 0.5 below the hit; asking for (3, 4) with ground at y = 1
            // gives y = 0.5.
            vector3 = Physics2D.Raycast(vector3.AddY(10), -Vector2.up, 100, RalroRoSingleton<Player>.Instance.characterController2D.GroundLayer.RemoveFromMask("Player")).point.AddY(-0.5f);
        }
        Instance.cachedTransform.position = vector3;
        Instance.characterController2D.Reset();

        Instance.characterController2D.calculateCollisions = true;
    }

    /// <summary>
    /// Only stores the base speed; UpdateMovement multiplies it by the tantrum modifier and adds
    /// the attack boost each fixed step.
    /// </summary>
    public static void SetMovementSpeed(float playerStartSpeed)
    {
        Instance.BaseMovementSpeed = playerStartSpeed;
    }

    public StaminaIndicator StaminaIndicator;

    private float currentStamina;
    /// <summary>
    /// Clamped to 0..1; a value of exactly 1 is not pushed to the indicator, so the indicator keeps
    /// the last value below full.
    /// </summary>
    private float CurrentStamina
    {
        get { return currentStamina; }
        set
        {
            currentStamina = Mathf.Clamp01(value);
            if (currentStamina < 1)
            {
                StaminaIndicator.Percentage = CurrentStamina;
            }
        }
    }

    private float test2;
    private float test
    {
        get { return test2; }
        set
        {
            test2 = value;
        }
    }

    /// <summary>
    /// Captures every physics part, then strips its components through AttachPhysicsComponents, so
    /// the living character carries no ragdoll bodies and those exist only while dead.
    /// </summary>
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        PlayerHolder = new GameObject("PlayerHolder");
        LanceHolder = new GameObject("LanceHolder");
        HorseHolder = new GameObject("HorseHolder");

        // The true argument includes inactive children, so disabled parts are recorded too.
        Rigidbody2D[] rigidbody2Ds = PlayerRoot.GetComponentsInChildren<Rigidbody2D>(true);
        for (int i = 0; i < rigidbody2Ds.Length; i++)
        {
            var newRagdollElement = new RagdollElement
            {
                Transform = rigidbody2Ds[i].transform,
                Parent = rigidbody2Ds[i].transform.parent,
                Collider = rigidbody2Ds[i].GetComponent<CircleCollider2D>(),
                BoxCollider = rigidbody2Ds[i].GetComponent<BoxCollider2D>(),
                Position = rigidbody2Ds[i].transform.localPosition,
                Rotation = rigidbody2Ds[i].transform.rotation,
                Rigidbody = rigidbody2Ds[i].transform.GetComponent<Rigidbody2D>(),
                Layer = rigidbody2Ds[i].gameObject.layer,
                RigidbodyMass = 1f / rigidbody2Ds.Length,
                Joint = rigidbody2Ds[i].gameObject.GetComponent<HingeJoint2D>(),
                RagdollComponent = rigidbody2Ds[i].gameObject.GetComponent<PlayerRagdollComponent>()
            };

            // Assigns and tests at once: Unity's bool conversion on the joint stores whether the
            // component exists and is not destroyed.
            if (newRagdollElement.HasHingeJoint2D = newRagdollElement.Joint)
            {
                // Matches the joint's connected body against elements already added;
                // DetachPhysicsComponent later reads that element's re-created Rigidbody.
                newRagdollElement.ConnectedBody = RagdollElements.Find(r => r.Rigidbody == newRagdollElement.Joint.connectedBody);
                newRagdollElement.Anchor = newRagdollElement.Joint.anchor;
                newRagdollElement.ConnectedAnchor = newRagdollElement.Joint.connectedAnchor;
            }

            if (newRagdollElement.HasCircleCollider = newRagdollElement.Collider)
            {
                newRagdollElement.ColliderCenter = newRagdollElement.Collider.offset;
                newRagdollElement.ColliderRadius = newRagdollElement.Collider.radius;
                newRagdollElement.Collider.enabled = false;
            }

            if (newRagdollElement.HasBoxCollider = newRagdollElement.BoxCollider)
            {
                newRagdollElement.ColliderCenter = newRagdollElement.BoxCollider.offset;
                newRagdollElement.ColliderSize = newRagdollElement.BoxCollider.size;
                newRagdollElement.BoxCollider.enabled = false;
            }

            newRagdollElement.Rigidbody.isKinematic = true;
            newRagdollElement.Rigidbody.mass = newRagdollElement.RigidbodyMass;

            RagdollElements.Add(newRagdollElement);
        }

        // Destroys the components just recorded; the stored flags and values are what
        // DetachPhysicsComponent rebuilds from.
        AttachPhysicsComponents();

        IndicatorTransform = Indicator.transform;

        // Level reset, start and about-to-start events drive the body state and the InitTime grace
        // windows.
        RalroRoSingleton<GameControl>.Instance.LevelReset += OnLevelReseted;
        RalroRoSingleton<GameControl>.Instance.LevelStart += OnLevelStarted;
        RalroRoSingleton<GameControl>.Instance.LevelBecameToStart += OnLevelBecameToStart;
        // Each handler is removed before being added so a repeated awake does not subscribe it
        // twice.
        characterController2D.OnLandEvent -= OnLand;
        characterController2D.OnLandEvent += OnLand;
        characterController2D.OnStuckEvent -= OnStuck;
        characterController2D.OnStuckEvent += OnStuck;
        characterController2D.OnJumpEvent -= OnJump;
        characterController2D.OnJumpEvent += OnJump;
        characterController2D.OnLeftGroundEvent -= OnLeftGround;
        characterController2D.OnLeftGroundEvent += OnLeftGround;
        characterController2D.OnFall -= OnFall;
        characterController2D.OnFall += OnFall;
        characterController2D.OnHitBox -= OnHitBox;
        characterController2D.OnHitBox += OnHitBox;
        characterController2D.OnHeadHitBox -= OnHeadHitBox;
        characterController2D.OnHeadHitBox += OnHeadHitBox;
        characterController2D.OnLegHitBox -= OnLegHitBox;
        characterController2D.OnLegHitBox += OnLegHitBox;

        // Every awake starts in running mode, not pegasus.
        PlayerCategory = CategoryType.Player_Running;
    }

    /// <summary>
    /// Unsubscribes before subscribing so enabling twice does not register RefreshArmorTexture
    /// twice; OnDisable removes it.
    /// </summary>
    void OnEnable()
    {
        Inventory.OnArmorChanged -= RefreshArmorTexture;
        Inventory.OnArmorChanged += RefreshArmorTexture;
    }
    void OnDisable()
    {
        Inventory.OnArmorChanged -= RefreshArmorTexture;
    }

    Texture2D CurrentKnightTexture;
    /// <summary>
    /// Writes to the shared material, so every renderer using that material changes texture;
    /// SetGhostTexture reuses the stored texture when it swaps materials.
    /// </summary>
    public void RefreshArmorTexture()
    {
        CurrentKnightTexture = Inventory.CurrentArmor.Item.Texture;
        PlayerMesh.GetComponent<Renderer>().sharedMaterial.mainTexture = CurrentKnightTexture;
        
        // Clamps stored lives into 1..LifeSlots: TotalLives 0 with 3 slots gives 1, and TotalLives
        // 7 gives 3.
        CurrentLives = Mathf.Clamp(UserData.TotalLives, 1, Equipment.LifeSlots);
    }
    /// <summary>
    /// Objects carrying IPlayerCollider on themselves or a parent handle the body contact; any
    /// other body hit kills the player, with the cause type left at its default.
    /// </summary>
    void OnHitBox(Collision2D col)
    {
        var playerCollider = col.gameObject.GetInterfaceInParentOrSelf<IPlayerCollider>();

        if (playerCollider != null)
        {
            playerCollider.PlayerHitBoxCollision(true);
        }
        else
        {
            Die(new CauseOfDeath
            {
                PingObject = col.gameObject
            });
        }
    }


    /// <summary>
    /// Head hits only notify the object; they never kill.
    /// </summary>
    void OnHeadHitBox(Collision2D col)
    {
        var playerCollider = col.gameObject.GetInterfaceInParentOrSelf<IPlayerCollider>();
        if (playerCollider != null)
        {
            playerCollider.PlayerHeadCollision(true);
        }
    }


    /// <summary>
    /// Leg contacts notify the object and, when it belongs to a tile-map pool, take that pool's
    /// ground type for mud effects and step sounds.
    /// </summary>
    void OnLegHitBox(Collision2D col)
    {
        var playerCollider = col.gameObject.GetInterfaceInParentOrSelf<IPlayerCollider>();

        if (playerCollider != null)
        {
            playerCollider.PlayerLegCollision(true);
            var tileMapPool = col.gameObject.GetComponentInParentOrSelf<TileMapPoolBehaviourBase>();
            if (tileMapPool)
            {
                CurrentGroundType = tileMapPool.GroundType;
            }
        }
    }

    /// <summary>
    /// Clearing the ground type when airborne switches off the mud emitters until the next leg
    /// contact sets a type.
    /// </summary>
    void OnLeftGround()
    {
        CurrentGroundType = GroundEffectType.None;
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        characterController2D.JumpEnabled = true;
        attackController.Enabled = true;

        Basematerial.color = Color.white;

        isAlive = true;

        RefreshArmorTexture();
        //Ez csak azert van igy, mert a kantarban valtoztathato a lovasz 
        //es a lovas csak a jelenlegi startTexture-t kapja meg

        Helmet.Refresh();

        // Also pushes full stamina through the setter's clamp.
        CurrentStamina = 1;

        OnGhostDeactivated();

        // LogPath is invoked by name every 0.5 s from now on, so renaming that method stops the
        // logging without an error at build time.
        InvokeRepeating("LogPath", 0, 0.5f);

        attackController.AttackSpeed = 0;
        attackController.Attacking = false;
        attackController.Count = 0;
        attackController.LastTime = Time.time;

        Instance.Indicator.SetActive(false);

        // Same clamp as in RefreshArmorTexture: at least one life and at most LifeSlots.
        CurrentLives = Mathf.Clamp(UserData.TotalLives, 1, Equipment.LifeSlots);

        Equipment.OnGhostActivated += OnGhostActivated;
        Equipment.OnGhostDeactivated += OnGhostDeactivated;

        // Eight or more life slots unlock the matching equipment achievement each time Start runs.
        if (Equipment.LifeSlots >= 8)
        {
            Achievements.Consume(AchievementCategoryType.Equipment_8Life, 1);
        }
    }

    /// <summary>
    /// Ghost mode: the ghost material, layer 17 on the player and its ground collider, and
    /// controller collisions off, so OnGhostUpdate keeps the player above ground instead.
    /// </summary>
    void OnGhostActivated()
    {
        isGhost = true;
        SetGhostTexture(true);
        SetLayer(17);
        PlayerAnimation.FlapWithWings();
        characterController2D.calculateCollisions = false;
    }

    /// <summary>
    /// Reverses ghost mode with layer 8 and the base material, and stops any flicker coroutine so
    /// it cannot swap the material back afterwards; Start calls it to begin in a known state.
    /// </summary>
    void OnGhostDeactivated()
    {
        isGhost = false;
        SetGhostTexture(false);
        SetLayer(8);

        if (GhostFlickCoroutine != null)
        {
            StopCoroutine(GhostFlickCoroutine);
            GhostFlickCoroutine = null;
        }

        characterController2D.calculateCollisions = true;
    }

    void LogPath()
    {
        TileMapLogger.Instance.LogPath();
    }

    /// <summary>
    /// Static entry point; the coroutine runs on the singleton instance.
    /// </summary>
    public static void Resurrect(CauseOfDeath cod)
    {
        RalroRoSingleton<Player>.Instance.StartCoroutine(RalroRoSingleton<Player>.Instance.Resurrection(cod));
    }

    /// <summary>
    /// Two paths: a boss death with lives left revives in place, without reattaching the ragdoll
    /// (Die never started PlayerDeath there), while every other call plays the rebirth ray,
    /// restores the ragdoll and restarts the map.
    /// </summary>
    public IEnumerator Resurrection(CauseOfDeath cod)
    {
        if (cod.type == DeathType.Boss && CurrentLives > 0)
        {
            // isAlive is set at once on this path, and InitTime suppresses fall handling for 2
            // seconds.
            RebirthEmitter.emit = true;
            InitTime = Time.time + 2;
            isAlive = true;

            yield return new WaitForSeconds(1f);
            RebirthEmitter.emit = false;
            StartCoroutine("ColorizeKnight", Color.white);
            ResetDeathParticles();
        }
        else
        {
            // The rebirth effect starts at the knight's head, where the body lay at death.
            Vector3 rebirthPosition = KnightHeadNode.transform.position.SetZ(-0.1f);

            RebirthRay.transform.position = rebirthPosition.SetZ( - 1.5f);
            RebirthRay.transform.rotation = Quaternion.identity;
            RebirthRay.SetActive(true);
            // The emitter's local position is saved before it is moved in world space and restored
            // after the restart, so it returns to its place under its parent.
            Vector3 posCache = RebirthEmitter.transform.localPosition;
            RebirthEmitter.transform.position = rebirthPosition;
            RebirthEmitter.emit = true;

            AudioManager.Assets_Sounds_SoundSFX_PlayerSpawn_SFX_Player_Spawn_01_wav.Play();
            yield return new WaitForSeconds(0.6f);

            yield return new WaitForSeconds(0.2f);
            // The player becomes alive 0.8 s into the effect, before the ragdoll is reattached and
            // the map restarts.
            InitTime = Time.time + 2;
            isAlive = true;

            AttachPhysicsComponents();
            ResetDeathParticles();
            // Phase maps restart from the map beginning; all others from the last checkpoint.
            if (GameControl.CurrentMap.Activator.phaseSystem == MapActivator.PhaseSystemType.Phase)
            {
                GameControl.RestartOnMapBegin();
            }
            else
            {
                GameControl.RestartOnLastCheckPoint();
            }
            // Read after the restart call, so the ray follows wherever the player stands then.
            RebirthRay.transform.position = GetPosition().AddY(1.5f).SetZ(-1.5f);
            RebirthEmitter.transform.localPosition = posCache;
            PlayerAnimation.Enabled(true);
            yield return new WaitForSeconds(0.5f);
            RebirthRay.SetActive(false);
            StartCoroutine("ColorizeKnight", Color.white);
            yield return new WaitForSeconds(0.5f);
            RebirthEmitter.emit = false;
        }
    }

    /// <summary>
    /// Stops emission on every death effect; null entries in the list are skipped.
    /// </summary>
    private void ResetDeathParticles()
    {
        for (int i = 0; i < DeathParticleSystems.Count; i++)
        {
            if (DeathParticleSystems[i] != null)
                DeathParticleSystems[i].enableEmission = false;
        }
    }

    /// <summary>
    /// Both the player object and its ground collider change layer, so ghost and normal modes
    /// affect ground contact as well.
    /// </summary>
    public static void SetLayer(int layer)
    {
        Instance.gameObject.layer = layer;
        Instance.characterController2D.GroundCollider.gameObject.layer = layer;
    }

    /// <summary>
    /// Runs synchronously up to its first yield when started from Die, so isAlive is already false
    /// and any ragdoll built before Die returns; lives were reduced in Die before this.
    /// </summary>
    IEnumerator PlayerDeath(CauseOfDeath cod)
    {
        isAlive = false;
        LastDeathTime = Time.time;

        switch (cod.type)
        {
            // Fall, mud and tar deaths freeze the body upright with the controller and ground
            // collider off and let the death animation play in place.
            case DeathType.Fall:
            case DeathType.Mud:
            case DeathType.Tar:
                {
                    characterController2D.enabled = false;
                    cachedTransform.rotation = Quaternion.identity;
                    GetComponent<Rigidbody2D>().isKinematic = true;
                    characterController2D.GroundCollider.GetComponent<Collider2D>().enabled = false;
                    PlayerAnimation.OnPlayerDeath(cod.type);
                }
                break;
            // Water, fire and lava only play the animation; the body is left as it is, and
            // OnWaterEnter takes it over for water entries.
            case DeathType.Water:
            case DeathType.Fire:
            case DeathType.Lava:
                {
                    PlayerAnimation.OnPlayerDeath(cod.type);
                }
                break;
            // MakeInvisible freezes the body like a fall and hides the character.
            case DeathType.MakeInvisible:
                {
                    characterController2D.enabled = false;
                    cachedTransform.rotation = Quaternion.identity;
                    GetComponent<Rigidbody2D>().isKinematic = true;
                    characterController2D.GroundCollider.GetComponent<Collider2D>().enabled = false;
                    SetVisibility(false);
                }
                break;
            // Every other type turns the character into a ragdoll.
            default:
                {
                    DetachPhysicsComponent(cod);
                }
                break;
        }
        TileMapPool.ForceStopElements();

        PlayDeathSound(cod.type);

        switch (cod.type)
        {
            case DeathType.Fire:
                OnFireDeath();
                break;
            case DeathType.MakeInvisible:
                SetVisibility(false);
                break;
            default:
                break;
        }

        // 1 s to the death stinger and 1.5 s more before deciding between resurrection and defeat.
        yield return new WaitForSeconds(1f);

        AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_MUS_StingerDeath_01_wav.Play();

        yield return new WaitForSeconds(1.5f);

        // Tutorial deaths never reduce lives, so there this branch always resurrects while lives
        // are above zero.
        if (CurrentLives > 0)
        {
            Resurrect(cod);
        }
        else
        {
            DefeatGUI.Show();
        }
    }

    /// <summary>
    /// Fades the knight to black and switches on the fire death emitter.
    /// </summary>
    static void OnFireDeath()
    {
        RalroRoSingleton<Player>.Instance.StartCoroutine("ColorizeKnight", Color.black);
        RalroRoSingleton<Player>.Instance.DeathParticleSystems[4].enableEmission = true;
    }

    /// <summary>
    /// Lerps the shared material and helmet from the current colour to the target over about one
    /// second, since t grows by deltaTime; halfway from white to black is mid grey. The final set
    /// lands exactly on the target, because t usually overshoots 1. Started by name, so renaming it
    /// breaks those calls.
    /// </summary>
    IEnumerator ColorizeKnight(Color c)
    {
        var currentColor = PlayerMesh.sharedMaterial.GetColor("_Color");
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            var tmpColor = Color.Lerp(currentColor, c, t);
            PlayerMesh.sharedMaterial.SetColor("_Color", tmpColor);
            Helmet.SetColor(tmpColor);
            yield return null;
        }

        PlayerMesh.sharedMaterial.SetColor("_Color", c);
        Helmet.SetColor(c);
    }

    public static void SaveGame()
    {
        StorageManager.SaveAll();
    }

    /// <summary>
    /// Starts a boost equal to AttackForce (2.92) and locks the attack until UpdateAttack ends it
    /// and the button is released again.
    /// </summary>
    public static void ApplyAttack()
    {
        if (isAlive && Instance.attackController.CanAttack())
        {
            Instance.attackController.AttackSpeed = Instance.attackController.AttackForce;
            Instance.attackController.Enabled = false;
            Instance.attackController.Count += 1;

            Instance.attackController.Attacking = true;

            Instance.attackController.AttackButtonTime = Time.time;

            Instance.OnAttackStarted();

            TileMapLogger.Instance.LogAction("Attack");
            Instance.Indicator.SetActive(true);

            AudioManager.Assets_Sounds_SoundSFX_PlayerAttack_SFX_SpeedBoost_01_wav.Play();

            Instance.AttackButtonReleased = false;

            // Random.value lies in 0..1, so the horse noise plays on roughly 30% of attacks.
            if (UnityEngine.Random.value > 0.7)
            {
                AudioManager.Assets_Sounds_SoundSFX_Horse_SFX_Amb_HorseNoises_01_wav.Play();
            }
        }
    }

    /// <summary>
    /// Marks the button released: UpdateAttack switches to the fast decay, and CanAttack may allow
    /// the next attack.
    /// </summary>
    public static void CancelAttack()
    {
        Instance.AttackButtonReleased = true;
    }

    /// <summary>
    /// True only with the passive DoubleJump skill equipped, on a fresh press
    /// (previousJumpButtonState still holds the previous call's state) and after exactly one jump.
    /// </summary>
    public static bool CanDoubleJump
    {
        get
        {
            return
                Equipment.Skills.Find(
                    p => p.Activation == SkillProperty.ActivationEnum.Passive && p.Action == "DoubleJump") != null
                && !previousJumpButtonState
                && Instance.JumpCount == 1;
        }
    }

    /// <summary>
    /// Counts fresh presses since the last Jump or DoubleJump, which reset it to 1; a value above 1
    /// means the button was pressed again in the air.
    /// </summary>
    private static int jumpButtonCounter;
    private static bool previousJumpButtonState;
    /// <summary>
    /// End of the jump buffer: a fresh press at t = 5.0 lets CanJump accept a still-held button
    /// until t = 5.2, as when the player lands in between.
    /// </summary>
    private static float lastJumpButtonTime;


    /// <summary>
    /// Grounded with a fresh or buffered press and no jump taken, or a valid double jump.
    /// </summary>
    static bool CanJump()
    {
        return
            (
            ((Instance.characterController2D.isGrounded) &&
            ((previousJumpButtonState == false || lastJumpButtonTime > Time.time) && Instance.JumpCount < 1)
            )
            ||
            CanDoubleJump
            );
    }

    /// <summary>
    /// Set when the quake slam starts and cleared in OnLand, so the slam triggers once per airtime.
    /// </summary>
    private static bool forceFalling;
    /// <summary>
    /// A second press while airborne.
    /// </summary>
    static bool ForceFall()
    {
        return jumpButtonCounter > 1 && (!Instance.characterController2D.isGrounded);
    }
    /// <summary>
    /// Fresh presses are counted and open the 0.2 s buffer before any branch runs;
    /// previousJumpButtonState is stored last, so every check in between sees the previous call's
    /// state.
    /// </summary>
    public static void OnJumpButton(bool pressed)
    {
        if (previousJumpButtonState == false && pressed == true)
        {
            jumpButtonCounter += 1;
            lastJumpButtonTime = Time.time + 0.2f;
        }

        if (pressed)
        {
            if (PlayerCategory == CategoryType.Player_Running)
            {
                // This only chooses jump over slam or fall; ApplyJumping still checks CanJump, so
                // entering this branch does not guarantee a jump.
                if (
                    (!Instance.characterController2D.Jumping //ekkor megváltoztathatunk sebességet nyugodtan
                    || Instance.characterController2D.DoubleJumping //ugrancs típusú ugrást hajtunk végre (ekkor megváltoztathatjuk a fél sebességről esésre)
                    || (!Instance.characterController2D.Falling)
                    )
                    || CanDoubleJump)
                {
                    ApplyJumping();
                }
                else if (forceFalling == false && ForceFall() && Equipment.Quake)
                {
                    if (isAlive)
                    {
                        forceFalling = true;
                        // Doubles fall gravity and sets vertical speed to the controller's
                        // minimum, then shortens the buffer to 0.1 s.
                        Instance.cachedRigidbody2D.gravityScale = Instance.characterController2D.FallGravity * 2;
                        Instance.characterController2D.JumpVelocity = Instance.characterController2D.VelocityRange.Min.y;
                        if (Instance.FallParticle.isPlaying == false)
                        {
                            Instance.FallParticle.Play();
                        }
                        lastJumpButtonTime = Time.time + 0.1f;
                    }
                    //Quake is longer fall
                }
                else
                {
                    ApplyFalling();
                }
            }
            else
            {
                Instance.ApplyDynamicFly();
            }
        }
        else
        {
            if (PlayerCategory == CategoryType.Player_Running)
            {
                // Releasing in running mode restores full fall gravity, which ends the low-gravity
                // rise Jump started.
                ApplyFalling();
            }
            else
            {
                CancelFly();
            }

        }

        // The slam particle stops once the player is grounded.
        if (Instance.characterController2D.isGrounded && Instance.FallParticle.isPlaying)
        {
            Instance.FallParticle.Stop();
        }
        previousJumpButtonState = pressed;
    }

    /// <summary>
    /// With a jump already taken, a permitted press becomes a double jump.
    /// </summary>
    public static void ApplyJumping()
    {
        if (isAlive)
        {
            if (CanJump())
            {
                if (Instance.JumpCount >= 1)
                {
                    Instance.DoubleJump(Instance.JumpForceX, Instance.JumpForceY);
                }
                else
                {
                    Instance.Jump(Instance.JumpForceX, Instance.JumpForceY);
                }
            }
        }
    }

    /// <summary>
    /// A normal jump lowers gravity to 0.5 so holding the button rises further until release
    /// restores fall gravity; force uses fall gravity from the start. The counter reset to 1 lets a
    /// later press count as a long jump or slam.
    /// </summary>
    public void Jump(float x, float y, bool force = false)
    {
        if (!force)
        {
            PlayerRigidbody.gravityScale = 0.5F;
        }
        else
        {
            Instance.cachedRigidbody2D.gravityScale = Instance.characterController2D.FallGravity;
        }

        characterController2D.Jump(x, y);
        jumpButtonCounter = 1;
    }

    public void DoubleJump(float x, float y)
    {
        PlayerRigidbody.gravityScale = 0.5F;
        characterController2D.DoubleJump(x, y);
        jumpButtonCounter = 1;
    }

    public static void ApplyFalling()
    {
        if (isAlive)
        {
            Instance.cachedRigidbody2D.gravityScale = Instance.characterController2D.FallGravity;
        }
    }

    /// <summary>
    /// The controller's jump event: the count feeds CanDoubleJump, and the sound is chosen by the
    /// ground type at take-off.
    /// </summary>
    public void OnJump()
    {
        JumpCount += 1;

        PlayerAnimation.DidJump();

        OnJumpStarted();
        PlayJumpSound();
        TileMapLogger.Instance.LogAction("Jump");
    }


    /// <summary>
    /// Zeroing ButtonTime makes the next ApplyDynamicFly call start a new flap.
    /// </summary>
    public static void CancelFly()
    {
        Instance.flyController.ButtonTime = 0;
    }

    /// <summary>
    /// One flap: a ButtonTime below 0.5 marks a new press, which clears vertical speed when falling
    /// or grounded and jumps ButtonTime to 0.5; thrust is then added each call until ButtonTime
    /// reaches 0.8, about 0.3 s, after which CancelFly lets the next call flap again.
    /// </summary>
    public void ApplyDynamicFly()
    {
        if (isAlive)
        {
            if (flyController.CanFly())
            {
                if (flyController.ButtonTime < 0.5f)
                {
                    if (characterController2D.Falling || characterController2D.isGrounded)
                        characterController2D.JumpVelocity = 0;

                    PlayerAnimation.FlapWithWings();
                    flyController.ButtonTime = 0.5f;
                }


                if (flyController.ButtonTime < 0.8f)
                {
                    flyController.ButtonTime += Time.deltaTime;
                    flyController.CurrentForce = flyController.FlyForceY;

                    // Caps the climb near MaxY: with MaxY 20, y 19.96 and speed 7, 7 + 5 exceeds
                    // 0.04 * 100 = 4, so speed becomes 0.04; at y 19.9 the limit is 10 and speed 2
                    // grows to 7.
                    if (characterController2D.JumpVelocity + flyController.CurrentForce > (flyController.MaxY - cachedTransform.position.y) * 100)
                    {
                        characterController2D.JumpVelocity = flyController.MaxY - cachedTransform.position.y;
                    }
                    else if (characterController2D.JumpVelocity > 10)
                    {
                        characterController2D.JumpVelocity = 10;
                    }
                    else
                    {
                        characterController2D.JumpVelocity += flyController.CurrentForce;
                    }
                }
                else
                {
                    CancelFly();
                }
            }
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (GameManager.isPaused)
        {
            return;
        }

        UpdateAnimator();
    }

    /// <summary>
    /// Ghost ground detection: two rays from one unit above the player and five units ahead find
    /// the higher ground, and the player is pushed up when closer than the threshold, otherwise
    /// marked airborne.
    /// </summary>
    public void OnGhostUpdate()
    {
        bool baseQueriesValue = Physics2D.queriesHitTriggers;
        // queriesHitTriggers is a global Physics2D setting, so the previous value is restored at
        // the end for all other queries.
        Physics2D.queriesHitTriggers = true;

        var layerMaskWithoutRockWall = default(LayerMask)
            .AddToMask("Ground", "Water", "Platform");

        var ray = Raycast2DHelper.RaycastPriority(transform.position.AddY(1f), Vector2Extension.down, Vector2.up, 100f, layerMaskWithoutRockWall);
        var ray2 = Raycast2DHelper.RaycastPriority(transform.position.AddY(1f).AddX(5), Vector2Extension.down, Vector2.up, 100f, layerMaskWithoutRockWall);

        if (ray.DidHit && ray2.DidHit)
        {
            Raycast2DHelper.Raycast2DInfo finalRay = ray.Hit.point.y > ray2.Hit.point.y ? ray : ray2;

            // mag is the height above the chosen ground; layers 27 and 4 use a 2.1 threshold,
            // everything else 0.1.
            float mag = transform.position.y - finalRay.Hit.point.y;
            float treshLod = new[] { 27, 4 }.Contains(finalRay.Hit.collider.gameObject.layer) ? 2.1f : 0.1f;

            if (mag < treshLod)
            {
                // Upward speed grows with penetration: threshold 0.1 and mag -0.3 gives (0.4) * 10
                // = 4, capped at 10, and an existing higher speed is kept.
                float vel = Mathf.Min(10, (treshLod - mag) * 10);
                characterController2D.JumpVelocity = Mathf.Max(characterController2D.JumpVelocity, vel);

                // OnLand fires only on the transition to grounded, and OnLeftGround only on the
                // transition away.
                if (!characterController2D.isGrounded)
                {
                    OnLand();
                    characterController2D.isGrounded = true;
                }
            }
            else
            {
                if (characterController2D.isGrounded)
                {
                    characterController2D.isGrounded = false;
                    characterController2D.OnLeftGround();
                }
            }
        }
        else
        {
            // If either ray misses, nothing changes apart from the error log.
            Debug.LogError("Baj van, nincs alattunk talaj! Fel kapitany!");
        }

        Physics2D.queriesHitTriggers = baseQueriesValue;
    }

    private Coroutine GhostFlickCoroutine;

    [HideInInspector]
    public bool restartMap;

    /// <summary>
    /// The handle is stored so OnGhostDeactivated can stop the loop.
    /// </summary>
    public void GhostStartFlickering()
    {
        GhostFlickCoroutine = StartCoroutine(GhostFlickering());
    }

    /// <summary>
    /// Alternates ghost and base materials with random waits of 0 to 0.1 s plus a frame until
    /// stopped.
    /// </summary>
    IEnumerator GhostFlickering()
    {
        while (true)
        {
            SetGhostTexture(true);
            yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
            SetGhostTexture(false);
            yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
            yield return null;
        }
    }


    /// <summary>
    /// Speed is refreshed every physics step; stamina refills only while alive and not attacking.
    /// </summary>
    public void FixedUpdate()
    {
        UpdateMovement();

        if (attackController.Attacking & isAlive)
        {
            UpdateAttack();
        }
        else if (isAlive)
        {
            // Refills RechargeSpeed / 10 per second: RechargeSpeed 2 refills an empty bar in 5
            // seconds.
            CurrentStamina += Time.deltaTime * (Equipment.RechargeSpeed / 10f);
        }

        if (isGhost)
        {
            OnGhostUpdate();
        }
    }

    /// <summary>
    /// Resets the jump count and reports the landing speed; the slam flag clears even when dead.
    /// </summary>
    public void OnLand()
    {
        if (isAlive)
        {
            JumpCount = 0;
            bool longJump = jumpButtonCounter > 1;
            PlayerAnimation.DidLand(characterController2D.Velocity.y);
            OnJumpFinished(characterController2D.Velocity.y, longJump);
        }

        forceFalling = false;
    }

    /// <summary>
    /// Being squeezed by a collider counts as a rock death.
    /// </summary>
    public void OnStuck(Collider2D col)
    {
        Die(new CauseOfDeath { type = DeathType.Rock, PingObject = col });
    }

    /// <summary>
    /// Falls during the InitTime grace window after a level start or resurrection produce no fall
    /// animation.
    /// </summary>
    public void OnFall()
    {
        if (InitTime < Time.time)
        {
            RalroRoSingleton<PlayerAnimation>.Instance.OnFallStarted();
        }
    }

    /// <summary>
    /// Each material keeps its own texture, so the current armor texture is reapplied after every
    /// swap.
    /// </summary>
    public void SetGhostTexture(bool enable)
    {
        if (enable)
        {
            PlayerMesh.GetComponent<Renderer>().sharedMaterial = Ghostmaterial;
            PlayerMesh.GetComponent<Renderer>().sharedMaterial.mainTexture = CurrentKnightTexture;
            Helmet.SetGhost(true);
        }
        else
        {
            PlayerMesh.GetComponent<Renderer>().sharedMaterial = Basematerial;
            PlayerMesh.GetComponent<Renderer>().sharedMaterial.mainTexture = CurrentKnightTexture;
            Helmet.SetGhost(false);
        }
    }

    /// <summary>
    /// MovementSpeed 50 at normal time scale gives an animation speed of 1.0.
    /// </summary>
    private void UpdateAnimator()
    {
        PlayerAnimation.SetMovementSpeed(characterController2D.MovementSpeed * 0.02f * Time.timeScale);
    }

    /// <summary>
    /// Above 0.5 the boost decays slowly while charging (button held, stamina left, grounded) and
    /// fast otherwise; at or below 0.5 the attack ends once grounded or in pegasus mode, so a
    /// running attack that fades in the air waits for landing.
    /// </summary>
    private void UpdateAttack()
    {
        if (attackController.AttackSpeed > 0.5f)
        {
            if (AttackButtonReleased == false && CurrentStamina > 0 && characterController2D.isGrounded)
            {
                // Stamina drains only after a 0.2 s grace; ChargeDuration 4 drains 0.25 per
                // second, so a full bar lasts 4 s of charging.
                if (attackController.AttackButtonTime + 0.2f < Time.time)
                {
                    CurrentStamina -= Time.deltaTime * (1f / Equipment.ChargeDuration);
                }
                if (IndicatorParticle.isPlaying == false)
                {
                    IndicatorParticle.Play();
                }
                attackController.AttackSpeed *= 1 - Time.deltaTime * attackController.AttackForceLossCharge;
            }
            else
            {
                attackController.AttackSpeed *= 1 - Time.deltaTime * attackController.AttackForceLoss;
            }
        }
        else
        {
            IndicatorParticle.Stop();
            if (characterController2D.isGrounded || PlayerCategory == CategoryType.Player_Pegasus)
            {
                attackController.AttackSpeed = 0;
                attackController.Attacking = false;
                attackController.Enabled = true;
                attackController.LastTime = Time.time;
                attackController.Count = 0;

                AttackFinished();
            }
        }

        // Indicator width is speed * 5 capped at 3: 2.92 gives 3 and 0.5 gives 2.5; the eye alpha
        // is speed / AttackForce, so 1 at the start and about 0.17 at 0.5.
        IndicatorTransform.localScale = IndicatorTransform.localScale.SetX(Mathf.Clamp(attackController.AttackSpeed * 5, 0, 3));
        TantrumEye.color = Color.white.SetAlpha(attackController.AttackSpeed / attackController.AttackForce);
    }

    /// <summary>
    /// Also called from Die, so a death mid-attack hides the indicator.
    /// </summary>
    public void AttackFinished()
    {
        OnAttackFinished();

        Indicator.SetActive(false);
        IndicatorParticle.Stop();
    }

    //Update movement speed after Update
    public void UpdateMovement()
    {
        if (isAlive && GameControl.GameStarted)
        {
            characterController2D.MovementSpeed = (attackController.AttackSpeed + (BaseMovementSpeed * MovementSpeedModification)) * 10f;
        }
        else
        {
            characterController2D.MovementSpeed = 0;
        }
    }

    private int LastHorseStepIndex = 0;
    /// <summary>
    /// Only grounded steps play; Random.Range with ints excludes 4, so the index is 0 to 3 and is
    /// stored for BackHorseStep to play the matching back clip.
    /// </summary>
    public void FrontHorseStep()
    {
        if (!characterController2D.isGrounded)
        {
            return;
        }

        LastHorseStepIndex = UnityEngine.Random.Range(0, 4);
        switch (CurrentGroundType)
        {
            case GroundEffectType.Grass:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Front_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Wood:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Stone:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Front_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Swamp:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            default:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Front_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
        }
    }

    /// <summary>
    /// Reuses the index chosen by the last FrontHorseStep, so front and back sounds pair up.
    /// </summary>
    public void BackHorseStep()
    {
        if (!characterController2D.isGrounded)
        {
            return;
        }
        switch (CurrentGroundType)
        {
            case GroundEffectType.Grass:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Back_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Wood:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Stone:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Back_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            case GroundEffectType.Swamp:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
            default:
                AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Back_01_wav.PlayAt(LastHorseStepIndex).panLevel = 0;
                break;
        }
    }

    /// <summary>
    /// Picks the take-off clip by the current ground type, falling back to the mud clip.
    /// </summary>
    private void PlayJumpSound()
    {
        switch (CurrentGroundType)
        {
            case GroundEffectType.Grass:
                AudioManager.Assets_Sounds_SoundSFX_HorseJump_Grass_SFX_HorseJump_Grass_UpAll_wav.Play();
                break;
            case GroundEffectType.Wood:
                AudioManager.Assets_Sounds_SoundSFX_HorseJump_Stone_SFX_HorseJump_Stone_UpAll_wav.Play();
                break;
            case GroundEffectType.Stone:
                AudioManager.Assets_Sounds_SoundSFX_HorseJump_Stone_SFX_HorseJump_Stone_UpAll_wav.Play();
                break;
            case GroundEffectType.Swamp:
                AudioManager.Assets_Sounds_SoundSFX_HorseJump_Water_SFX_HorseJump_Water_UpAll_wav.Play();
                break;
            default:
                AudioManager.Assets_Sounds_SoundSFX_HorseJump_Mud_SFX_HorseJump_Mud_UpAll_wav.Play();
                break;
        }
    }

    /// <summary>
    /// Lava reuses the water clip at 0.7 pitch, gas plays as an overlay, and unlisted types use the
    /// rock clip.
    /// </summary>
    private static void PlayDeathSound(DeathType type)
    {
        switch (type)
        {
            case DeathType.Fall:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Fall_wav.Play();
                break;
            case DeathType.Water:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Water_wav.Play();
                break;
            case DeathType.Lava:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Water_wav.Play().pitch = 0.7f;
                break;
            case DeathType.Mud:
            case DeathType.Tar:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_Mud_SFX_Player_DeathMud_01_wav.Play();
                break;
            case DeathType.Fire:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_Ember_SFX_Player_DeathEmber_01_wav.Play();
                break;
            case DeathType.Gas:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_DeathGas_01_wav.PlayOverLay(0.3f);
                break;
            default:
                AudioManager.Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Rock_wav.Play();
                break;
        }
    }

    /// <summary>
    /// The isAlive guard ignores repeated deaths, because PlayerDeath clears isAlive before Die
    /// returns; a boss death with lives left skips the death coroutine and revives in place.
    /// </summary>
    public static void Die(CauseOfDeath cod)
    {
        if (!isAlive)
        {
            return;
        }

        // Restores the enemies-killed counter to its saved value and counts one more life lost in
        // this level.
        GameControl.CurrentEnemiesKilled = GameControl.CurrentEnemiesKilledSaved;
        GameControl.CurrentLevelStat.LifeLoss += 1;

        // CurrentLives - 1 is logged before ReduceLives runs, so it shows the count after this
        // death.
        RalroRoLogger.LogError("Die (" + (CurrentLives - 1) + "): " + (cod != null ? cod.Name : "Unknown source") + "  with type: " + (cod != null ? cod.type.ToString() : "Unknown source"), cod != null ? cod.PingObject : null);

        Instance.AttackFinished();
        ReduceLives();
        Instance.StaminaIndicator.ForceHide();
        MusicManager.StopOverlay();

        if (CurrentLives > 0 && cod.type == DeathType.Boss)
        {
            Resurrect(cod);
        }
        else
        {
            Instance.OnPlayerDie();

            TileMapLogger.Instance.LogPath();
            TileMapLogger.Instance.LogDeath((cod != null && cod.PingObject != null) ? cod.PingObject.name : "something");

            Instance.CurrentGroundType = GroundEffectType.None;

            DeactivatePegasus();
            Instance.StartCoroutine(Instance.PlayerDeath(cod));
        }

        // Voice lines play when total deaths reach 4 or 9 modulo 10 outside tutorials: 12 stored
        // deaths plus 2 lost lives makes 14, which plays the first line.
        if (!GameControl.CurrentMap.IsTutorialLevel && (GameControl.CurrentLevelState.TotalDeaths + GameControl.CurrentLevelStat.LifeLoss) % 10 == 4)
        {
            AudioManager.Assets_Sounds_VoiceOver_Chapter_3_Panel_2_wav.PlayOverLay(0.5f);
        }
        else
            if (!GameControl.CurrentMap.IsTutorialLevel && (GameControl.CurrentLevelState.TotalDeaths + GameControl.CurrentLevelStat.LifeLoss) % 10 == 9)
        {
            AudioManager.Assets_Sounds_VoiceOver_Chapter_3_Panel_3_wav.PlayOverLay(0.5f);
        }        
    }

    /// <summary>
    /// Does nothing at the LifeSlots cap; otherwise raises both the current and the stored total.
    /// </summary>
    public static void AddLives()
    {
        if (CurrentLives < Equipment.LifeSlots)
        {
            CurrentLives++;
            UserData.TotalLives++;
        }
    }

    public static void RefreshCharge()
    {
        Instance.CurrentStamina = 1;
    }

    /// <summary>
    /// Tutorial levels leave both the current and the stored lives untouched.
    /// </summary>
    static void ReduceLives()
    {
        if (!GameControl.CurrentMap.IsTutorialLevel)
        {
            CurrentLives--;
            UserData.TotalLives--;
        }
    }

    /// <summary>
    /// A 10 s grace so falls before the level starts trigger no fall animation.
    /// </summary>
    void OnLevelBecameToStart()
    {
        InitTime = Time.time + 10;
    }
    /// <summary>
    /// Hands the body back to physics and allows falls to animate after 2 s.
    /// </summary>
    public void OnLevelStarted()
    {
        characterController2D.enabled = true;
        characterController2D.cachedRigidbody2D.isKinematic = false;
        cachedTransform.rotation = Quaternion.identity;
        InitTime = Time.time + 2;
    }

    /// <summary>
    /// Shows the character and freezes the body, clears the mud effects explicitly because the
    /// setter skips an unchanged value, and drops any tantrum through the property so speed,
    /// buttons and sound reset.
    /// </summary>
    public void OnLevelReseted()
    {
        SetVisibility(true);
        characterController2D.enabled = false;
        cachedTransform.rotation = Quaternion.identity;
        characterController2D.cachedRigidbody2D.isKinematic = true;
        Instance.CurrentGroundType = GroundEffectType.None;
        OnGroundTypeChanged();
        TantrumBehaviour = TantrumBehave.Normal;
    }

    /// <summary>
    /// Die runs first because its synchronous part builds the ragdoll; only then do the knight and
    /// horse roots have bodies to pin kinematic at the given point.
    /// </summary>
    public static void DieWithStuckPosition(CauseOfDeath causeOfDeath, Vector3 stuckPosition)
    {
        Die(causeOfDeath);
        Instance.KnightPhysicsRoot.GetComponent<Rigidbody2D>().isKinematic = true;
        Instance.KnightPhysicsRoot.transform.position = stuckPosition;
        Instance.HorsePhysicsRoot.GetComponent<Rigidbody2D>().isKinematic = true;
        Instance.HorsePhysicsRoot.transform.position = stuckPosition;
    }

    /// <summary>
    /// Parents both roots to the transform and zeros their local positions, so the pinned bodies
    /// move with that object.
    /// </summary>
    public static void DieWithStuckPosition(CauseOfDeath causeOfDeath, Transform stuckPosition)
    {
        Die(causeOfDeath);
        Instance.KnightPhysicsRoot.GetComponent<Rigidbody2D>().isKinematic = true;
        Instance.KnightPhysicsRoot.transform.parent = stuckPosition;
        Instance.HorsePhysicsRoot.GetComponent<Rigidbody2D>().isKinematic = true;
        Instance.HorsePhysicsRoot.transform.parent = stuckPosition;

        Instance.KnightPhysicsRoot.localPosition = Vector3.zero;
        Instance.HorsePhysicsRoot.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Pins only the head node to the transform; the rest of the ragdoll stays dynamic.
    /// </summary>
    public static void DieWithStuckHead(CauseOfDeath causeOfDeath, Transform stuckTransform)
    {
        Die(causeOfDeath);
        Instance.KnightHeadNode.GetComponent<Rigidbody2D>().isKinematic = true;
        Instance.KnightHeadNode.transform.parent = stuckTransform;
        Instance.KnightHeadNode.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The force is applied after Die, so it reaches the ragdoll bodies Die just created.
    /// </summary>
    public static void DieByBomb(CauseOfDeath causeOfDeath, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        Die(causeOfDeath);
        Explosion.Pop(explosionPosition);
        Instance.AddExplosionForce(explosionForce, explosionPosition, explosionRadius);
    }

    /// <summary>
    /// Dies at a point two units below the player with the water's death type, then hands the body
    /// to a follow controller registered in the shared WaterBase list.
    /// </summary>
    public void OnWaterEnter(Collider2D col, WaterBase water, int splashPosition, float yOffset = 0, bool floating = true)
    {
        Die(new CauseOfDeath(
            Instance.cachedTransform.position.AddY(-2),
            water.PlayerDeathType,
            water.transform));

        var component = Instance.cachedGameObject.AddComponent<WaterFollowMovementController>();
        component.Initialize(null, water, splashPosition, col.attachedRigidbody, 4.5f, floating);
        WaterBase.TemporaryWaterFollowComponents.Add(component);

        characterController2D.enabled = false;
        cachedTransform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Rebuilds each part's body, colliders and joint from its snapshot; earlier elements are
    /// created first, so a joint's connected element already has its new Rigidbody when the joint
    /// is added.
    /// </summary>
    public void DetachPhysicsComponent(CauseOfDeath causeOfDeath)
    {
        PlayerAnimation.Enabled(false);
        foreach (var ragdoBody in RagdollElements)
        {
            ragdoBody.Rigidbody = ragdoBody.Transform.gameObject.AddComponent<Rigidbody2D>();
            ragdoBody.Rigidbody.mass = ragdoBody.RigidbodyMass;

            if (ragdoBody.HasCircleCollider)
            {
                ragdoBody.Collider = ragdoBody.Transform.gameObject.AddComponent<CircleCollider2D>();
                ragdoBody.Collider.radius = ragdoBody.ColliderRadius;
                ragdoBody.Collider.offset = ragdoBody.ColliderCenter;
            }

            if (ragdoBody.HasBoxCollider)
            {
                ragdoBody.BoxCollider = ragdoBody.Transform.gameObject.AddComponent<BoxCollider2D>();
                ragdoBody.BoxCollider.size = ragdoBody.ColliderSize;
                ragdoBody.BoxCollider.offset = ragdoBody.ColliderCenter;
            }

            if (ragdoBody.HasHingeJoint2D)
            {
                ragdoBody.Joint = ragdoBody.Transform.gameObject.AddComponent<HingeJoint2D>();
                ragdoBody.Joint.connectedBody = ragdoBody.ConnectedBody.Rigidbody;
                ragdoBody.Joint.anchor = ragdoBody.Anchor;
                ragdoBody.Joint.connectedAnchor = ragdoBody.ConnectedAnchor;
            }

            // Parts on layer 21 go to PlayerHolder, parts on layer 23 go to HorseHolder with their
            // ragdoll component enabled, and all others go to LanceHolder.
            if (ragdoBody.Layer == 21)
            {
                ragdoBody.Transform.parent = PlayerHolder.transform;
            }
            else if (ragdoBody.Layer == 23)
            {
                ragdoBody.Transform.parent = HorseHolder.transform;
                ragdoBody.RagdollComponent.enabled = true;
            }
            else
            {
                ragdoBody.Transform.parent = LanceHolder.transform;
            }
        }

        // Both roots take the cause's collision velocity, or else the controller velocity times
        // 10.
        if (causeOfDeath.CollisionForce != null)
        {
            HorsePhysicsRoot.GetComponent<Rigidbody2D>().velocity = (Vector2) causeOfDeath.CollisionForce.Value;
            KnightPhysicsRoot.GetComponent<Rigidbody2D>().velocity = (Vector2) causeOfDeath.CollisionForce.Value;
        }
        else
        {
            HorsePhysicsRoot.GetComponent<Rigidbody2D>().velocity = characterController2D.Velocity * 10;
            KnightPhysicsRoot.GetComponent<Rigidbody2D>().velocity = characterController2D.Velocity * 10;
        }

        // The ground collider becomes a trigger and the controller body kinematic so only the
        // ragdoll collides.
        characterController2D.GroundCollider.GetComponent<Collider2D>().isTrigger = true;
        characterController2D.enabled = false;
        characterController2D.cachedRigidbody2D.isKinematic = true;
        cachedTransform.rotation = Quaternion.identity;
        HorseEye.Off();
    }

    /// <summary>
    /// Destroys the ragdoll components and puts every part back under its recorded parent, local
    /// position and world rotation, then makes the ground collider solid and the controller active
    /// again.
    /// </summary>
    public void AttachPhysicsComponents()
    {
        foreach (var ragdoBody in RagdollElements)
        {
            Destroy(ragdoBody.Joint);
            Destroy(ragdoBody.Rigidbody);
            Destroy(ragdoBody.Collider);
            Destroy(ragdoBody.BoxCollider);
            ragdoBody.Transform.parent = ragdoBody.Parent;

            ragdoBody.Transform.localPosition = ragdoBody.Position;
            ragdoBody.Transform.rotation = ragdoBody.Rotation;
            ragdoBody.RagdollComponent.enabled = false;
        }

        PlayerRigidbody.velocity = Vector3.zero;
        PlayerRigidbody.angularVelocity = 0;
        characterController2D.GroundCollider.GetComponent<Collider2D>().isTrigger = false;
        characterController2D.enabled = true;
    }

    /// <summary>
    /// The Vector3 position converts to Vector2, dropping z.
    /// </summary>
    public static Vector2 GetPosition()
    {
        return Instance.cachedTransform.position;
    }

    /// <summary>
    /// Index 0 is never touched; for a ground type whose value is 2 only MudSystems[2] emits and
    /// the rest stop.
    /// </summary>
    private void OnGroundTypeChanged()
    {
        for (int i = 1; i < MudSystems.Count; i++)
        {
            if (i == (int)CurrentGroundType)
            {
                MudSystems[i].enableEmission = true;
            }
            else
            {
                MudSystems[i].enableEmission = false;
            }
        }
    }

    /// <summary>
    /// Toggles mode with the transform effect.
    /// </summary>
    public static void SwitchPegasus()
    {
        PegasusTransformEffect.Play();

        if (PlayerCategory == CategoryType.Player_Running)
        {
            ActivatePegasus();
        }
        else
        {
            DeactivatePegasus();
        }
    }

    /// <summary>
    /// Switches to the requested mode without the transform effect, and does nothing when already
    /// in it.
    /// </summary>
    public static void SwitchPegasus(ID4 type)
    {
        if (PlayerCategory == type)
        {
            return;
        }

        if (type == CategoryType.Player_Pegasus)
        {
            ActivatePegasus();
        }
        else
        {
            DeactivatePegasus();
        }
    }

    /// <summary>
    /// Flight starts at gravity scale 1; listeners receive true.
    /// </summary>
    public static void ActivatePegasus()
    {
        PlayerCategory = CategoryType.Player_Pegasus;
        Instance.cachedRigidbody2D.gravityScale = 1;
        MusicManager.StartFlyMusic();
        PlayerAnimation.StartPegasus();
        Instance.OnPegasusChanged.Invoke(true);
    }

    /// <summary>
    /// Acts only when in pegasus mode, so Die can call it unconditionally.
    /// </summary>
    public static void DeactivatePegasus()
    {
        if (PlayerCategory == CategoryType.Player_Pegasus)
        {
            PlayerCategory = CategoryType.Player_Running;
            MusicManager.StopFlyMusic();
            PlayerAnimation.StopPegasus();
            Instance.OnPegasusChanged.Invoke(false);
        }
    }

    /// <summary>
    /// Every call makes the body kinematic, whatever isVisible is.
    /// </summary>
    public void SetVisibility(bool isVisible)
    {
        Helmet.SetActive(isVisible);
        PlayerMesh.gameObject.SetActive(isVisible);
        RalroRoSingleton<Glove>.Instance.Sprite.gameObject.SetActive(isVisible);
        cachedRigidbody2D.isKinematic = true;
    }

    /// <summary>
    /// The force points from the explosion to a spot 1 right and 2 above the player, scaled by
    /// explosionForce: player at (0, 0), blast at (1, 0) and force 100 give (0, 200). It reaches
    /// only roots that currently have a Rigidbody2D.
    /// </summary>
    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        var forceVector = (cachedTransform.position.AddX(1).AddY(2) - explosionPosition) * explosionForce;
        if (HorsePhysicsRoot.GetComponent<Rigidbody2D>())
        {
            HorsePhysicsRoot.GetComponent<Rigidbody2D>().AddForce(forceVector);
        }

        if(KnightPhysicsRoot.GetComponent<Rigidbody2D>())
        {
            KnightPhysicsRoot.GetComponent<Rigidbody2D>().AddForce(forceVector);
        }
    }

    /// <summary>
    /// The deferred action freezes the body, disables both buttons under "EndGame" and clears the
    /// equipment slots.
    /// </summary>
    public static void EndLevel()
    {
        CoroutineHandler.Invoke(() =>
        {
            Instance.characterController2D.enabled = false;
            Instance.characterController2D.cachedRigidbody2D.isKinematic = true;

            RalroRoSingleton<ControllGUI>.Instance.AttackButton.Disable("EndGame");
            RalroRoSingleton<ControllGUI>.Instance.JumpButton.Disable("EndGame");
            Equipment.ChangeEquipment(EquipFrom.Death, null);
            RalroRoSingleton<ControllGUI>.Instance.Slot1.Equip(null, 0);
            RalroRoSingleton<ControllGUI>.Instance.Slot1.Equip(null, 1);
        }, 3, string.Empty, false);
    }

    public static void OnTantrumKillsByLeg()
    {
        AudioManager.Assets_Sounds_SoundSFX_Horse_SFX_Amb_HorseNoises_01_wav.Play();
    }

    public static bool IsPegasus
    {
        get { return PlayerCategory == CategoryType.Player_Pegasus; }
    }
}
