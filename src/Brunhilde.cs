/*
 * Runs a flying boss fight. On level start it plays the intro and begins a turn, in which a chain
 * of delayed Drop calls throws growing volleys, first of ground pumpkins and then of flying ones,
 * until the boss turns vulnerable. Each frame, the position eases toward a target that is offset
 * from the player and chosen by the current state. A touch while vulnerable costs one shared boss
 * life and restarts the turn. The last life sends her flying away, spawns the mage on the ground
 * below and kills the element. Throw is reached through the animation controller.
 */
using RalroRo;
using UnityEngine;
using System.Collections;

public class Brunhilde : BaseBoss
{
    public GameObject StaticPumpkin;
    public GameObject FlyingPumpkin;
    public BrunhildeAnimationController BHAnimationController;
    public Transform PumpkinNode;

    private int throwCount;
    private int sequenceCount;

    private enum PumpkinType
    {
        Static,
        Flying
    }

    private PumpkinType CurrentPumpkinType;

    private BrunhildeState currentState;
    private Vector2 targetPosition;
    private Vector2 FlyingPos;
    private Vector2 FlyAwayPos = new Vector2(23f, 5f);

    private static Vector2 ThrowingPos = new Vector2(15f, 8f);

    private static Vector2 VulnerablePos = new Vector2(23f, 5f);

    public ParticleSystem HitParticle;
    public ParticleSystem FinalHitParticle;
    public Sprite Icon;

    private Vector3Ref positionInternal;
    public GameObject Mage;
    public float MageAdditionalX = 0f;

    private RaycastHit2D mageRayCastHit;

    public Vector2 WarningFlagPosition;

    public float PulseInterval;

    private bool waitForHit;

    public override bool CanReceiveMagicBlast
    {
        get { return false; }
    }

    public override bool IsGoldNuggetEffective
    {
        get { return false; }
    }

    public override void Precache()
    {
        base.Precache();
        TileMapPool.PreloadElement(FlyingPumpkin, 3);
        TileMapPool.PreloadElement(StaticPumpkin, 3);
    }

    public void Update()
    {
        Fly();
    }

    void Fly()
    {
        // While throwing, the target wobbles: x sweeps between -2 and +2 and y between 0 and 2
        // over time.
        var targetP = currentState == BrunhildeState.Throwing
            ? targetPosition.Add(Mathf.PingPong(Time.time*3, 4) - 2, Mathf.PingPong(Time.time, 2))
            : targetPosition;

        // The target is relative to the player's position, so the boss keeps pace as the player
        // moves.
        cachedTransform.position = positionInternal.Lerp(targetP + Player.GetPosition(), Time.deltaTime);
    }

    void SwitchState(BrunhildeState st)
    {
        currentState = st;

        switch (st)
        {
            case BrunhildeState.Throwing:
                targetPosition = ThrowingPos;
                break;
            case BrunhildeState.Vulnerable:
                targetPosition = VulnerablePos;
                // The flag is hidden before Pulse fades it in, and waitForHit keeps Pulse cycling.
                WarningFlag.color = WarningFlag.color.SetAlpha(0);
                waitForHit = true;
                StartCoroutine("Pulse");
                break;
            case BrunhildeState.FlyAway:
                targetPosition = FlyAwayPos;
                StartCoroutine(FlyAway());
                CancelInvoke("SetGroundY");
                break;
        }
    }

    IEnumerator FlyAway()
    {
        float t = 0;
        while (t < 10)
        {
            // Scales the player-relative target by about (1 + dt/1.7) each frame for ten seconds,
            // so it grows exponentially, roughly e^(10/1.7), or several hundred times, in all.
            targetPosition *= Time.deltaTime/1.7f + 1;
            t += Time.deltaTime;
            yield return null;
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);

        CancelInvoke("SetGroundY");
        BossHealthBar.Instance.Icon.sprite = Icon;

        // Removing before adding keeps a pooled boss that is reset more than once subscribed a
        // single time.
        RalroRoSingleton<GameControl>.Instance.LevelStart -= OnLevelStart;
        RalroRoSingleton<GameControl>.Instance.LevelStart += OnLevelStart;

        // Easing starts from where the element was placed.
        positionInternal = cachedTransform.position;
        waitForHit = false;
        WarningFlag.transform.localPosition = WarningFlag.transform.localPosition.SetXY(WarningFlagPosition);
        WarningFlag.color = WarningFlag.color.SetAlpha(0);
        WarningFlag.gameObject.SetActive(true);

        BHAnimationController.Fly();
    }

    public void OnLevelStart()
    {
        PlayIntro();
        SetVisible();
        StartTurn();
        AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_Boom_LP_wav.Play(cachedTransform);
    }

    public override void RalroRoOnBecameInvisible()
    {
    }

    public override void OnIntroStart()
    {
        base.OnIntroStart();
        BHAnimationController.Laugh();
        InvokeAction(() => { AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_CrazyGiggle_01_wav.Play(); }, 1f);
    }

    public void StartThrow()
    {
        BHAnimationController.StartThrow();
        // Giggles on about half of the throws.
        if (Random.value > 0.5)
        {
            AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_CrazyGiggle_01_wav.Play();
        }
    }

