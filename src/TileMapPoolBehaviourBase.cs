/*
 * Base behaviour for pooled tile-map objects. It resets each spawned instance from a
 * TileMapElement or TileMapGround, drives its visible and invisible cycle, picks and toggles its
 * movement controllers, and serves as the receiver for registered tile-map event methods. The pool
 * calls RalroRoReset first, which leaves every controller disabled. SetVisible then runs the
 * treasure flag, magic blast, gold nugget and warning flag logic and may enable movement.
 * SetInvisible polls once per second until the object falls behind the player, then despawns it.
 * The fields baseScript, movementController, forceDisableMovementController and Status are shared
 * by all these paths, and several passive-skill checks spend one skill charge each time they
 * succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo;
using RalroRo.Extensions;
using RalroRo.Helpers;
using UnityEngine;

///----------------------------------------------------------------------------------
/// Title			:   TileMapPoolBehaviourBase
/// Description     :   provides a base class for behaviour of all objects which can be spawned,
///						acts as a reset class and works with the TileMapEvent class
///----------------------------------------------------------------------------------
public class TileMapPoolBehaviourBase : RalroRoBehaviour, IWaterEnter, IPlayerCollider
{
    /// <summary>
    /// Layer that MakeObjectPenetrable moves the object to. ResetPenetrable restores cachedLayer
    /// only when the object is still on this layer.
    /// </summary>
    public const int PenetrableLayer = 11;
    
    /// <summary>
    /// Extra wait in seconds after the camera's right edge reaches CenterPoint. Both the gold
    /// nugget and the magic blast coroutines use it before spawning their effect.
    /// </summary>
    public const float MagicBlastAdditionalDelay = 0.15f;
    
    /// <summary>
    /// Set true by RalroRoOnBecameVisible, and set false on becoming invisible and on reset.
    /// SetVisible checks it, so repeated calls run the visible path only once.
    /// </summary>
    protected bool visible = false;
    /// <summary>
    /// Fade time shared by the warning and treasure flags. The fade callback sets alpha to f / 0.7,
    /// so f = 0.35 gives alpha 0.5.
    /// </summary>
    private const float flagFadeDuration = 0.7f;
    /// <summary>
    /// Handle to the running CheckForInvisibility poll. SetVisible and SetInvisible stop it before
    /// starting another, so at most one poll runs per object.
    /// </summary>
    private IEnumerator currentCheckForInvisibility;
    
    internal bool IsVisible { get { return visible; }}

    protected float VisibilityThreshold { get { return MapActivator.playerPosition.x - 25; } }
    
    /// <summary>
    /// Backing store for the lazily fetched component array.
    /// </summary>
    private ITileMapElementComponent[] m_ITileMapElementComponents;

    /// <summary>
    /// Fetched once through the ??= pattern on first access and reused for every later reset.
    /// Unity's GetComponents returns an empty array rather than null when none exist.
    /// </summary>
    private ITileMapElementComponent[] ITileMapElementComponents
    {
        get
        {
            return m_ITileMapElementComponents ??
                   ( m_ITileMapElementComponents = GetComponents<ITileMapElementComponent>() );
        }
    }

    /// <summary>
    /// Main controller. AssignMovementController replaces it on every reset, and OnWaterEnter may
    /// replace it as well.
    /// </summary>
    protected MovementController movementController;
    /// <summary>
    /// While true, the visible path and CheckForMagicBlast do not re-enable movement.
    /// OnDisableMovementController and the Reposition-on-ground case set it; RalroRoReset and
    /// OnEnableMovementController clear it.
    /// </summary>
    protected bool forceDisableMovementController = false;

    /// <summary>
    /// Source data for this instance. In both reset methods a non-null element takes precedence
    /// over ground.
    /// </summary>
    internal TileMapBaseElement baseScript;
    /// <summary>
    /// Own list copy of baseScript.TMEvents, rebuilt on every reset; null when the source has none.
    /// </summary>
    protected List<TileMapEvent> Events;
    /// <summary>
    /// Movement modifiers with their path points shifted into world space at reset time; null when
    /// the source has none.
    /// </summary>
    protected List<MovementModifier> MovementModifiers;
    /// <summary>
    /// Extra controllers keyed by type. Only SplineMovementController is added here. They survive
    /// pool reuse until OnFree destroys them, so a reset reuses the existing one.
    /// </summary>
    protected Dictionary<Type, MovementController> AdditionalMovementControllers = new Dictionary<Type, MovementController>();

    /// <summary>
    /// Normal after reset, MagicBlast once MagicBlast starts, and GoldNugget after the gold
    /// coroutine finishes.
    /// </summary>
    internal StatusEnum Status;

    /// <summary>
    /// Base coin value that Worth scales by matching DoubleCoin skills.
    /// </summary>
    public int Coin;
    [ID4(BaseType = typeof(CategoryType))]
    public int Category;
    public GloveType GloveType;

    public GroundEffectType GroundType;

    [ID4(BaseType = typeof(AchievementCategoryType))]
    public int AchievementType;

    public DeathType PlayerDeathType = DeathType.Rock;
    
    public WarningFlags WarningFlagType;
    /// <summary>
    /// Spawn hook for subclasses; the base version accepts every element.
    /// </summary>
    public virtual bool isEligibleToSpawn(TileMapElement element)
    {
        return true;
    }
    public OnPlayerCollisionActionEnum WalkEvent;

    protected MovementController MovementController
    {
        get { return movementController; }
        set { movementController = value; }
    }
    
    public virtual void Precache()
    {
        
    }

    ///-----------------------------------------------------------------------
    /// <summary>
    /// Sets invokes RalroRoOnBecameVisible See function for more details
    /// </summary>
    ///-----------------------------------------------------------------------
    public void SetVisible()
    {
        if( IsVisible )
            return ;
        
        if (currentCheckForInvisibility != null)
            StopCoroutine(currentCheckForInvisibility);

        RalroRoOnBecameVisible();
        OnBecameVisible();
    }

    ///-----------------------------------------------------------------------
    /// <summary>
    /// Require for disabling of sprite which is not visible to camera
    /// </summary>
    ///-----------------------------------------------------------------------
    public virtual void SetInvisible()
    {
        if (!cachedGameObject.activeInHierarchy)
            return;
        if (!cachedGameObject.activeSelf)
            return;
        if (currentCheckForInvisibility != null)
            StopCoroutine(currentCheckForInvisibility);
        currentCheckForInvisibility = CheckForInvisibility();
        StartCoroutine(currentCheckForInvisibility);
    }

    /// <summary>
    /// Compares the sum of x and z with the threshold. Example: player at x = 100 gives 75; an
    /// object at x = 70, z = 2 gives 72 &lt; 75, so it is eligible.
    /// </summary>
    protected virtual bool isEligibleToDespawn { get { return VisibilityThreshold > cachedTransform.position.x + cachedTransform.position.z; } }
    
    /// <summary>
    /// Waits in one-second steps until the object is past the despawn line. It then runs
    /// RalroRoOnBecameInvisible, which returns the object to the pool, and raises the invisible
    /// event.
    /// </summary>
    private IEnumerator CheckForInvisibility( )
    {
        while( ! isEligibleToDespawn )
            yield return new WaitForSeconds(1);

        RalroRoOnBecameInvisible();
        OnBecameInvisible();
    }
    
    ///-----------------------------------------------------------------------
    /// <summary>
    /// Invoked when an element becomes visible
    /// </summary>
    ///-----------------------------------------------------------------------
    public virtual void RalroRoOnBecameVisible()
    {
        visible = true;
        enabled = true;
        RalroRoOnBecameVisiblePartial();
        InvokeIfExists("RalroRoOnBecameVisible");
    }

    /// <summary>
    /// Gives non-spline objects that still have movement modifiers an extra spline controller. The
    /// component is added once, stored by type and reused on later resets. It is reset and
    /// re-initialised with the current world-space modifiers. Spline objects are skipped because
    /// AssignMovementController already makes the spline controller their main one.
    /// </summary>
    private void AssignAdditionalMovementControllers()
    {
        if ( MovementModifiers != null && baseScript.SpecialMovement != SpecialMovementEnum.Spline)
        {
            var controllerType = typeof (SplineMovementController);
            MovementController controller;
            if (!AdditionalMovementControllers.TryGetValue(controllerType, out controller))
            {
                controller = cachedGameObject.AddComponent<SplineMovementController>();
                AdditionalMovementControllers.Add(controllerType,controller);
            }
            controller.Reset();
            ((SplineMovementController) controller).Initialize(cachedTransform, MovementModifiers);
        }
    }

    ///-----------------------------------------------------------------------
    /// <summary>
    /// Will be invoked when element gets invisible 
    /// </summary>
    ///-----------------------------------------------------------------------
    public virtual void RalroRoOnBecameInvisible()
    {
        visible = false;
        enabled = false;
        OnDisableMovementController();
        TileMapPool.Despawn(cachedGameObject);
    }

    ///-----------------------------------------------------------------------
    /// <summary>
    /// Reset pooler and assign new element to this script.
    /// </summary>
    ///-----------------------------------------------------------------------
    public virtual void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        baseScript = (TileMapBaseElement) element ?? ground;
        // Stops any earlier poll and, if the object is active, starts a new one. An instance that
        // resets already past the despawn line is therefore despawned within about a second.
        SetInvisible();
        visible = false;
        enabled = false;
        forceDisableMovementController = false;
        if (baseScript != null)
        {
            if (baseScript.TMEvents != null)
            {
                Events = new List<TileMapEvent>(baseScript.TMEvents);
            }
            else
            {
                Events = null;
            }

            // Paths are stored relative to the object. Example: a path point (2, 1, 0) on an
            // object at (10, 5, 0) becomes (12, 6, 0).
            if (baseScript.MovementModifiers != null && baseScript.MovementModifiers.Count > 0)
            {
                MovementModifiers = ListExtension.CloneClassSafe(baseScript.MovementModifiers);
                //  Relative to absolute
                Vector3 pos = cachedTransform.position;
                for (int index = 0, count = MovementModifiers.Count; index < count; index++)
                {
                    for (int index2 = 0, count2 = MovementModifiers[index].Path.Length; index2 < count2; index2++)
                    {
                        MovementModifiers[index].Path[index2] = MovementModifiers[index].Path[index2] + pos;
                    }
                }
            }
            else
                MovementModifiers = null;
        }

        // Ropes are only read from elements; ground resets skip them, which is also why element
        // must be non-null before AssignRopes reads element.Ropes.
        if( element != null ) 
            AssignRopes(element, ground);

        AssignMovementController(element, ground);
        RalroRoResetPartial(element, ground);

        // Objects spawned by another object start hidden until something shows them. Other objects
        // are activated only if they are not already past the despawn line.
        if (baseScript != null && baseScript.SpawnedBySomething != SpawnedBy.None)
            HideObject();
        else if (!isEligibleToDespawn)
            cachedGameObject.SetActive(true);

        InvokeIfExists("RalroRoReset");
        
        // Each ITileMapElementComponent on this GameObject gets its reset callback after all base
        // state is rebuilt.
        if( ITileMapElementComponents != null )
            for( int i = 0; i < ITileMapElementComponents.Length; i++ )
                ITileMapElementComponents[i].OnTileMapElementReset();
    }

    /// <summary>
    /// Chooses the main controller from baseScript.SpecialMovement. Each case gets its component
    /// through CastOrGetOrAddComponent with the current controller passed in, initialises it and
    /// stores it back. None and unknown values go to SetDefaultMovementController. The controller
    /// is always left disabled at the end; the visible path or ForceStart enables it later.
    /// </summary>
    public virtual void AssignMovementController(TileMapElement element, TileMapGround ground)
    {
        if (baseScript != null)
        {
            switch (baseScript.SpecialMovement)
            {
                case SpecialMovementEnum.PingPong:
                    PingPongMovementController ppController = cachedGameObject.CastOrGetOrAddComponent<PingPongMovementController>(movementController);
                    ppController.Initialize(this, element, cachedTransform);
                    movementController = ppController;
                    break;
                case SpecialMovementEnum.Sweep:
                    SweepMovementController swController = cachedGameObject.CastOrGetOrAddComponent<SweepMovementController>(movementController);
                    swController.Initialize(element, cachedTransform);
                    movementController = swController;
                    break;
                case SpecialMovementEnum.FollowWater:
                    WaterFollowMovementController wcontroller = cachedGameObject.CastOrGetOrAddComponent<WaterFollowMovementController>(movementController);
                    wcontroller.Initialize(this, element, cachedTransform);
                    movementController = wcontroller;
                    break;
                case SpecialMovementEnum.Reposition:
                    RepositionMovementController rcontroller = cachedGameObject.CastOrGetOrAddComponent<RepositionMovementController>(movementController);
                    rcontroller.Initialize(cachedTransform, (Vector2)baseScript.RepositionTarget, baseScript.RepositionDuration);
                    movementController = rcontroller;
                    // A Reposition controller on ground is marked force-disabled, so becoming
                    // visible does not start it; only OnEnableMovementController does.
                    if (ground != null)
                    {
                        forceDisableMovementController = true;
                    }
                    break;
                case SpecialMovementEnum.Spline:
                    SplineMovementController scontroller = cachedGameObject.CastOrGetOrAddComponent<SplineMovementController>(movementController);
                    scontroller.Reset();
                    scontroller.Initialize(cachedTransform, MovementModifiers);
                    movementController = scontroller;
                    break;
                case SpecialMovementEnum.None:
                    SetDefaultMovementController(element);
                    break;
                default:
                    SetDefaultMovementController(element);
                    break;
            }
            AssignAdditionalMovementControllers();
        }
        else
        {
            SetDefaultMovementController(null);
        }
        if (movementController != null)
            movementController.enabled = false;
    }

    /// <summary>
    /// Calls Rope2DObject.Initialize once per rope in element.Ropes, always on the component
    /// CastOrGetOrAddComponent returns for this GameObject.
    /// </summary>
    public virtual void AssignRopes(TileMapElement element, TileMapGround ground)
    {
        if (element.Ropes != null && element.Ropes.Count > 0)
        {
            foreach (var rope in element.Ropes)
            {
                Rope2DObject ropeObj = gameObject.CastOrGetOrAddComponent<Rope2DObject>();
                ropeObj.Initialize(element, this, rope);
            }
        }
    }
    
    public virtual void RalroRoForceStopMovement()
    {
        
    }

    /// <summary>
    /// Base version destroys the current main controller component. Subclasses override it to
    /// supply their own default controller.
    /// </summary>
    public virtual void SetDefaultMovementController(TileMapElement element)
    {
        if (movementController != null)
            Destroy(movementController);
    }
    
    ///-----------------------------------------------------------------------
    /// <summary>
    /// I.e.  It is invoked when this element was associated with tileMapElement and it got destroyed
    /// </summary>
    ///-----------------------------------------------------------------------
    public virtual void OnFree()
    {
        foreach (var keyValuePair in AdditionalMovementControllers)
        {
            Destroy(keyValuePair.Value);
        }

        AdditionalMovementControllers.Clear();
        OnFreePartial();
        InvokeIfExists("OnFree");
    }

    public virtual void StopAnimation()
    {
        
    }

    public virtual void RestartAnimation()
    {
        
    }

    public virtual void OnEditorDraw(ref TileMapElement tileMapElement)
    {
        
    }

    #region TileMapEvent
    ///----------------------------------------------
    /// 	EVENT RECEIVER AUTO REGISTRATION SECTION
    ///----------------------------------------------

    ///-----------------------------------------------------------------------
    /// <summary>
    /// called when the element becomes completly visible
    /// </summary>
    ///-----------------------------------------------------------------------
    [RegisterEventMethod("OnBecameVisible")]
    public void OnBecameVisible()
    {
        InvokeIfExists("OnBecameVisible");
    }

    [RegisterEventMethod("OnBecameInvisible")]
    public void OnBecameInvisible()
    {
        InvokeIfExists("OnBecameInvisible");
    }

    [RegisterEventMethod("BulletTime")]
    public void BulletTime(float scale, float duration, float fadeduration)
    {
        // Note the argument order: fadeduration is passed before duration to
        // GameManager.BulletTime.
        GameManager.BulletTime(scale, fadeduration, duration);
    }

    [RegisterEventMethod("Current object has been hit")]
    public bool Hit()
    {
        InvokeIfExists("Hit");
        return OnHit();
    }

    public virtual bool OnHit()
    {
        return false;
    }

    [RegisterEventMethod("Current object Dies")]
    public void Die( bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim=true )
    {
        InvokeIfExists("Die");
        OnDie( dropCoin, killedByPlayer,playPlayerAttackAnim );
    }

    /// <summary>
    /// Overrides should keep calling this base, because OnDiePartial grants the kill achievement,
    /// counts enemies and hides both flags.
    /// </summary>
    public virtual void OnDie( bool dropCoin, bool killedByPlayer,bool playPlayerAttackAnim )
    {
        OnDiePartial( dropCoin, killedByPlayer,playPlayerAttackAnim );
    }

    [RegisterEventMethod("Hide current object")]
    public void HideObject()
    {
        InvokeIfExists( "HideObject" );
        OnHideObject();
    }
	
    public virtual void OnHideObject() {
        cachedGameObject.SetActive(false);
    }

    [RegisterEventMethod("Show current object")]
    public void ShowObject()
    {
        InvokeIfExists( "ShowObject" );
        OnShowObject();
    }
	
    public virtual void OnShowObject() {
        cachedGameObject.SetActive(true);
    }
    
    [RegisterEventMethod("Occours after all Event receiver element has been instantiated")]
    public void EventElementsInstantiated()
    {
        InvokeIfExists( "EventElementsInstantiated" );
        OnEventElementsInstantiated();
    }

    public virtual void OnEventElementsInstantiated()
    {
        
    }

    [RegisterEventMethod("ReAddMovementModifier")]
    public void ReAddMovementModifier(int index = -1)
    {
        InvokeIfExists("ReAddMovementModifier");
        OnReAddMovementModifier(index);
    }

    /// <summary>
    /// Spline objects use the main controller. Others use the extra spline controller, which must
    /// already exist; the dictionary indexer throws KeyNotFoundException otherwise. The same rule
    /// holds for OnSkipMovementModifier.
    /// </summary>
    public virtual void OnReAddMovementModifier(int index = -1)
    {
        if( baseScript.SpecialMovement == SpecialMovementEnum.Spline )
            ((SplineMovementController) MovementController).RemoveSkip(index);
        else
            ((SplineMovementController) AdditionalMovementControllers[typeof(SplineMovementController)]).RemoveSkip(index);
    }
    
    [RegisterEventMethod("SkipMovementModifier")]
    public void SkipMovementModifier(int index = -1)
    {
        InvokeIfExists( "SkipMovementModifier" );
        OnSkipMovementModifier(index);
    }

    public virtual void OnSkipMovementModifier(int index = -1)
    {
        if( baseScript.SpecialMovement == SpecialMovementEnum.Spline )
            ((SplineMovementController) MovementController).AddSkip(index);
        else
            ((SplineMovementController) AdditionalMovementControllers[typeof(SplineMovementController)]).AddSkip(index);
    }

    [RegisterEventMethod("RepositionMovementModifier")]
    public void RepositionMovementModifier(Vector3 position)
    {
        InvokeIfExists("RepositionMovementModifier");
        OnRepositionMovementModifier( position );
    }

    [RegisterEventMethod("RepositionMovementModifierByTransform")]
    public void RepositionMovementModifierByTransform(Transform t)
    {
        InvokeIfExists("RepositionMovementModifierByTransform");
        OnRepositionMovementModifier(t.position);
    }

    /// <summary>
    /// Unlike the skip handlers, this uses TryGetValue and logs an error with the object's
    /// generated name when no extra spline controller exists.
    /// </summary>
    public virtual void OnRepositionMovementModifier(Vector3 position)
    {
        if (baseScript.SpecialMovement == SpecialMovementEnum.Spline)
            ((SplineMovementController) MovementController).RepositionPathNode(position);
        else
        {
            MovementController mv;
            if(AdditionalMovementControllers.TryGetValue(typeof(SplineMovementController), out mv))
                ((SplineMovementController) mv).RepositionPathNode(position);
            else
                Debug.LogError("Failed to cast SplineMovementcontroller, probably cause event hack: " + TileMapHelper.CreateGameObjectName(baseScript));
        }
    }

    [RegisterEventMethod("Disables current object movement controller")]
    public void DisableMovementController()
    {
        InvokeIfExists( "DisableMovementController" );
        OnDisableMovementController();
    }

    /// <summary>
    /// Setting forceDisableMovementController keeps the visible path and CheckForMagicBlast from
    /// turning movement back on. Each controller is disabled and also stopped.
    /// </summary>
    public virtual void OnDisableMovementController()
    {
        forceDisableMovementController = true;
        if (movementController != null)
        {
            movementController.enabled = false;
            movementController.Stop();
        }

        foreach (var keyValuePair in AdditionalMovementControllers)
        {
            keyValuePair.Value.enabled = false;
            keyValuePair.Value.Stop();
        }
    }

    [RegisterEventMethod("Enables current object movement controller")]
    public void EnableMovementController()
    {
        InvokeIfExists( "EnableMovementController" );
        OnEnableMovementController();
    }
	
    /// <summary>
    /// Clears the force flag and enables the main controller and every extra one; controllers are
    /// not restarted, only enabled.
    /// </summary>
    public virtual void OnEnableMovementController() {
        forceDisableMovementController = false;
        if (movementController != null)
        {
            movementController.enabled = true;
        }
        
        foreach (var keyValuePair in AdditionalMovementControllers)
        {
            keyValuePair.Value.enabled = true;
        }
    }
    
    [RegisterEventMethod("Turns off object's collider")]
    public void DisableCollider()
    {
        InvokeIfExists( "DisableCollider" );
        OnDisableCollider();
    }
	
    /// <summary>
    /// Looks up Collider2D on each call and does nothing when the object has none; OnEnableCollider
    /// works the same way.
    /// </summary>
    public virtual void OnDisableCollider() {
        if (GetComponent<Collider2D>() != null)
            GetComponent<Collider2D>().enabled = false;
    }
	
    [RegisterEventMethod("Turns on object's collider")]
    public void EnableCollider()
    {
        InvokeIfExists( "EnableCollider" );
        OnEnableCollider();
    }
	
    public virtual void OnEnableCollider() {
        if (GetComponent<Collider2D>() != null)
            GetComponent<Collider2D>().enabled = true;
    }

    [RegisterEventMethod("Current object has been triggered")]
    public void Trigger()
    {
        InvokeIfExists( "Trigger" );
        OnTrigger();
    }
	
    public virtual void OnTrigger() {}
    
    #endregion

    #region WaterEvents
    /// <summary>
    /// Only bodies with a Rigidbody2D are affected. The new WaterFollowMovementController is added
    /// to the colliding object, not this one, and is recorded in
    /// WaterBase.TemporaryWaterFollowComponents. It becomes this behaviour's main controller.
    /// </summary>
    public virtual void OnWaterEnter(Collider2D col, WaterBase water, int waterIndex, float yOffset = 0, bool floating = true)
    {
        if (col.attachedRigidbody)
        {
            var controller = col.gameObject.AddComponent<WaterFollowMovementController>();
            controller.Initialize(this, water, waterIndex, col.attachedRigidbody, yOffset, floating);
            WaterBase.TemporaryWaterFollowComponents.Add(controller);
            movementController = controller;
        }
    }

	
    public virtual void OnRopeSplit()
    {
        OnRopeSplitPartial();
    }
    #endregion
    
    /// <summary>
    /// Coin scaled by MathfHelper.Pow2N of the count of passive DoubleCoin skills whose category
    /// matches this object's Category.
    /// </summary>
    protected int Worth
    {
        get
        {
            return Coin * MathfHelper.Pow2N(Equipment.Skills.Count(
                                                                   p =>
                                                                   p.Activation == SkillProperty.ActivationEnum.Passive
                                                                   && p.Action == "DoubleCoin"
                                                                   && ((ID4)Category).same((ID4)p.Category)));
        }
    }

    /// <summary>
    /// Asks the current map's activator to mark this element's baseScript as ignored.
    /// </summary>
    public virtual void Ignore() {
        GameControl.CurrentMap.Activator.MarkElementIgnored(baseScript);
    }
	
    /// <summary>
    /// Records the interaction under baseScript's Name and UUID together with AchievementType.
    /// Without baseScript it only logs an error.
    /// </summary>
    public virtual void Interact()
    {
        if (baseScript != null)
        {
            GameControl.CurrentLevelState.Interact(baseScript.Name, baseScript.UUID, AchievementType);
        }
        else
        {
            Debug.LogError("TileMapPoolBehaviour does not have baseScript");
        }
    }

    /// <summary>
    /// An AchievementType of 0 means none, so nothing is consumed; otherwise one unit is consumed.
    /// </summary>
    protected virtual void AchieveAchievement()
    {
        if (AchievementType != 0)
        {
            Achievements.Consume((ID4)AchievementType,1);
        }
    }

    /// <summary>
    /// Need to <b>Interact()</b> to call this function
    /// </summary>
    public bool Interacted()
    {
        return (baseScript != null
                &&!string.IsNullOrEmpty(baseScript.UUID)
                && GameControl.CurrentLevelState.InteractedObjectsUUID.ContainsKey(baseScript.UUID));
    }

    /// <summary>
    /// Returns -1 when there is no baseScript, distinct from any count the level state returns.
    /// </summary>
    public int InteractedCount()
    {
        if (baseScript != null)
        {
            return GameControl.CurrentLevelState.InteractedObjectUUIDCount(baseScript.UUID);
        }
        return -1;
    }

    #region Warning Flags
    public SpriteRenderer WarningFlag;
    private IEnumerator m_ShowWeaknessEnumerator;

    /// <summary>
    /// Gate for the warning flag fade. HideWeakness closes it, and the reset and OnShowWarningFlag
    /// reopen it.
    /// </summary>
    private bool canShowWeakness = true;
    public virtual bool CanShowWeakness
    {
        get { return canShowWeakness; }
    }
    
    /// <summary>
    /// Starts a frame-driven fade of WarningFlag alpha from 0 up over flagFadeDuration. The
    /// enumerator is kept so the hide path can stop it mid-fade.
    /// </summary>
    public void ShowWeakness()
    {
        if (CanShowWeakness)
        {
            m_ShowWeaknessEnumerator = GameManager.FrameEnumeratorImpl(flagFadeDuration,
                                                                       f =>
                                                                       {
                                                                           WarningFlag.color =
                                                                               WarningFlag.color.SetAlpha(f / flagFadeDuration);
                                                                       });
            StartCoroutine(m_ShowWeaknessEnumerator);
        }
    }

    /// <summary>
    /// Closes the show gate, stops an in-progress fade and sets alpha to 0 at once. A later visible
    /// pass will not show the flag again until the gate is reopened.
    /// </summary>
    public void HideWeakness()
    {
        if (WarningFlag != null)
        {
            canShowWeakness = false;
            if (m_ShowWeaknessEnumerator != null)
            {
                StopCoroutine(m_ShowWeaknessEnumerator);
            }
            WarningFlag.color = WarningFlag.color.SetAlpha(0);
        }
    }
    #endregion

    #region Treasure Flags

    public SpriteRenderer TreasureFlag;
    public SpriteRenderer WhiteCircle;
    private Transform centerPointTransform;
    /// <summary>
    /// Records that the search ran, so a missing CenterPoint child is searched for only once per
    /// instance.
    /// </summary>
    private bool cachedCenterPointTransform = false;
    protected Transform CenterPointTransform
    {
        get
        {
            if (!cachedCenterPointTransform)
            {
                cachedCenterPointTransform = true;
                cachedTransform.TryGetChildRecursive("CenterPoint", out centerPointTransform);
            }
            return centerPointTransform;
        }
    }

    /// <summary>
    /// World position of the CenterPoint child, or of the object itself when there is no such
    /// child.
    /// </summary>
    public Vector3 CenterPoint
    {
        get
        {
            if (CenterPointTransform == null) return cachedTransform.position;
            return CenterPointTransform.position;
        }
    }

    /// <summary>
    /// Activates the treasure flag and its circle. Only when CanRevealTreasure succeeds, spending a
    /// charge if limited, does it replace the flag sprite with the sprite of the live treasure
    /// object. The search checks children first, then the object itself. The flag then fades in
    /// over flagFadeDuration.
    /// </summary>
    public void ShowTreasure(string treasureObjectName, string treasureObjectUUID)
    {
        if (TreasureFlag != null)
        {
            TreasureFlag.gameObject.SetActive(true);
            if (WhiteCircle != null)
            {
                WhiteCircle.gameObject.SetActive(true);
            }
            if (CanRevealTreasure())
            {
                GameObject treasureObj = TileMapPool.GetActiveGameObject(treasureObjectName,treasureObjectUUID);
                if (treasureObj != null)
                {
                    var childSprite = treasureObj.GetComponentInChildren<SpriteRenderer>();
                    if (childSprite == null)
                    {
                        childSprite = treasureObj.GetComponent<SpriteRenderer>();
                    }
                    
                    if (childSprite != null)
                    {
                        TreasureFlag.sprite = childSprite.sprite;
                    }
                }    
            }
            
            
            GameManager.FrameEnumerator(flagFadeDuration,
                                        f => { TreasureFlag.color = TreasureFlag.color.SetAlpha(f / flagFadeDuration); });
        }
    }

    /// <summary>
    /// Deactivates the treasure flag and circle independently; either may be unassigned.
    /// </summary>
    public void HideTreasure()
    {
        if (TreasureFlag != null)
        {
            TreasureFlag.gameObject.SetActive(false);
        }
        if (WhiteCircle != null)
        {
            WhiteCircle.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// True before the game has started and while not waiting for the start animation.
    /// </summary>
    public virtual bool WaitForGameStart()
    {
        return !GameControl.GameStarted && !GameControl.WaitForStartAnimToFinish;
    }

    /// <summary>
    /// Casts 10 units downward against the ground layers. The object counts as hit only when the
    /// first ground collider found is the quake's collider.
    /// </summary>
    public virtual bool CanHitByEarthQuake(Collider2D col)
    {
        var downRaycast = Raycast2DHelper.RaycastPriority(cachedTransform.position, Vector2Extension.down,Vector2.up, 10, Layers.GROUND_LAYERMASK);
        if( downRaycast.DidHit && col == downRaycast.Hit.collider )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An earthquake kills the object with a coin drop, not counted as a player kill, so the Kill
    /// achievement is skipped.
    /// </summary>
    public virtual void OnEarthQuake()
    {
        Die(true,false);
    }

    #region GoldenNugget
    /// <summary>
    /// Gold tint (R 1, G 0.8, B 0) written to each gold renderer's _Color.
    /// </summary>
    private static Color GoldenColor = new Color(1, 0.8f, 0, 1);
    
    public Renderer[] GoldRenderersBlend;
    public Renderer[] GoldRenderersTest;

    /// <summary>
    /// Gold conversion only applies when at least one renderer is assigned; ShouldTurnToGold checks
    /// this before spending any charge.
    /// </summary>
    public virtual bool IsGoldNuggetEffective
    {
        get { return GoldRenderersBlend.Length > 0 || GoldRenderersTest.Length > 0; }
    }

    private Shader currentShader;
    private GameObject GoldenEffectGameObject;

    /// <summary>
    /// Looked up once by name and shared by all instances; TestShader works the same way.
    /// </summary>
    private static Shader blendShader;

    private static Shader BlendShader
    {
        get
        {
            if (blendShader == null)
                blendShader = Shader.Find("Custom/ColorizeBlend");
            return blendShader;
        }
    }

    private static Shader testShader;

    private static Shader TestShader
    {
        get
        {
            if (testShader == null)
                testShader = Shader.Find("Custom/ColorizeTest");
            return testShader;
        }
    }

    /// <summary>
    /// Snapshot of one material before gold conversion: its shader and, if present, its _Color.
    /// </summary>
    private class GoldNuggetEntry
    {
        public Shader PreviousShader;
        public bool HasColorProperty;
        public Color PreviousColor;
    }

    /// <summary>
    /// One entry per gold material, blend renderers first, then test renderers. Revert relies on
    /// this exact order.
    /// </summary>
    private List<GoldNuggetEntry> PreviousState;

    const string goldNuggerColorProperty = "_Color";

    void InitializeGoldNuggetSetting(Material mat)
    {
        GoldNuggetEntry entry = new GoldNuggetEntry();
        entry.PreviousShader = mat.shader;
        entry.HasColorProperty = mat.HasProperty(goldNuggerColorProperty);
        if (entry.HasColorProperty)
        {
            entry.PreviousColor = mat.GetColor(goldNuggerColorProperty);
        }
        PreviousState.Add(entry);
    }

    void RevertGoldNuggetSettings(Material mat, int index)
    {
        mat.shader = PreviousState[index].PreviousShader;
        if (PreviousState[index].HasColorProperty)
        {
            mat.SetColor(goldNuggerColorProperty, PreviousState[index].PreviousColor);
        }
    }


    /// <summary>
    /// On the way to gold, originals are captured only on the first conversion, while PreviousState
    /// is null; later conversions keep that snapshot. Revert walks the same order with a running
    /// index, e.g. 2 blend and 1 test renderer use entries 0 and 1, then 2. It then restarts
    /// animation and despawns the effect.
    /// </summary>
    void ChangeColor(bool toGold)
    {
        if (toGold)
        {
            bool notChanged = PreviousState == null;
            if (notChanged) PreviousState = new List<GoldNuggetEntry>();
            for (int i = 0, count = GoldRenderersBlend.Length; i < count; i++)
            {
                var mat = GoldRenderersBlend[i].material;
                if (notChanged)
                {
                    InitializeGoldNuggetSetting(mat);
                }
                mat.shader = BlendShader;
                mat.SetColor(goldNuggerColorProperty,GoldenColor);
            }
            for (int i = 0, count = GoldRenderersTest.Length; i < count; i++)
            {
                var mat = GoldRenderersTest[i].material;
                if (notChanged)
                {
                    InitializeGoldNuggetSetting(mat);
                }
                mat.shader = TestShader;
                mat.SetColor(goldNuggerColorProperty,GoldenColor);
            }
            OnTurnToGold();
        }
        else
        {
            int index = 0;
            for (int i = 0, count = GoldRenderersBlend.Length; i < count; i++)
            {
                RevertGoldNuggetSettings(GoldRenderersBlend[i].material, index);
                index++;
            }
            for (int i = 0, count = GoldRenderersTest.Length; i < count; i++)
            {
                RevertGoldNuggetSettings(GoldRenderersTest[i].material, index);
                index++;
            }
            RestartAnimation();
            ObjectPool.Despawn(GoldenEffectGameObject);
        }
    }

    protected virtual void OnTurnToGold()
    {
        
    }

    /// <summary>
    /// Does nothing if already gold; otherwise the conversion happens in a coroutine that waits for
    /// the camera.
    /// </summary>
    public virtual void TurnToGold()
    {
        if (Status == StatusEnum.GoldNugget) return;
        StartCoroutine(InstGoldenNugget());
    }

    

    /// <summary>
    /// Waits each frame until the camera's right edge at the object's depth reaches CenterPoint.x,
    /// then waits MagicBlastAdditionalDelay. The effect spawns at the centre, or at the first test
    /// renderer's bounds centre pushed forward on z. Status is set to GoldNugget only at the end.
    /// </summary>
    public IEnumerator InstGoldenNugget()
    {
        while (MainCamera.RightPositionAtZ(cachedTransform.position.z).x < CenterPoint.x)
            yield return null;
        
        yield return new WaitForSeconds(MagicBlastAdditionalDelay);
        
        Vector3 point = CenterPoint;
        if (GoldRenderersTest.Length > 0)
        {
            point = GoldRenderersTest[0].bounds.center.SetZ(point.z + 0.2f);
        }
        GoldenEffectGameObject = ObjectPool.Spawn("GoldNugget", cachedTransform, point.AddZ(0.2f), Quaternion.identity, true);
        ChangeColor(true);
        OnDisableMovementController();
        StopAnimation();
        Status = StatusEnum.GoldNugget;
    }

    public virtual bool CanReceiveMagicBlast
    {
        get { return true; }
    }

    public virtual Transform MagicBlastFollowTransform
    {
        get
        {
            return CenterPointTransform ?? cachedTransform;
        }
    }

    public virtual TileMapPoolBehaviourBase MagicBlastHideObject
    {
        get
        {
            return this;
        }
    }

    /// <summary>
    /// Status becomes MagicBlast immediately, while the effect itself waits in the coroutine for
    /// the camera.
    /// </summary>
    public void MagicBlast()
    {
        Status = StatusEnum.MagicBlast;
        StartCoroutine(InstMagicBlast());
    }

    /// <summary>
    /// Uses the same camera wait and delay as the gold path, then spawns an unparented lightning
    /// effect at CenterPoint. The effect receives the transform to follow and the behaviour to
    /// hide.
    /// </summary>
    public IEnumerator InstMagicBlast()
    {
        while (MainCamera.RightPositionAtZ(cachedTransform.position.z).x < CenterPoint.x)
            yield return null;
        
        yield return new WaitForSeconds(MagicBlastAdditionalDelay);
        
        GameObject go = ObjectPool.Spawn("Lightning_kill", null, CenterPoint, Quaternion.identity, true);
        
        MagicBlast blast = go.GetComponent<MagicBlast>();
        blast.FollowTransform = MagicBlastFollowTransform;
        blast.HideObject = MagicBlastHideObject;
    }

    /// <summary>
    /// DiesInstantly can spend a charge, so it runs only when CanReceiveMagicBlast is true. On
    /// success, movement is re-enabled unless forced off, and true is returned so the visible path
    /// skips gold and normal handling.
    /// </summary>
    public bool CheckForMagicBlast()
    {
        if (CanReceiveMagicBlast && DiesInstantly())
        {
            MagicBlast();
            if (!forceDisableMovementController && movementController != null && !movementController.enabled)
                OnEnableMovementController();
            return true;
        }
        return false;
    }
    #endregion
    
    /// <summary>
    /// Before the game starts, the object waits for LevelStart. Treasure: the first event with a
    /// receiver UUID, a receiver name in TreasureIconElementNames and no recorded interaction shows
    /// the flag; otherwise the flag is hidden. Then exactly one branch runs, in priority order:
    /// magic blast, gold, or normal movement and warning flag.
    /// </summary>
    private void RalroRoOnBecameVisiblePartial()
    {
        if (!GameControl.GameStarted)
            VisibleBeforeGameStart();
        
        if ( baseScript != null && baseScript.TMEvents != null)
        {
            var treasure = false;
            var i = -1;
            for (int index = 0, count = baseScript.TMEvents.Count; index < count; index++)
            {
                var t = baseScript.TMEvents[index];
                
                if (!string.IsNullOrEmpty(t.ReceiverUUID) && GeneratedGameData.TreasureIconElementNames.Contains(t.ReceiverName))
                {
                    treasure = !GameControl.CurrentLevelState.InteractedObjectsUUID.ContainsKey(t.ReceiverUUID);
                    if( treasure )
                    {
                        i = index;
                        break;
                    }
                }
            }
            if (treasure)
            {
                ShowTreasure(baseScript.TMEvents[i].ReceiverName, baseScript.TMEvents[i].ReceiverUUID);
            }
            else
            {
                HideTreasure();
            }
        }
        else
        {
            HideTreasure();
        }

        if( CheckForMagicBlast() )
        {
            
        }
        else if (ShouldTurnToGold())
        {
            TurnToGold();
        }
        else
        {
            // Movement starts on becoming visible only after the game has started and when not
            // forced off.
            if (GameControl.GameStarted 
                && !forceDisableMovementController
                && movementController != null
                && !movementController.enabled)
                OnEnableMovementController();
            
            if (baseScript != null)
            {
                // The flag shows for every type except None, RedGlove and IronGlove. IronGlove
                // shows it only when the object is not killable; the check passes false, so it
                // spends no charge.
                if ((WarningFlagType != WarningFlags.None && WarningFlagType != WarningFlags.RedGlove && WarningFlagType != WarningFlags.IronGlove)
                    || (WarningFlagType == WarningFlags.IronGlove && !IsObjectKillable(false)))
                    ShowWeakness();
                
            }
        }
        
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps ForceStart registered once, however often the object
    /// becomes visible before the level starts.
    /// </summary>
    private void VisibleBeforeGameStart()
    {
        GameControl.Instance.LevelStart -= ForceStart;
        GameControl.Instance.LevelStart += ForceStart;
        OnVisibleBeforeGameStart();
    }

    /// <summary>
    /// One-shot handler: removes itself from LevelStart before running the hook.
    /// </summary>
    public void ForceStart()
    {
        GameControl.Instance.LevelStart -= ForceStart;
        OnForceStart();
    }

    /// <summary>
    /// Starts movement at level start only for objects that are active.
    /// </summary>
    public virtual void OnForceStart()
    {
        if( cachedGameObject.activeSelf )
            OnEnableMovementController();
    }

    /// <summary>
    /// Keeps the object still until LevelStart fires.
    /// </summary>
    public virtual void OnVisibleBeforeGameStart()
    {
        OnDisableMovementController();
    }

    /// <summary>
    /// Each skill check below has the same shape. A passive skill with the right action and
    /// matching category, whose glove is at least this object's GloveType, succeeds for free when
    /// Consumable is 0. Otherwise the first such skill with charges left succeeds and loses one
    /// charge, e.g. 3 charges leave 2.
    /// </summary>
    public virtual bool DiesInstantly()
    {
        //  Glove kills category items whih is visible instantly.
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && (int)GloveType <= (int)p.Glove
                                    && p.Action == "KillsVisible"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;
        SkillProperty prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                                     && (int)GloveType <= (int)p.Glove
                                                     && p.Action == "KillsVisible"
                                                     && ((ID4)Category).same((ID4)p.Category)
                                                     && p.CurrentConsumable > 0);
        if (prop == null)
            return false;

        prop.CurrentConsumable -= 1;
        
        return true;
    }

    /// <summary>
    /// Same two-step skill check with the TurnsToGold action, run only after IsGoldNuggetEffective.
    /// </summary>
    public virtual bool ShouldTurnToGold()
    {
        if (!IsGoldNuggetEffective) return false;
        
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && (int)GloveType <= (int)p.Glove
                                    && p.Action == "TurnsToGold"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;
        SkillProperty prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                                     && (int)GloveType <= (int)p.Glove
                                                     && p.Action == "TurnsToGold"
                                                     && ((ID4)Category).same((ID4)p.Category)
                                                     && p.CurrentConsumable > 0);
        if (prop == null)
            return false;

        prop.CurrentConsumable -= 1;
        
        return true;
    }

    /// <summary>
    /// Assigns baseScript again from the same arguments, puts the layer back from penetrable, sets
    /// Status to Normal and reopens the warning-flag gate. When there is a flag and data, it picks
    /// the flag sprite by the integer value of WarningFlagType.
    /// </summary>
    private void RalroRoResetPartial(TileMapElement element, TileMapGround ground)
    {
        baseScript = (TileMapBaseElement) element ?? ground;
        ResetPenetrable();
        Status = StatusEnum.Normal;
        canShowWeakness = true;
        if (WarningFlag != null && baseScript != null)
        {
            WarningFlag.sprite = WarningFlagSettings.Instance.WarningFlag[(int) WarningFlagType];
        }
    }

    /// <summary>
    /// With consume false, callers can test killability without spending a limited Kills charge.
    /// </summary>
    public virtual bool IsObjectKillable(bool consume = true)
    {
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && (int)GloveType <= (int)p.Glove
                                    && p.Action == "Kills"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;

        SkillProperty prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                                     && (int)GloveType <= (int)p.Glove
                                                     && p.Action == "Kills"
                                                     && ((ID4)Category).same((ID4)p.Category)
                                                     && p.CurrentConsumable > 0);
        if (prop == null)
            return false;

        if (consume)
        {
            prop.CurrentConsumable -= 1;
        }
        
        return true;
    }

    public virtual bool CanBePenetrable { get { return true; } }

    /// <summary>
    /// Same two-step skill check with the MakesPenetrable action; it always spends a charge on a
    /// limited match.
    /// </summary>
    public virtual bool IsObjectPenetrable()
    {
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && (int) GloveType <= (int) p.Glove
                                    && p.Action == "MakesPenetrable"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;

        SkillProperty prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                                     && (int) GloveType <= (int) p.Glove
                                                     && p.Action == "MakesPenetrable"
                                                     && ((ID4)Category).same((ID4)p.Category)
                                                     && p.CurrentConsumable > 0);
        if (prop == null)
            return false;

        prop.CurrentConsumable -= 1;
        
        return true;
    }

    public virtual void MakeObjectPenetrable()
    {
        cachedGameObject.layer = PenetrableLayer;
    }

    /// <summary>
    /// Only undoes the penetrable layer; any other layer set on the object is left as it is.
    /// </summary>
    public virtual void ResetPenetrable()
    {
        if (cachedGameObject.layer == PenetrableLayer)
            cachedGameObject.layer = cachedLayer;
    }

    /// <summary>
    /// Unlimited Protects wins first. If checkMegasus is true, an Invincibility skill with charges
    /// left is tried next; it is matched on Player.PlayerCategory with no glove rule. Otherwise a
    /// limited Protects skill is used. One charge is spent; when an Invincibility charge drops to 0
    /// (e.g. from 1), Megasus is deactivated.
    /// </summary>
    public virtual bool IsPlayerProtected(bool checkMegasus = true)
    {
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && (int) GloveType <= (int) p.Glove
                                    && p.Action == "Protects"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;

        SkillProperty prop = null;
        bool megasus = false;
        if (checkMegasus)
        {
            prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                           && p.Action == "Invincibility"
                                           && Player.PlayerCategory.same((ID4)p.Category)
                                           && p.CurrentConsumable > 0);
            if (prop != null) megasus = true;
        }


        prop = prop ?? Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                               && (int) GloveType <= (int) p.Glove
                                               && p.Action == "Protects"
                                               && ((ID4)Category).same((ID4)p.Category)
                                               && p.CurrentConsumable > 0);

        if (prop == null)
            return false;

        Debug.Log("Decrease");
        prop.CurrentConsumable -= 1;
        
        if (megasus && prop.CurrentConsumable == 0)
        {
            Equipment.Instance.Megasus.Deactivate();
        }

        return true;
    }

    /// <summary>
    /// Same two-step skill check with the RevealsTreasure action, but without the glove rule.
    /// </summary>
    public virtual bool CanRevealTreasure()
    {
        if (Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                    && p.Action == "RevealsTreasure"
                                    && ((ID4)Category).same((ID4)p.Category)
                                    && p.Consumable == 0) != null)
            return true;

        SkillProperty prop = Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive
                                                     && p.Action == "RevealsTreasure"
                                                     && ((ID4)Category).same((ID4)p.Category)
                                                     && p.CurrentConsumable > 0);
        if (prop == null)
            return false;

        prop.CurrentConsumable -= 1;
        
        return true;
    }

    /// <summary>
    /// Gold materials are reverted only when the gold coroutine finished, because Status becomes
    /// GoldNugget only at its end.
    /// </summary>
    private void OnFreePartial()
    {
        GameControl.Instance.LevelStart -= ForceStart;
        if(Status == StatusEnum.GoldNugget)
            ChangeColor(false);
    }

    #region EventReceivers
    [RegisterEventMethod("DisableJump")]
    public void DisableJump()
    {
        // Disables the jump button using this element's Name as the key.
        ControllGUI.Instance.JumpButton.Disable( this.baseScript.Name ); 
    }

    [RegisterEventMethod("ShowWarningFlag")]
    public void ShowWarningFlag(float delay)
    {
        // A positive delay schedules OnShowWarningFlag by name through Invoke; zero or a negative
        // delay shows it at once.
        if (delay > 0f)
        {
            Invoke("OnShowWarningFlag", delay);
        }
        else
        {
            OnShowWarningFlag();
        }

    }

    /// <summary>
    /// Reopens the gate first, because HideWeakness or an earlier hide may have closed it.
    /// </summary>
    public void OnShowWarningFlag()
    {
        canShowWeakness = true;
        ShowWeakness();
    }

    [RegisterEventMethod("HideWarningFlag")]
    public void HideWarningFlag()
    {
        HideWeakness();
    }

    [RegisterEventMethod("CameraZoomMode")]
    public void CameraZoomMode(bool rectZoom)
    {
        // Sets the camera's fullRect mode from the event argument.
        MainCamera.fullRect = rectZoom;
    }

    [RegisterEventMethod("CenterPlayer")]
    public void CenterPlayer(bool center)
    {
        MainCamera.TileMapEventCenterPlayer(center);
    }

    [RegisterEventMethod("Activates next phase")]
    public virtual void ActivateNextPhase()
    {
        GameControl.CurrentMap.NextPhase();
    }

    [RegisterEventMethod("Shakes the camera")]
    public virtual void CameraShake()
    {
        // Fixed shake parameters passed to MainCamera.Shake.
        MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f);
    }
    #endregion

    #region PlayerCollider
    [RegisterEventMethod("Current object was hit by  PlayerHitBoxCollider")]
    public void PlayerHitBoxCollision(bool playAnimation = true)
    {
        InvokeIfExists("PlayerHitBoxCollision");
        OnPlayerHitBoxCollision( playAnimation );
    }

    /// <summary>
    /// By default, any hit-box contact with the player kills the player; subclasses override it for
    /// harmless objects.
    /// </summary>
    public virtual void OnPlayerHitBoxCollision( bool playAnimation = true )
    {
        KillThePlayer();
    }

    /// <summary>
    /// An object whose own achievement is in the Die category consumes that achievement; any other
    /// object consumes the generic Die achievement once. Player death and the OnPlayerDie hook
    /// follow, in that order.
    /// </summary>
    public void KillThePlayer()
    {
        if (((ID4)AchievementType).same(AchievementCategoryType.Die))
        {
            AchieveAchievement();
        }
        else
        {
            Achievements.Consume(AchievementCategoryType.Die,1);
        }
        PlayerDieAction();
        OnPlayerDie();
    }

    public virtual void OnPlayerDie()
    {
        
    }

    /// <summary>
    /// Reports this object's PlayerDeathType (Rock unless set) and its GameObject as the cause.
    /// </summary>
    public virtual void PlayerDieAction()
    {
        Player.Die( new CauseOfDeath(){ type = PlayerDeathType, PingObject = cachedGameObject} );
    }

    [RegisterEventMethod("Current object was hit by  PlayerHeadCollider")]
    public void PlayerHeadCollision(bool playAnimation = true)
    {
        InvokeIfExists("PlayerHeadCollision");
        OnPlayerHeadCollision( playAnimation );
    }

    public virtual void OnPlayerHeadCollision( bool playAnimation = true)
    {
    }

    [RegisterEventMethod("Current object was hit by PlayerLegCollider")]
    public void PlayerLegCollision(bool playAnimation = true)
    {
        InvokeIfExists("PlayerLegCollision");
        OnPlayerLegCollision(playAnimation);
    }

    public virtual void OnPlayerLegCollision( bool playAnimation = true )
    {
    }
    #endregion

    /// <summary>
    /// The Kill achievement counts only for player kills. The enemy counter rises for every
    /// enemy-category death, whoever caused it. Both flags are hidden in every case.
    /// </summary>
    private void OnDiePartial(bool dropCoin, bool killedByPlayer,bool playPlayerAttackAnim)
    {
        if (killedByPlayer)
        {
            if (((ID4)AchievementType).same(AchievementCategoryType.Kill))
            {
                AchieveAchievement();
            }
        }
        if (((ID4)Category).same(CategoryType.Object_Enemy))
        {
            GameControl.CurrentEnemiesKilled++;
        }

        HideWeakness();
        HideTreasure();
    }

    private void OnRopeSplitPartial()
    {
        // Plays the spear impact sound at pitch 3.
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Spear_SFX_Impact_Spear_01_wav.Play().pitch = 3f;
    }
}
