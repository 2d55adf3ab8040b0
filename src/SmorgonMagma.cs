/*
 * Runs a boss that charges ahead of the player through a small state machine. After RalroRoReset
 * it idles; once the level starts, CheckForRightPosition polls until the player comes within 10
 * units. StartRunning then rears the boss up in Wait, and Run begins the chase. FixedUpdate steers
 * velocity by state: Run keeps the boss ForwardDistance ahead, Pain lets it drift back, and Die
 * pulls it steadily further ahead until it despawns. Each trigger hit costs a life through Pain,
 * and OverrideNextPhase picks the next map phase from the lives left.
 */
using RalroRo;
using UnityEngine;

public class SmorgonMagma : BaseBoss
{
    private const int StartLives = 4;

    public enum SmorgonState
    {
        Idle,
        Run,
        Pain,
        Die,
        Wait
    }

    public override int GetStartLives()
    {
        return StartLives;
    }

    /// <summary>
    /// Target lead over the player's x: 25 after reset, and it grows in the Die state.
    /// </summary>
    private float ForwardDistance;

    public Transform Head;

    public Animation SmorgonAnimation;
    /// <summary>
    /// The clip whose speed FixedUpdate ties to horizontal velocity.
    /// </summary>
    private AnimationState RunState;

    private int LastHorseStepIndex;

    public bool isAlive = true;

    public Sprite Icon;

    private SmorgonState smorgonState;
    #region Position
    private Vector3 positionInternal;
    #endregion

    public void FixedUpdate()
    {
        float xPosition = RalroRoSingleton<Player>.Instance.cachedTransform.position.x;

        positionInternal = cachedTransform.position;

        switch (smorgonState)
        {
            case SmorgonState.Run:

                // Example: boss at x 0, player at 0, lead 25 and a 0.02 s step give target 0.5 and
                // velocity 0.5 / 0.02 = 25.
                float target = Mathf.Lerp(positionInternal.x, xPosition + ForwardDistance, Time.deltaTime);
                cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetX((target - positionInternal.x) / Time.fixedDeltaTime);

                break;

            case SmorgonState.Pain:

                // Once the player is more than 32 units ahead, the boss resumes the chase; on its
                // last life it runs off in Die instead.
                if (xPosition - 32f > cachedTransform.position.x)
                {
                    if (Lives > 1)
                    {
                        Run();
                    }
                    else
                    {
                        RunState = SmorgonAnimation.CrossFadeQueued("run");
                        smorgonState = SmorgonState.Die;
                    }
                }

                // Velocity shrinks by (1 - fixedDeltaTime) each step, so the boss slows while
                // hurt.
                cachedRigidbody2D.velocity = cachedRigidbody2D.velocity * (1 - Time.fixedDeltaTime);

                break;
            case SmorgonState.Die:

                float targetX = Mathf.Lerp(positionInternal.x, xPosition + ForwardDistance, Time.deltaTime);
                cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetX((targetX - positionInternal.x) / Time.fixedDeltaTime);
                // The lead grows 13 units per second, so the boss speeds away until it is 80 units
                // ahead and is despawned.
                ForwardDistance += Time.deltaTime * 13f;

                if (cachedTransform.position.x > xPosition + 80f)
                {
                    TileMapPool.Despawn(cachedGameObject);
                }

                break;
        }

        // For example, a velocity of 25 at a 0.02 s step gives a clip speed of 1.5.
        RunState.speed = cachedRigidbody2D.velocity.x * Time.deltaTime * 3f;
    }

    public override void OnFree()
    {
        base.OnFree();
        // Clears the phase override hook set in RalroRoReset.
        GameControl.CurrentMap.Activator.OverrideNextPhase = null;
    }

    void Idle()
    {
        SmorgonAnimation.Play("idle");
        smorgonState = SmorgonState.Idle;
    }

    void StartRunning()
    {
        PlayIntro(Head);

        SmorgonAnimation.CrossFade("agas");
        smorgonState = SmorgonState.Wait;
        AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_HorseNeigh_Smorgan_wav.Play();

        // Run starts 0.3 s before the rearing clip ends.
        Invoke("Run", SmorgonAnimation["agas"].length - 0.3f);
    }

