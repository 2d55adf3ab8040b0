using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//This class is for the crappy new boss
public class DragonBossFront : BaseBoss
{
    public Sprite HealthBarIcon;
    public Vector2 FireBallPosition;    //position for shooting
    public Vector2 HitPosition;         //position for being hit
    public Vector2 FlyAwayPosition;     //when the dragon flies back
    public Vector3 BackgroundPosition;  //the dragon will be in background for a bit while the player moves forward 
    public Vector2 WarningFlagPosition; //the flag follows the hit position but it has to be offsetted for the glyph pulsing 
    public int AttackCount;             //how many fireballs to spawn ( would change to waves if the first idea was good )
    public float WaitBeforeAttack; 
    public float WaitBeforeHit;
    public float WaitToBeHit;           //time the flag stays there
    public float WaitBeforeFlyAway;     //after the player hits the boss
    public float WaitBeforeStateChange; //when the boss fliesaway, this is the time the boss stays there
    public Vector2 WaitBeforeEachAttack;//time between fireballs attack
    public float PulseInterval;         //time that glyph half is pulsed
    public GameObject FireBall;         //the fireball that the dragon shoots 
    public Transform FireBallRoot;      //fireball tip for better positing the fireball
    private Vector3 m_Position;         
    private float dampDelta;            //a delta for the smoothdamp, controlling the damp
    private Vector3 dampVelocity;       //it needs a velovity reference but it wont be used again
    private bool waitForHit = false;
    private bool hit = false;

    //called when the side flips
    public GameObject FrontGameObject;  //front part that has the sword
    public GameObject BackGameObject;   //back part that doesnt have sword and has the mage
    public Animation FrontAnimation;    //animation of the front
    public Animation BackAnimation;     //animation of the backs
    bool isFront = true;
    bool canFly = false;
    Animation currentAnimation { get { return isFront ? FrontAnimation : BackAnimation; } }

    #region Waves
    public int[] AttackIndexes; //attack waves 
    #endregion
    #region RoarAndBackgroundWaves
    public int[] BackgroundIndexes; //the indexes for background waves that the dragon will randomly choose between
    #endregion
    public int[] MageIndexes; //what to show up when the dragon is dead
    float BackgroundDistance;               //the x distance that the progression will be halted
    int BackgroundRandomPhasesIndex = 0;    //the index that is used for determining the x distance of the upcoming roar
    int[] BackgroundRandomPhases = new int[2]; //the random values 

    public override bool CanReceiveMagicBlast
    {
        get
        {
            return false;
        }
    }

