/*
 * Runs the player's body and wing animations from game events. Start puts the run clips on layer
 * 1, the jump, flight, landing and idle-start clips on layer 2, and the attack state on layer 4,
 * so higher layers override the run. The static Movement field tracks whether the player is
 * stopped, running or flying, and it gates the run-speed and tantrum updates. CurrentPlayerRunAnim
 * chooses between the normal and mad run, and Run caches its state. Most entry points are static
 * and reach the scene instance through the singleton.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

public class PlayerAnimation : RalroRoSingleton<PlayerAnimation>
{
    public enum MovementState
    {
        Stopped,
        Running,
        Flying,
        Attacking
    }

    public Animation WingAnimation;
    private AnimationState Run;
    private AnimationState Hit;
    /// <summary>
    /// Static, so OnSingletonInitComplete puts it back to Stopped for a new instance.
    /// </summary>
    public static MovementState Movement = MovementState.Stopped;
    public Transform ArmsNode;
    public float JumpAnimationSpeedModifier = 1;
    public float JumpLandAnimationSpeedModifier = 1;
    public float RunAnimationSpeedModifier = 1;

    public const string PlayerDefaultRunAnimation = "Player3_Run3";
    public const string PlayerMadRunAnimation = "run_mad";

    /// <summary>
    /// Also static; it starts on the mad run until a tantrum event picks the normal one.
    /// </summary>
    static string CurrentPlayerRunAnim = PlayerMadRunAnimation;
    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        Movement = MovementState.Stopped;
    }

    public static float InitTime
    {
        get
        {
            // Example: a 2.0 s idle_start gives 1.9 here, and OnLevelBecameToStart then calls
            // IdleFinish at 1.7 s.
            return RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation["idle_start"].length - 0.1f;
        }
    }
    public override void Start()
    {
        base.Start();
        WingAnimation["wings_flapp"].speed = 1.5f;

        cachedAnimation[PlayerDefaultRunAnimation].layer = 1;
        cachedAnimation[PlayerMadRunAnimation].layer = 1;
        int JumpLayer = 2;
        cachedAnimation["jump"].layer = JumpLayer;
        cachedAnimation["fly_up"].layer = JumpLayer;
        cachedAnimation["fly_down"].layer = JumpLayer;
        cachedAnimation["land"].layer = JumpLayer;
        cachedAnimation["idle_start"].layer = JumpLayer;
        cachedAnimation["pegasus_flap"].layer = JumpLayer;
        cachedAnimation["pegasus_fly"].layer = JumpLayer;
        int AttackLayer = 4;
        cachedAnimation.AddClip(cachedAnimation["attack_dynamic"].clip, "attack_clone");
        // Hit is the state registered as attack_clone on the attack layer; PlayerHit rewrites its
        // lance curves before each play.
        Hit = cachedAnimation["attack_clone"];
        Hit.weight = 1;
        Hit.layer = AttackLayer;
        Hit.wrapMode = WrapMode.Once;
        Run = cachedAnimation[CurrentPlayerRunAnim];
    }

    public void Update()
    {
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        GameControl.Instance.LevelReset += OnLevelReset;
        GameControl.Instance.LevelBecameToStart += OnLevelBecameToStart;
        Player.Instance.OnFallStarted += OnFallStarted;
        Player.Instance.OnTantrumBehaviourChanged += OnTantrumBehaviourChanged;
    }
    public void OnLevelBecameToStart()
    {
        cachedAnimation.CrossFade("idle_start", 0.1f);
        Invoke("IdleFinish", InitTime - 0.2f);
        AudioManager.Assets_Sounds_SoundSFX_PlayerIdle_SFX_Player_Idle_LP_wav.Stop();
        AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Rearing_SFX_HorseRearing_wav.Play();
    }

    void OnTantrumBehaviourChanged(Player.TantrumBehave beh)
    {
        switch (beh)
        {
            case Player.TantrumBehave.Normal:
                CurrentPlayerRunAnim = PlayerDefaultRunAnimation;
                break;
            case Player.TantrumBehave.Mad:
                CurrentPlayerRunAnim = PlayerMadRunAnimation;
                break;
        }
        // Run always follows the choice. The clip switches at once only when the player is
        // grounded and running; otherwise the next IdleFinish or DidLand plays it.
        Run = cachedAnimation[CurrentPlayerRunAnim];
        if (RalroRoSingleton<Player>.Instance.characterController2D.isGrounded)
            if (Movement == MovementState.Running)
            {
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFade(CurrentPlayerRunAnim);
            }
    }

    public void IdleFinish()
    {
        Movement = MovementState.Running;
        // idle_start is set to full weight and then faded to 0 over the default blend time, so the
        // rearing fades into the run rather than cutting.
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation["idle_start"].weight = 1;
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play(CurrentPlayerRunAnim);
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Blend("idle_start", 0);
        RalroRoSingleton<PlayerAnimation>.Instance.Run = RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation[CurrentPlayerRunAnim];
    }

    void OnLevelReset()
    {
        Movement = MovementState.Stopped;
        // PlayMode.StopAll clears any run, jump or attack clip, so the level restarts from the
        // idle pose.
        cachedAnimation.Play("PlayerIdle", PlayMode.StopAll);
    }

    public static void DidJump()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Stop();
        // Stop followed by Play with StopAll drops every running clip, the run included, before
        // the jump starts.
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("jump", PlayMode.StopAll);
        // fly_down is queued to fade in over 0.3 s once jump finishes.
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFadeQueued("fly_down", 0.3f);

        Movement = MovementState.Flying;
    }

    public void OnFallStarted()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("fly_down");
        // Starting at weight 0 and blending to 1 fades the fall pose in instead of snapping to it.
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation["fly_down"].weight = 0;
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Blend("fly_down", 1);
    }

    public static void DidLand(float impactForce)
    {
        impactForce *= Time.deltaTime;
        if (!GameControl.GameStarted) return;

        if (Player.PlayerCategory == CategoryType.Player_Running)
        {
            RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFade("land", 0.1f);
            // Example: a force of 30 at deltaTime 0.02 becomes 0.6, so weight = 0.6 × 2 × (0.6 +
            // 0.5) = 1.32. The land pose starts at that weight and blends to 0 while the run
            // plays.
            float weight = Mathf.Abs(impactForce) * 2 * (Mathf.Abs(impactForce) + 0.5f);
            RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation["land"].weight = weight;
            RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play(CurrentPlayerRunAnim);
            RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Blend("land", 0);
            RalroRoSingleton<PlayerAnimation>.Instance.Run = RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation[CurrentPlayerRunAnim];
        }
        else
        {
            // Other categories skip the land pose and cross-fade straight into the run, stopping
            // every other clip.
            RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFade(CurrentPlayerRunAnim, 0.3f, PlayMode.StopAll);
            RalroRoSingleton<PlayerAnimation>.Instance.Run = RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation[CurrentPlayerRunAnim];
        }
        Movement = MovementState.Running;
    }

    public static void StartPegasus()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.gameObject.SetActive(true);
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.Play("wings_on");
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.CrossFadeQueued("wings_fly", 0.2f);
    }

    public static void StopPegasus()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.gameObject.SetActive(true);
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.Play("wings_off");
        // The wings object is hidden only after wings_off stops playing, through WaitForAnimation.
        RalroRoSingleton<PlayerAnimation>.Instance.StartCoroutine(RalroRoSingleton<PlayerAnimation>.Instance.WaitForAnimation(RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation, RalroRoSingleton<PlayerAnimation>.Instance.WingsOff));
    }

    public static void FlapWithWings()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.Stop();
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.Play("wings_flapp");
        // wings_fly waits for the flap to complete, and the body fades to pegasus_fly after
        // pegasus_flap in the same way.
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.CrossFadeQueued("wings_fly", 0.5f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);

        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFade("pegasus_flap");
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.CrossFadeQueued("pegasus_fly"); 
        AudioManager.Assets_Sounds_SoundSFX_HorseFly_SFX_Pegasus_WingFlap_01_wav.Play();
    }

    public static void PlayerHit(float angle)
    {
        float length = RalroRoSingleton<PlayerAnimation>.Instance.Hit.length;
        // Example: angle 90 gives z = w ≈ 0.707, a 90° lance turn at the peak; angle 0 gives z 0
        // and w 1, leaving the lance at rest.
        Quaternion x = Quaternion.Euler(0, 0, angle);
        // Rotation curves touch only z and w of the angle's quaternion, with x and y left at 0;
        // the rotation peaks a third of the way in and is back at rest (identity) by two thirds.
        AnimationCurve rotZ = new AnimationCurve(new Keyframe(0, 0), new Keyframe(length*0.33f, x.z), new Keyframe(length*0.66f, 0), new Keyframe(length, 0));
        AnimationCurve rotW = new AnimationCurve(new Keyframe(0, 1), new Keyframe(length*0.33f, x.w), new Keyframe(length*0.66f, 1), new Keyframe(length, 1));

        RalroRoSingleton<PlayerAnimation>.Instance.Hit.clip.SetCurve("phy_skeleton_body/phy_skeleton_arm1/phy_skeleton_arm2/phy_skeleton_hand/phy_skeleton_lance",
           typeof (Transform), "localRotation.z", rotZ);
        RalroRoSingleton<PlayerAnimation>.Instance.Hit.clip.SetCurve("phy_skeleton_body/phy_skeleton_arm1/phy_skeleton_arm2/phy_skeleton_hand/phy_skeleton_lance",
           typeof(Transform), "localRotation.w", rotW);
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("attack_clone");
        // Blending toward weight 0.8 on layer 4 leaves part of the weight for the lower layers.
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Blend("attack_clone", 0.8f);
        


    }

    public void WingsOff()
    {
        RalroRoSingleton<PlayerAnimation>.Instance.WingAnimation.gameObject.SetActive(false);
    }

    IEnumerator WaitForAnimation(Animation animation, Action method)
    {
        // One frame is skipped before the first isPlaying check, and method runs on the first
        // frame the Animation plays nothing.
        yield return 0;
        while (animation.isPlaying)
        {
            yield return 0;
        }
        method.Invoke();
    }

    public static void Enabled(bool b)
    {
        RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.enabled = b;
    }
    public static void OnPlayerDeath(DeathType type)
    {
        // Death types without a case play nothing; Mud and Tar share deadmud.
        switch (type)
        {
            case DeathType.Water:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadwater", PlayMode.StopAll);
                break;
            case DeathType.Lava:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadlava", PlayMode.StopAll);
                break;
            case DeathType.Fire:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadfire", PlayMode.StopAll);
                break;
            case DeathType.Rolling:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadrolling", PlayMode.StopAll);
                break;
            case DeathType.Mud:
            case DeathType.Tar:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadmud", PlayMode.StopAll);
                break;
            case DeathType.Fall:
                RalroRoSingleton<PlayerAnimation>.Instance.cachedAnimation.Play("deadfall", PlayMode.StopAll);
                break;
        }
    }

    public static void SetMovementSpeed(float speed)
    {

        if (Movement == MovementState.Running && RalroRoSingleton<Player>.Instance.characterController2D.isGrounded)
            if (RalroRoSingleton<PlayerAnimation>.Instance.Run != null)
            {
                // Example: speed 0.1 with fixedDeltaTime 0.02 gives 0.1 / 0.02 × 0.12 = 0.6
                // playback speed. When the player is airborne or not running, the run speed stays
                // unchanged.
                speed = speed / Time.fixedDeltaTime*0.12f;
                RalroRoSingleton<PlayerAnimation>.Instance.Run.speed = speed;
            }
    }

    public void FrontHorseStep()
    {
        // FrontHorseStep and BackHorseStep only forward to Player.
        RalroRoSingleton<Player>.Instance.FrontHorseStep();
    }
    public void BackHorseStep()
    {
        RalroRoSingleton<Player>.Instance.BackHorseStep();
    }
    public void PrintPlayigAnimations()
    {
        String anims = String.Empty;
        foreach (AnimationState animationState in cachedAnimation)
        {
            anims += cachedAnimation.IsPlaying(animationState.name) ? animationState.name + " / " : String.Empty;
        }
    }

    public void HorseIdleEatingStart()
    {
        AudioManager.Assets_Sounds_SoundSFX_PlayerIdle_SFX_Player_Idle_LP_wav.Sync(1.4f);
    }

    public void HelmetShut()
    {
        RalroRoSingleton<Player>.Instance.Helmet.OnPlayerHelmetShut();
    }
}