    /// <summary>
    /// With more than one life left the boss chases; with one or fewer it goes straight to Die.
    /// </summary>
    void Run()
    {
        if (Lives > 1)
        {
            smorgonState = SmorgonState.Run;
        }
        else
        {
            smorgonState = SmorgonState.Die;
        }

        SmorgonAnimation.CrossFade("run");
        RunState = SmorgonAnimation["run"];
    }

    void Pain()
    {
        // Hits during Pain are ignored, so each stumble costs exactly one life.
        if (smorgonState != SmorgonState.Pain)
        {
            Lives--;

            SmorgonAnimation.CrossFade("death");

            AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav.Play();
            AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_HorseNeigh_Smorgan_wav.Play();
            AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_Shout_01_wav.Play();

            smorgonState = SmorgonState.Pain;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Any trigger except the BossSignal object counts as a hit.
        if (col.name != "BossSignal")
        {
            Pain();
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);

        ForwardDistance = 25;
        SetVisible();
        Idle();
        StopAllCoroutines();

        RunState = SmorgonAnimation["run"];

        BossHealthBar.Instance.Icon.sprite = Icon;

        GameControl.CurrentMap.Activator.OverrideNextPhase = OverrideNextPhase;
        // Removing each handler before adding it keeps one subscription when a pooled instance is
        // reset again.
        GameControl.CurrentMap.Activator.OnPhaseChanged -= OnPhaseChanged;
        GameControl.CurrentMap.Activator.OnPhaseChanged += OnPhaseChanged;

        RalroRoSingleton<GameControl>.Instance.LevelStart -= OnLevelStart;
        RalroRoSingleton<GameControl>.Instance.LevelStart += OnLevelStart;
        #region Position
        positionInternal = cachedTransform.position;
        #endregion
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        DisableMovementController();
    }

    public void OnLevelStart()
    {
        // Only an idle boss starts polling; the poll runs every 0.05 s after a 0.1 s delay.
        if (smorgonState == SmorgonState.Idle)
        {
            InvokeRepeating("CheckForRightPosition", 0.1f, 0.05f);
        }
    }

    void CheckForRightPosition()
    {
        // Fires once the player is past a point 10 units before the boss, then stops polling.
        if (Player.Instance.cachedTransform.position.x > positionInternal.x - 10f)
        {
            CancelInvoke("CheckForRightPosition");

            StartRunning();
        }
    }

    public override void OnForceStart()
    {
    }

    void OnPhaseChanged(int previousIndex, int currentIndex, Phase arg2)
    {
        MovementController mc;

        // Paths are shifted only when a spline controller is present.
        if (AdditionalMovementControllers.TryGetValue(typeof(SplineMovementController), out mc))
        {
            // Gap between the old phase's end and the new phase's start. For example, end 100 and
            // start 130 give 30, which moves every path point 30 units left.
            float diff = GameControl.CurrentMap.Phases[currentIndex].StartPoint.x - GameControl.CurrentMap.Phases[previousIndex].EndPoint.x;

            MovementModifiers.ForEach(p =>
            {
                for (int i = 0, len = p.Path.Length; i < len; i++)
                {
                    p.Path[i] = p.Path[i].AddX(-diff);
                }
            });
        }
    }

    int OverrideNextPhase(int oldIndex, int currentIndex)
    {
        // Maps lives left to a phase index: 4 gives 1, 3 gives 2, 2 gives 4, 1 gives 3; any other
        // count keeps currentIndex.
        if (Lives == 4)
        {
            return 1;
        }
        if (Lives == 3)
        {
            return 2;
        }
        if (Lives == 2)
        {
            return 4;
        }
        if (Lives == 1)
        {
            return 3;
        }

        return currentIndex;
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();

        // Wait has no case in FixedUpdate, so velocity is no longer set there.
        smorgonState = SmorgonState.Wait;

        SmorgonAnimation.CrossFade("agas");
        SmorgonAnimation.CrossFadeQueued("idle");

        // Laughs once the rearing clip has played; idle is queued after that clip.
        Invoke("LaughOnce", SmorgonAnimation["agas"].length);
    }

    public override void RalroRoOnBecameInvisible()
    {
    }

    void LaughOnce()
    {
        SmorgonAnimation.Blend("laugh");
        AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_EvilLaugh_01_wav.Play();
    }

    [RegisterEventMethod("Current object has Roared")]
    public void LaughSmorgonBoss()
    {
        InvokeIfExists("LaughSmorgonBoss");
        OnLaugh();
    }

    public virtual void OnLaugh()
    {
        LaughOnce();
    }
}