    public override bool  CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }

    #region State Functions
    public static DragonBossFront Instance;

    //states controlling different methods and different position references
    enum States
    {
        BackGround,     //dragon is in the background doing nothing basically
        FlyAway,        //flying away and preparing to the background
        Attacking,      //when it is attacking ( in fron of the camera )
        Vulnerable,     //when it is open to hit
        WaitForPhaseChange, //span room, the dragon will show up before a phase. so may use this later
        Dead
    }

    States m_currentState;
    States currentState
    {
        get
        {
            return m_currentState;
        }
        set
        {
            m_currentState = value;
        }
    }
    //those two are offsetters for the state position references
    float AheadPosition = 0; //used when the dragon needs to be in front of the camera
    float BackgroundPositionOffset = 0; //this is used when there is a change between the phases
    float BackgroundMultiplier = 0; //this value is to make the dragon move so it doesnt look strange when a scene changes
    float BackgroundStartingPosition;//cached starting position

    /// <summary>
    /// Resets the pooled boss for a fresh run or a restart. The OnPhaseChanged handler is removed
    /// before it is added so repeated resets never leave it subscribed twice.
    /// </summary>
    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        StopAllCoroutines();
        CancelInvoke();
        m_Position = cachedTransform.position;
        RalroRoSingleton<BossHealthBar>.Instance.Icon.sprite = HealthBarIcon;
        waitForHit = false;
        followObject = false;
        hit = false;
        canFly = true;
        isFront = true;
        Instance = this;
        canAttack = true;
        GameControl.CurrentMap.Activator.OnPhaseChanged -= OnPhaseChanged;
        GameControl.CurrentMap.Activator.OnPhaseChanged += OnPhaseChanged;
        GameControl.CurrentMap.Activator.OverrideNextPhase = null;
        AheadPosition = 0;
        checkBackgroundPhase = false;
        WarningFlag.color = WarningFlag.color.SetAlpha(0);
        // With an intro the boss starts attacking. Otherwise it resumes from the stored state: a
        // front state resumes the attack, and any other state goes back to flying away.
        if (needIntro) SetAttackStateVariables();
        else
        {
            // No lives left means the boss was already beaten, so it is despawned and only the
            // mage is placed.
            if (Lives == 0)
            {
                TileMapPool.Despawn(cachedGameObject);
                DrawMage();
                return;
            }
            if (currentState == States.Attacking || currentState == States.Vulnerable)
                SetAttackStateVariables();
            else
            {
                SetFrontState();
                SetFlyAwayStateVariables();
            }
        }
        
    }

    /// <summary>
    /// Shows the front model and restores a damp time of 1 for SmoothDamp.
    /// </summary>
    public void SetFrontState()
    {
        dampDelta = 1f;
        isFront = true;
        FrontGameObject.SetActive(true);
        BackGameObject.SetActive(false);
        currentAnimation.PlayQueued("fly");
    }

    public void SetAttackStateVariables()
    {
        currentState = States.Attacking;
        GameControl.CurrentMap.Activator.OverrideNextPhase = OverrideNextPhase;
        // Z is set back to 0 so the dragon leaves the background depth and comes in front.
        Vector3Extension.SetZLocal(ref m_Position, 0);
        SetFrontState();
    }

    public void SetHitStateVariables()
    {
        currentState = States.Vulnerable;
        currentAnimation.CrossFade("breath");
        WarningFlag.color = WarningFlag.color.SetAlpha(0);
        WarningFlag.gameObject.SetActive(true);
        waitForHit = true;
        // Started by name so that code using the name can stop it.
        StartCoroutine("Pulse");
        hit = false;
    }

    public override bool CanShowWeakness
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Fades the warning flag up over half of PulseInterval and back down over the other half,
    /// repeating while waitForHit is true. With PulseInterval 1, each fade takes 0.5s. The flag
    /// only follows the fireball root while this runs.
    /// </summary>
    IEnumerator Pulse()
    {
        float delay = PulseInterval / 2f;
        float delta = 0;
        followObject = true;
        while (waitForHit)
        {
            while (delta < delay)
            {
                WarningFlag.color = WarningFlag.color.SetAlpha(delta/delay);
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
        followObject = false;
    }

    public void SetFlyAwayStateVariables()
    {
        currentState = States.FlyAway;
        waitForHit = false;
    }

    //the boss will be in back either form background, front or pre-defined positions
    Vector3 TargetPosition
    {
        get
        {
            switch (currentState)
            {
                case States.Attacking:
                    return FireBallPosition.AddX(AheadPosition);
                case States.Vulnerable:
                    return HitPosition.AddX(AheadPosition);
                case States.FlyAway:
                case States.WaitForPhaseChange:
                    return FlyAwayPosition.AddX(AheadPosition);
                case States.BackGround:
                    return BackgroundPosition.AddX(BackgroundPositionOffset + AheadPosition);
                default:
                    break;
            }
            return Vector2.zero;
        }
    }

    //will be called every frame, calculates the target position with the help of the state variables
    //and does smoothdamps to it
    public void Update()
    {
        if (canFly)
        {
            // The target is given relative to the player, so the dragon keeps pace as the player
            // runs.
            m_Position = Vector3Extension.SmoothDamp(m_Position, TargetPosition.Add(Player.GetPosition()), ref dampVelocity, dampDelta);
            cachedTransform.position = m_Position;
            switch (currentState)
            {
                case States.BackGround:
                    // In the background the offset grows from 0 to BackgroundMultiplier as the
                    // player covers BackgroundDistance. InverseLerp clamps the fraction to 0..1.
                    // With a distance of 100 and the player 50 past the start, the offset is half
                    // of BackgroundMultiplier.
                    BackgroundPositionOffset = Mathf.InverseLerp(0, BackgroundDistance, RalroRoSingleton<Player>.Instance.cachedTransform.position.x- BackgroundStartingPosition) * BackgroundMultiplier + AheadPosition;
                    break;
                default:
                    break;
            }
        }
        if (followObject)
            WarningFlag.transform.position = FireBallRoot.transform.position.Add(WarningFlagPosition);
    }

    bool followObject = false;
    #endregion


    /// <summary>
    /// Left empty so the boss is not handled when it leaves the screen.
    /// </summary>
    public override void RalroRoOnBecameInvisible()
    {
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        PlayIntro();
    }

    /// <summary>
    /// Switches to the back model. The dragon waits off screen until the next phase change moves it
    /// into BackGround.
    /// </summary>
    private void ChangeStateToBack()
    {
        InvokeIfExists("OnDisableParticles");
        isFront = false;
        // Gives 1.2 camera widths at the background depth, so the back dragon travels a bit more
        // than a screen across the roar phases.
        BackgroundMultiplier = MainCamera.WidthAtZ(BackgroundPosition.z) * 1.2f;
        currentState = States.WaitForPhaseChange;
        FrontGameObject.SetActive(false);
        BackGameObject.SetActive(true);
        GetRoaringPhases();
        // The count restarts so OnPhaseChanged steps through its three cases from the beginning.
        phasesCount = 0;
        checkBackgroundPhase = true;
        currentAnimation.PlayQueued("fly");
        GameControl.CurrentMap.Activator.OverrideNextPhase = OverrideNextPhase;
    }

    private void ChangeStateToFront()
    {
        SetAttackStateVariables();
        Invoke("Attack", 1);
        InvokeIfExists("OnEnableParticles");
    }

    /// <summary>
    /// Called by the activator to choose the next phase. Vulnerable and FlyAway keep the index the
    /// activator proposed.
    /// </summary>
    private int OverrideNextPhase(int oldIndex, int currentIndex)
    {
        if (currentState == States.Attacking)
        {
            currentIndex = AttackIndexes.Random();
        }
        else if (currentState == States.BackGround || currentState == States.WaitForPhaseChange)
        {
            // Uses whichever of the two picked roar phases is current. OnPhaseChanged advances
            // this index.
            currentIndex = BackgroundRandomPhases[BackgroundRandomPhasesIndex];
        }
        else if(currentState == States.Dead)
        {
            currentIndex = MageIndexes.Random();
        }
        return currentIndex;
    }


    //when the map starts, the dragon starts below the ground and raises, so this animation needs to be played and the
    //roar sound needs to be made
    public override void OnIntroStart()
    {
        base.OnIntroStart();
        currentAnimation.CrossFade("ordit_event");
        currentAnimation.CrossFadeQueued("fly");
        InvokeAction(()=>AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarIntro_wav.Play(), 1f);
    }

    public override void OnIntroEnd(bool IntroPlayed = true)
    {
        base.OnIntroEnd(IntroPlayed);
        if (!IntroPlayed)
            AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Snarl_01_wav.Play();

        if (IntroPlayed)
        {
            Attack();
        }
        else if (currentState == States.Attacking || currentState == States.Vulnerable)
        {
            Attack();
        }
        else
        {
            currentAnimation.CrossFade("ordit_event");
            currentAnimation.CrossFadeQueued("fly");
            Invoke("ChangeStateToBack", WaitBeforeStateChange);
        }
    }

    //two different invokes due to the fact that the first idea was different but the new idea required to it too
    public void Attack()
    {
        StartCoroutine(AttackEnumerator()); //wait before attack so it tales less time
    }

    /// <summary>
    /// Plays the fireball animation AttackCount times. Each shot waits until the player is grounded
    /// and attacks are allowed, then the dragon opens up for hits. With AttackCount 0 it goes
    /// straight to the hit stage.
    /// </summary>
    IEnumerator AttackEnumerator()
    {
        int c = 0;
        yield return new WaitForSeconds(WaitBeforeAttack);
        while (c < AttackCount)
        {
            currentAnimation.CrossFade("fireball");
            currentAnimation.CrossFadeQueued("fly", 1);
            AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_FireSpit_wav.Play();
            c++;
            // There is no wait after the last fireball, so the hit stage follows without a gap.
            if (c < AttackCount)
                yield return new WaitForSeconds(WaitBeforeEachAttack.Random()); //time between each attack
            while (!RalroRoSingleton<Player>.Instance.characterController2D.isGrounded) yield return null;
            while (!canAttack) yield return null;
        }
        StartHit();
          //stage for the player to hit him
    }

    //Animation Event that spawns the fireball
    public void Fireball()
    {
        // The fireball itself comes from the animation event, offset by (-1,-1) from the root.
        ObjectPool.Instantiate(FireBall, FireBallRoot.position.Add(-1, -1));
    }

    public void StartHit()
    {
        StartCoroutine("HitEnumerator");
    }

    //when there needs to be a distance between the hit function and attack function, meaning that the dragon will
    //be open to hit a little longer
    IEnumerator HitEnumerator()
    {
        yield return new WaitForSeconds(WaitBeforeHit);
        SetHitStateVariables();
        yield return new WaitForSeconds(WaitToBeHit);
        FlyAway();
    }

    //when the player sends a potion or hits the dragon directly
    public override bool OnHit()
    {
        // Takes at most one hit per vulnerable window. The hit flag is cleared again only when a
        // new window opens.
        if (!hit && waitForHit)
        {
            Lives--; //dragon takes the damage
            // Stopped by name because it was started by name. Otherwise FlyAway would run a second
            // time.
            StopCoroutine("HitEnumerator"); //but no need for going into hit state again
            AudioManager.Assets_Sounds_SoundSFX_Impact_Animal_SFX_Impact_Animal_01_wav.Play();
            if (Lives > 0)
            {
                currentAnimation.CrossFade("hit");
                AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_PainRoar_01_wav.Play();
                currentAnimation.CrossFadeQueued("fly", 0.6f);
                currentState = States.FlyAway;
                Invoke("FlyAway", WaitBeforeFlyAway);
            }
            else
            {
                currentState = States.Dead;
                // The activator is told to pick the mage phases after death.
                GameControl.CurrentMap.Activator.OverrideNextPhase = OverrideNextPhase;
                canFly = false;
                waitForHit = false;
                cachedTransform.position = cachedTransform.position.SetYZ(DeathDistance.y, DeathDistance.z);
                GameManager.BulletTime(DeathBulletFadeScale, 1, DeathBulletTime);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Death_Dragon_wav.PlayOverLay(0.3f); 
                currentAnimation.CrossFade("death");
                // The mage appears once the death animation has finished.
                InvokeAction(()=>DrawMage(), currentAnimation["death"].length, "dragonbossdelay", false);
                Die(false, true, true);
            }
            hit = true;
            return true;
        }
        return false;
    }

    public float MagePosition; //offsetter for the mage position
    public GameObject MageObject; //the offsetter object
    public void DrawMage()
    {
        //raycast ground 
        var hit = Physics2D.Raycast(Player.GetPosition().Add(MagePosition, 10), new Vector2(0, -1), float.PositiveInfinity, Layers.GROUND_LAYERMASK);
        if (hit.collider != null)
        {
            TileMapPool.InstantiateElement(MageObject, hit.point, Vector3.zero, null);
        }
        else GameControl.CurrentMap.NextPhase(-1);
    }

    public void FlyAway()
    {
        SetFlyAwayStateVariables();
        Invoke("ChangeStateToBack", WaitBeforeStateChange);
    }

    //finds two random phases to represent the background
    public void GetRoaringPhases()
    {
        BackgroundDistance = 0;
        int phaseindex = Random.Range(0, BackgroundIndexes.Length);
        BackgroundRandomPhasesIndex = 0;
        BackgroundRandomPhases[0] = BackgroundIndexes[phaseindex];
        BackgroundRandomPhases[1] = BackgroundIndexes[RalroRo.Helpers.MathfHelper.RandomExclude(0, BackgroundIndexes.Length, phaseindex)];
        BackgroundDistance += GameControl.CurrentMap.Phases[BackgroundRandomPhases[0]].Distance.x;
        BackgroundDistance += GameControl.CurrentMap.Phases[BackgroundRandomPhases[1]].Distance.x;
    }

    //the player moves forward in the map while the dragon isnt there
    //then dragon tries to preceed a little, creating the effect that it is chasing you - only the back
    //part now, so the distance between the roars will also work similar to the upper one but 
    //way more distant first

    bool checkBackgroundPhase; //used for the next phase changing
    int phasesCount; //how many times the phase changed
    public override void OnFree()
    {
        base.OnFree();
        GameControl.CurrentMap.Activator.OverrideNextPhase = null;
        GameControl.CurrentMap.Activator.OnPhaseChanged -= OnPhaseChanged;

    }
    /// <summary>
    /// Only counts while a background stretch is running. On the first change the dragon moves to
    /// the background, 50 units behind the player. On the second, an attack phase is forced. On the
    /// third, the dragon comes back to the front.
    /// </summary>
    void OnPhaseChanged(int prev, int currentPhase, Phase phase)
    {
        if(checkBackgroundPhase)
        {
            phasesCount ++;
            BackgroundRandomPhasesIndex++;
            switch(phasesCount)
            {
                case 1:
                    currentState = States.BackGround;
                    BackgroundStartingPosition = RalroRoSingleton<Player>.Instance.cachedTransform.position.x;
                    // The dragon is put 50 units behind the player, so it enters the background
                    // from behind.
                    m_Position = m_Position.SetX(RalroRoSingleton<Player>.Instance.cachedTransform.position.x - 50f);
                    Vector3Extension.SetZLocal(ref m_Position, BackgroundPosition.z);
                    break;
                case 2:
                    GameControl.CurrentMap.Activator.OverrideNextPhase = null;
                    GameControl.CurrentMap.Activator.NextPhase(AttackIndexes.Random());
                    break;
                case 3:
                    checkBackgroundPhase = false;
                        Invoke("ChangeStateToFront", WaitBeforeStateChange);
                    break;
            }
        }
    }

    //when the level ends, the dragon slowly goes away
    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();
        CancelInvoke();
        StopAllCoroutines();
        // The sign chooses which direction the dragon drifts. The offset grows linearly to 60
        // units over 3 seconds: about 30 units at t=1.5.
        var sign = currentState == States.FlyAway ? -1 : 1;
        float a = 3f;
        GameManager.FrameEnumerator(3f, (t)=>AheadPosition = sign * (60f * (t / a)));
    }

    //Animation Event for the roar
    public void Roar()
    {
        currentAnimation.CrossFade("ordit_event");
        currentAnimation.CrossFadeQueued("fly");
        AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarShort_wav.Play();
    }

    //Animation Event for the roar
    public void FallDerbises()
    {
        MainCamera.Shake(1f, .2f, 0.5f, 0.1f);
        // Ten random debris pieces spawn just above the top of the camera.
        for (int i = 0; i < 10; i++)
        {
            var v = MainCamera.RandomAtTop(0,1).AddY(Random.value);
            TileMapPool.InstantiateElement(Derbises.Random(), v, Vector3.zero, null);
        }
    }
    public GameObject[] Derbises; //derbises that will fall from the top of the camera
    public Vector3 DeathDistance;   //position for the boss's death 
    public float DeathBulletTime; //how long the time will be durable while the boss is dying
    public float DeathBulletFadeScale; //speed multiplier
    [RegisterEventMethod]
    public void CanAttack(bool canDragonAttack)
    {
        // Registered as an event, so level content can pause the fireball loop.
        canAttack = canDragonAttack;
    }
    bool canAttack = true;

}