    public void Throw()
    {
        // Each pumpkin gets its index, which its Setup uses to add speed so that a volley spreads
        // out.
        for (int i = 0; i < throwCount; i++)
        {
            if (CurrentPumpkinType == PumpkinType.Static)
            {
                var res = TileMapPool.InstantiateElement(StaticPumpkin, PumpkinNode.position, Vector3.zero, null);
                // Random gravity applies once sequenceCount, as read when Throw runs, exceeds 3.
                res.Object.GetComponent<BrunhildeStaticPumpkin>().Setup(i, sequenceCount > 3);
            }
            else
            {
                var res = TileMapPool.InstantiateElement(FlyingPumpkin, PumpkinNode.position, Vector3.zero, null);
                res.Object.GetComponent<BrunhildeFlyingPumpkin>().Setup(i);
            }
        }

        AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_Throw_wav.Play();
        // The next Drop is chained only while still throwing, so becoming vulnerable or flying
        // away ends the chain.
        if (currentState == BrunhildeState.Throwing)
            Invoke("Drop", 1f);
    }

    void Laught()
    {
        BHAnimationController.Laugh();
        AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_CrazyGiggle_01_wav.Play();
    }

    void StartTurn()
    {
        // Cancelling a pending turn stops a second turn from starting when a hit lands during the
        // vulnerable window.
        CancelInvoke("StartTurn");
        waitForHit = false;

        // The first drop comes 5 s into the turn; each later one follows a throw by one second.
        Invoke("Drop", 5f);

        sequenceCount = 0;
        throwCount = 0;

        SwitchState(BrunhildeState.Throwing);
    }

    void Drop()
    {
        // Trace by sequenceCount: drops 0–2 set 1, 2 and 3 static pumpkins; drop 3 resets to 2;
        // drops 4–5 set 3 and 4; drop 6 switches to 1 flying; drops 7–8 set 2 and 3; drop 9 makes
        // her vulnerable and schedules the next turn in 5 s.
        if (sequenceCount < 3)
        {
            StartThrow();
            throwCount++;
            CurrentPumpkinType = PumpkinType.Static;
        }
        else if (sequenceCount == 3)
        {
            throwCount = 2;
            StartThrow();
        }
        else if (sequenceCount < 6)
        {
            throwCount++;
            StartThrow();
        }
        else if (sequenceCount == 6)
        {
            CurrentPumpkinType = PumpkinType.Flying;
            throwCount = 1;

            StartThrow();
        }
        else if (sequenceCount < 9)
        {
            throwCount++;
            StartThrow();
        }
        else
        {
            SwitchState(BrunhildeState.Vulnerable);

            Invoke("StartTurn", 5f);
        }

        sequenceCount++;
    }

    public void OnTriggerEnter2D()
    {
        // Touches outside the vulnerable window do nothing.
        if (currentState != BrunhildeState.Vulnerable)
            return;

        // The Lives setter also updates the health bar.
        Lives--;

        if (Lives > 0)
        {
            // Restarting the turn clears waitForHit, which stops Pulse, and returns her to
            // throwing.
            StartTurn();
            BHAnimationController.Pain();
            AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Impact_Broomhilda_Cat_wav.Play();
            HitParticle.Play();
        }
        else
        {
            FinalHitParticle.Play();
            BHAnimationController.Spin();
            AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Death_Broomhilda_Finale_wav.Play();
            AudioManager.Assets_Sounds_SoundSFX_Enviroment_Claps_SFX_BigWin_Wizardx3_wav.Play();
            AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_Boom_LP_wav.Stop(cachedTransform);

            SwitchState(BrunhildeState.FlyAway);
            waitForHit = false;

            // Drops the turn that was scheduled when she became vulnerable.
            CancelInvoke("StartTurn");
            DrawMage();
            Die(false, true, true);
        }
    }

    public void DrawMage()
    {
        // Casts straight down against the ground to place the mage on it.
        mageRayCastHit = Physics2D.Raycast(cachedTransform.position.AddX(MageAdditionalX), new Vector2(0, -1), float.PositiveInfinity, Layers.GROUND_LAYERMASK);
        TileMapPool.InstantiateElement(Mage, mageRayCastHit.point, Vector3.zero, null);
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();
        SwitchState(BrunhildeState.FlyAway);
        CancelInvoke("StartTurn");
        // Also cuts the Drop chain so no further volleys are thrown.
        CancelInvoke("Drop");
    }

    IEnumerator Pulse()
    {
        // One fade in and out takes PulseInterval; for example, 1 s gives 0.5 s up and 0.5 s down.
        // waitForHit is checked only between full cycles, so a hit finishes the current cycle
        // first.
        float delay = PulseInterval/2;
        float delta = 0;
        while (waitForHit)
        {
            while (delta < delay)
            {
                WarningFlag.color = WarningFlag.color.SetAlpha(delta / delay);
                delta += Time.deltaTime;
                yield return null;
            }
            while (delta > 0)
            {
                WarningFlag.color = WarningFlag.color.SetAlpha(delta / delay);
                delta -= Time.deltaTime;
                yield return null;
            }
            WarningFlag.color = WarningFlag.color.SetAlpha(0);
        }
    }

    private enum BrunhildeState
    {
        Throwing,
        Vulnerable,
        FlyAway
    }
}
