/*
 * A base class for ground enemies driven by a Controller2D. It caches the controller, copies
 * speed.x into the controller's MovementSpeed, plays the run animation when movement is enabled,
 * and switches to idle with movement disabled when the controller raises OnForceStop or a stop is
 * requested. A global forced stop is staggered by a random delay per enemy.
 */
using RalroRo;
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class MovingEnemy : BaseEnemy
{
    #region Public Variables

    /// <summary>
    /// Only speed.x is used here, as the controller's MovementSpeed.
    /// </summary>
    public Vector2 speed;

    #endregion Public Variables

    #region Private Variables

    /// <summary>
    /// This caches the controller and is filled lazily by the MovementController property.
    /// </summary>
    public Controller2D _movementController;

    #endregion Private Variables

    #region Public Properties

    public MovingEnemyAnimation AnimationController
    {
        get { return (MovingEnemyAnimation)base.AnimationController; }
    }

    public Controller2D MovementController
    {
        get
        {
            // The Unity bool test treats a destroyed component as missing, so the cache is
            // refilled from the base.
            if (!_movementController)
            {
                _movementController = (Controller2D)base.MovementController;
            }
            return _movementController;
        }
    }

    #endregion Public Properties

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (MovementController)
        {
            // Removing the handler before adding it leaves exactly one subscription, even if Awake
            // runs more than once.
            MovementController.OnForceStop -= OnForceStop;
            MovementController.OnForceStop += OnForceStop;
        }
        else
        {
            // When no Controller2D is found, only the object's name is logged.
            Debug.LogError(name);
        }
    }

    public override void OnEnableMovementController()
    {
        base.OnEnableMovementController();
        AnimationController.Run();
    }

    public override void SetDefaultMovementController(TileMapElement element)
    {
        // The controller is stored in the inherited movementController field before the speed is
        // applied.
        movementController = MovementController;
        if (MovementController)
        {
            MovementController.MovementSpeed = speed.x;
        }
    }

    void OnForceStop()
    {
        ForceStopDelay();
    }

    #region External Events

    public void ForceStop()
    {
        if (isAlive)
        {
            ForceStopDelay();
        }
    }

    #endregion External Events

    #region Public Methods

    public void ForceStopDelay()
    {
        // Only a live enemy switches to idle and disables its movement.
        if (isAlive)
        {
            AnimationController.Idle(true, false, true);
            OnDisableMovementController();
        }
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();

        if (isAlive)
        {
            // A random delay of 0 to 0.3 seconds per enemy keeps them from all stopping on the
            // same frame. Invoke uses the method name string.
            Invoke("ForceStopDelay", Random.Range(0f, 0.3f));
        }
    }
}

#endregion Public Methods
