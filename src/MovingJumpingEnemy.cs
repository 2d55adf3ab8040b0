/*
 * Adds a jump loop to the moving enemy. The controller's land, jump and fall events drive the
 * matching animations. When the land animation finishes, the enemy jumps again with JumpForceX and
 * JumpForceY if it is grounded, and becoming visible starts the first jump. Land, Jump and Fall
 * each first fire any tile-map event of that name through InvokeIfExists, then call a virtual
 * OnLand, OnJump or OnFall for subclasses to override.
 */
using UnityEngine;

public class MovingJumpingEnemy : MovingEnemy
{
    #region Public Variables

    [HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpForceX;

    [HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpForceY;

    [HideConditional(Name = "ControllerSettings", Value = true)]
    public float JumpRepeatTime;

    #endregion Public Variables

    #region Public Properties

    public MovingJumpingEnemyAnimation AnimationController
    {
        get { return (MovingJumpingEnemyAnimation)base.AnimationController; }
    }

    #endregion Public Properties

    #region Private Functions

    bool CanJump()
    {
        // The enemy may jump only while the controller reports it is grounded.
        return MovementController.isGrounded;
    }

    public void OnFallEvent()
    {
        if (isAlive)
        {
            Fall();
        }
    }

    public void OnControllerJump()
    {
        if (isAlive)
        {
            Jump();
        }
    }

    public void OnLandEvent()
    {
        // Landings before the game starts or after death are ignored, so no event or land
        // animation plays.
        if (!isAlive || !GameControl.GameStarted)
        {
            return;
        }
        Land();
    }

    public void OnLandAnimationFinished()
    {
        if (CanJump())
        {
            // This chains the next jump; without it the enemy would stop after one landing.
            MovementController.Jump(JumpForceX, JumpForceY);
        }
    }

    #endregion Private Functions

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        if (CanJump())
        {
            MovementController.Jump(JumpForceX, JumpForceY);
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // Physics is switched back on at each reset. Subclasses such as CastleRock may override
        // this after calling the base.
        cachedRigidbody2D.isKinematic = false;
        MovementController.JumpEnabled = true;
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        // Each pair removes the handler and then adds it, so there is one subscription per event
        // across repeated Awake calls.
        AnimationController.OnLandAnimationFinished -= OnLandAnimationFinished;
        AnimationController.OnLandAnimationFinished += OnLandAnimationFinished;

        MovementController.OnLandEvent -= OnLandEvent;
        MovementController.OnLandEvent += OnLandEvent;

        MovementController.OnJumpEvent -= OnControllerJump;
        MovementController.OnJumpEvent += OnControllerJump;

        MovementController.OnFall -= OnFallEvent;
        MovementController.OnFall += OnFallEvent;
    }

    [RegisterEventMethod("Current object has landed")]
    public void Land()
    {
        // The tile-map event fires before the animation hook runs.
        InvokeIfExists("Land");
        OnLand();
    }

    public virtual void OnLand()
    {
        AnimationController.Land();
    }

    [RegisterEventMethod("Current object has jumped")]
    public void Jump()
    {
        InvokeIfExists("Jump");
        OnJump();
    }

    public virtual void OnJump()
    {
        AnimationController.Jump();
    }

    [RegisterEventMethod("Current object has jumped")]
    public void Fall()
    {
        InvokeIfExists("Fall");
        OnFall();
    }

    public virtual void OnFall()
    {
        AnimationController.Fall();
    }
}
