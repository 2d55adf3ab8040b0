/// <summary>
/// Controller for 2D enemies that handles
///     - jump
///     - movement
///     - falling
///     - velocity limits
///     - stupid checks for not falling down
///     
/// With Enabled on it, the controller activates all the movement.
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo;
using UnityEngine.Events;

namespace RalroRo
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Controller2D : MovementController
    {
        #region EDITOR_VARIABLES

        /// <summary>
        /// The helper's CircleCollider2D is cached in RalroRoAwake and defines both overlap probes
        /// and the gizmo spokes.
        /// </summary>
        public Controller2DCollisionHelper GroundCollider;

        #region JumpSettings
        [HideConditional("JumpSettings", true)]
        public float InAirMovementSlowingSpeed;
        [HideConditional("JumpSettings", true)]
        public float FallGravity;
        /// <summary>
        /// This value is written into Velocity.y every FixedUpdate while Jumping is true or while
        /// it is positive, and it drops each step by fixedDeltaTime × 50 × gravityScale.
        /// </summary>
        [HideConditional("JumpSettings", true)]
        public float JumpVelocity;
        /// <summary>
        /// Falling needs the body to be airborne with vertical speed below this value.
        /// DoubleJumping also reads false once JumpVelocity has dropped to this value or below.
        /// </summary>
        [HideConditional("JumpSettings", true)]
        public float FallThreshold = -1;
        [HideConditional("JumpSettings", true)]
        public bool JumpEnabled;
        /// <summary>
        /// A horizontal push added to MovementSpeed. It decays each step and is zeroed once its
        /// magnitude is 0.5 or less.
        /// </summary>
        [HideConditional("JumpSettings", true)]
        public float JumpMovementForce;
        [HideConditional("JumpSettings", true)]
        public float LastJumpTime;

        #endregion

        /// <summary>
        /// Angles are in degrees, counterclockwise from world right, the same convention as the
        /// contact angle in OnCollisionHelperEnter2D. Contacts inside the left–right range count as
        /// ground. The gizmo compares strictly, so the equal defaults draw no blue sector.
        /// </summary>
        public int GroundLeftAngle = 315;
        public int GroundRightAngle = 315;
        /// <summary>
        /// A contact outside the ground range but inside this range is a head hit. Any other
        /// contact is a side hit.
        /// </summary>
        public int HeadHitBoxAngleLeft;
        public int HeadHitBoxAngleRight;
        /// <summary>
        /// Both masks are computed on first read and then kept, so later layer changes are not
        /// picked up.
        /// </summary>
        LayerMask? groundLayer;
        LayerMask? groundLayerWithoutPlayer;

        #endregion

        #region INSPECTOR_VARIABLES

        bool groundLeftRequested;

        /// <summary>
        /// The JumpRequested getter clears a request once jumpRequestTimeout seconds have passed
        /// since it was set.
        /// </summary>
        float lastJumpRequested = 0;
        float jumpRequestTimeout = 0.5f;
        bool jumpRequested;

        bool m_jumping;
        bool m_doublejumping;

        public Collision2D LastCollision { get; set; }

        #endregion

        #region VARIABLES

        /// <summary>
        /// When set, OnEnable repeats RecalculateStabilize every 0.1 seconds, and FixedUpdate turns
        /// the body toward the angle it finds.
        /// </summary>
        public bool StabilizeOnGround;

        /// <summary>
        /// When false, every helper collision counts as landing. When true, the contact angle
        /// chooses ground, head or side handling.
        /// </summary>
        public bool calculateCollisions = false;
        float TargetRotation;
        float LastGroundCollisionAngle;
        RaycastHit2D horizontalRay;
        /// <summary>
        /// FixedUpdate rebuilds this, clamps it by VelocityRange and writes it to the rigidbody.
        /// The rigidbody's horizontal speed is therefore always replaced, while its vertical speed
        /// survives only when no jump is active.
        /// </summary>
        public Vector2 Velocity = Vector2.zero;
        public Vector2Range VelocityRange;
        public float MovementSpeed;
        public bool ShowGizmos = true;
        /// <summary>
        /// These buffers are reused and hold 10 slots, so colliders beyond the tenth in one query
        /// are not reported.
        /// </summary>
        List<Collider2D> collidingObjects = new List<Collider2D>();
        Collider2D[] collidingObjectsArray = new Collider2D[10];
        Collider2D[] headCollidingObjectsArray = new Collider2D[10];

        public LayerMask GroundLayer
        {
            get
            {
                if (groundLayer == null)
                {
                    // Holds the layers that collide with this object's layer according to
                    // LayerHelper, with bit 5 cleared. This property hides the inherited
                    // GroundLayer field, so code typed as Controller2D gets this computed mask
                    // instead of the serialized one.
                    groundLayer = (LayerMask)(LayerHelper.Get2DLayers(gameObject.layer) & ~(1 << 5));
                }
                return groundLayer.Value;
            }
        }

        public LayerMask GroundLayerWithoutPlayer
        {
            get
            {
                if (groundLayerWithoutPlayer == null)
                {
                    groundLayerWithoutPlayer = GroundLayer.RemoveFromMask("Player");
                }
                return groundLayerWithoutPlayer.Value;
            }
        }

        public event Action OnLandEvent = () => { };
        public event Action<Collider2D> OnStuckEvent = (Collider2D a) => { };
        public event Action OnJumpEvent = () => { };
        public event Action<Collision2D> OnHitBox = (Collision2D a) => { };
        public event Action<Collision2D> OnHeadHitBox = (Collision2D a) => { };
        public event Action<Collision2D> OnLegHitBox = (Collision2D a) => { };
        public event Action OnFall = () => { };
        public event Action OnLeftGroundEvent = () => { };
        public event Action OnForceStop = () => { };

        public bool JumpRequested
        {
            get
            {
                // Example: a request made at 3.0 reads true at 3.4. A read at 3.5 or later returns
                // false and stores false, so the request stays cleared.
                jumpRequested = jumpRequested && lastJumpRequested + jumpRequestTimeout > Time.time;
                return jumpRequested;
            }
            set
            {
                if (value)
                {
                    lastJumpRequested = Time.time;
                }
                jumpRequested = value;
            }
        }

        public bool Jumping
        {
            get
            {
                return m_jumping;
            }
            
            set
            {
                m_jumping = value;
            }
        }

        public bool DoubleJumping
        {
            get
            {
                return m_doublejumping && JumpVelocity > FallThreshold;
            }

            set
            {
                m_doublejumping = value;
            }
        }

        public bool Falling
        {
            get
            {
                return !isGrounded && cachedRigidbody2D.velocity.y < FallThreshold;
            }
        }
        /// <summary>
        /// This flag changes only on landing, on leaving the ground, in Reset and in OnEnable.
        /// readyToBeGrounded holds the raw result of the last CheckGround overlap, and the two can
        /// differ.
        /// </summary>
        public bool isGrounded;
        bool readyToBeGrounded;

        #endregion

        #region Editor_Methods

        /// <summary>
        /// Draws the stop-check rays, the ground probe circle (offset down 0.2) and the head probe
        /// circle (up 0.1). It then draws one spoke per degree: blue for ground angles, red for
        /// head angles, yellow for the rest.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            if (!ShowGizmos)
            {
                return;
            }
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position.Add(StopCheckPos), transform.position.Add(StopCheckPos.AddY(-SCDownDistance)));
            Gizmos.DrawLine(transform.position.Add(StopCheckPos), transform.position.Add(StopCheckPos.AddX(-SCFrontDistance)));

            var col = GroundCollider.GetComponent<CircleCollider2D>();
            Gizmos.DrawWireSphere(col.transform.position.Add(col.offset.AddY(-0.2f)), col.radius);
            Gizmos.color = Color.black;
            Gizmos.DrawWireSphere(col.transform.position.Add(col.offset.AddY(0.1f)), col.radius);
            for (int i = 0; i < 360; i++)
            {
                Vector3 pos = GroundCollider.transform.position.Add(col.offset + (col.radius * new Vector2(Mathf.Cos(i * Mathf.Deg2Rad), Mathf.Sin(i * Mathf.Deg2Rad))));
                if (GroundLeftAngle < i && i < GroundRightAngle)
                {
                    Gizmos.color = Color.blue;
                }
                else if (HeadHitBoxAngleLeft < i && i < HeadHitBoxAngleRight)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.yellow;
                }
                Gizmos.DrawLine(GroundCollider.transform.position.Add(col.offset), pos);
            }
        }

        #endregion

        #region CALCULATIONS

        /// <summary>
        /// The ground check runs only while grounded, so it can notice the body leaving the ground.
        /// Vertical speed is set first, then horizontal, both are clamped together, and the
        /// rigidbody receives the result before the rotation is eased.
        /// </summary>
        public void FixedUpdate()
        {
            if (isGrounded)
            {
                CheckGround();
            }

            UpdateJump(ref Velocity);
            UpdateMovement(ref Velocity);

            Velocity = VelocityRange.Clamp(Velocity);

            if (VelocityRange.Enabled)
            {
                // Keeps the stored jump speed inside the vertical range as well.
                JumpVelocity = Mathf.Clamp(JumpVelocity, VelocityRange.Min.y, VelocityRange.Max.y);
            }

            cachedRigidbody2D.velocity = Velocity;

            if (StabilizeOnGround)
            {
                Stabilize();
            }

        }
        
        bool headColliding
        {
            get
            {
                return Physics2D.OverlapCircleNonAlloc(circleCollider2D.transform.position.Add(circleCollider2D.offset.AddY(0.1f)), circleCollider2D.radius, headCollidingObjectsArray, GroundLayer) > 0;
            }
        }

        /// <summary>
        /// Overlaps a circle of the helper's radius shifted 0.2 down and keeps only non-trigger
        /// colliders other than the helper's own. A change from touching to not touching raises
        /// OnLeftGround. Landing is detected in OnCollisionHelperEnter2D, not here.
        /// </summary>
        void CheckGround()
        {
            int num = Physics2D.OverlapCircleNonAlloc(circleCollider2D.transform.position.Add(circleCollider2D.offset.AddY(-0.2f)), circleCollider2D.radius, collidingObjectsArray, GroundLayer);
            collidingObjects.Clear();
            for (int i = 0; i < num; i++)
            {
                if (collidingObjectsArray[i])
                {
                    // Compares the first Collider2D on each hit's GameObject with the first one on
                    // the helper, so the helper never counts as ground.
                    if (!collidingObjectsArray[i].isTrigger)
                        if (collidingObjectsArray[i].GetComponent<Collider2D>() != GroundCollider.GetComponent<Collider2D>())
                            collidingObjects.Add(collidingObjectsArray[i]);
                }
            }
            bool newIsGrounded = collidingObjects.Count > 0;
            if (readyToBeGrounded && !newIsGrounded)
            {
                OnLeftGround();
            }
            readyToBeGrounded = newIsGrounded;
        }

        void UpdateJump(ref Vector2 velocity)
        {
            if (Jumping || JumpVelocity > 0)
            {
                // Example: a fixedDeltaTime of 0.02 and a gravityScale of 1 give 1 per step, so a
                // JumpVelocity of 10 reaches 0 after ten steps. After that, physics keeps the
                // vertical speed unless Jumping is still true.
                float fraction = (Time.fixedDeltaTime * 50 * cachedRigidbody2D.gravityScale);
                velocity.y = JumpVelocity;
                JumpVelocity -= fraction;
            }
            else
            {
                velocity.y = cachedRigidbody2D.velocity.y;
            }

            if (Mathf.Abs(JumpMovementForce) > 0.5f)
            {
                // Inside FixedUpdate, Time.deltaTime equals fixedDeltaTime. At 0.02, a force of 5
                // becomes 4.9, then 4.802, and so on until it reaches 0.5 or less and is zeroed.
                JumpMovementForce *= 1 - Time.deltaTime;
            }
            else
            {
                JumpMovementForce = 0;
            }
        }

        void UpdateMovement(ref Vector2 velocity)
        {
            velocity.x = MovementSpeed + JumpMovementForce;
        }

        CircleCollider2D circleCollider2D;

        public override void RalroRoAwake()
        {
            base.RalroRoAwake();
            // GroundCollider must be assigned before this runs, because CheckGround and
            // headColliding use this cached circle.
            circleCollider2D = GroundCollider.GetComponent<CircleCollider2D>();
        }

        Vector2 CalculateRayCastPosition(float angle)
        {
            var col = GroundCollider.GetComponent<CircleCollider2D>();
            return col.offset + (col.radius * new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)));
        }

        void RecalculateStabilize()
        {
            // An airborne body is eased back to upright.
            if (!isGrounded)
            {
                LastGroundCollisionAngle = 0;
                return;
            }
            bool startSetting = Physics2D.queriesHitTriggers;
            Physics2D.queriesHitTriggers = false;
            var horizontalRay = Physics2D.Raycast(GroundCollider.transform.position, -Vector2.up, 10, GroundLayerWithoutPlayer);
            Physics2D.queriesHitTriggers = startSetting;
            LastGroundCollisionAngle = Vector2.Angle(Vector2.up, horizontalRay.normal) * Mathf.Sign(-horizontalRay.normal.x);
            LastGroundCollisionAngle = Mathf.Clamp(LastGroundCollisionAngle, -20, 20);
        }

        void Stabilize()
        {
            // Each step closes a 3 × deltaTime fraction of the remaining angle, about 6% at 0.02
            // s.
            cachedRigidbody2D.rotation = Mathf.LerpAngle(cachedRigidbody2D.rotation, LastGroundCollisionAngle, Time.deltaTime * 3);
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// If a jump request is still live, leaving the ground becomes a jump; otherwise the OnFall
        /// event fires. The request is cleared either way.
        /// </summary>
        public void OnLeftGround()
        {
            isGrounded = false;
            if (JumpRequested)
            {
                OnJump();
            }
            else
            {
                OnFall();
            }
            OnLeftGroundEvent();
            JumpRequested = false;
        }

        /// <summary>
        /// Only arms the jump. Because JumpVelocity is now positive, the next FixedUpdate lifts the
        /// body. Once CheckGround finds no ground, OnLeftGround turns the pending request into
        /// OnJump, if that happens within the timeout.
        /// </summary>
        public void Jump(float x, float y)
        {
            JumpRequested = true;
            LastJumpTime = Time.time;
            JumpVelocity = y;
            JumpMovementForce = x;
        }

        /// <summary>
        /// Raises OnJumpEvent at once, because no ground departure will follow.
        /// </summary>
        public void DoubleJump(float x, float y)
        {
            JumpRequested = true;
            LastJumpTime = Time.time;
            JumpVelocity = y;
            JumpMovementForce = x;
            DoubleJumping = true;
            OnJumpEvent();
        }

        public void OnJump()
        {
            JumpRequested = false;
            Jumping = true;
            OnJumpEvent();
        }

        public void OnLand(Collider2D[] colliders = null, float impactForce = 0)
        {
            Jumping = false;
            DoubleJumping = false;
            JumpRequested = false;
            OnLandEvent();
        }

        public void OnStuck(Collider2D col)
        {
            OnStuckEvent(col);
        }

        /// <summary>
        /// Classifies the collision by the angle of the negated first contact normal, measured from
        /// world right. The acos of its dot product with right gives 0–180, which is mirrored to
        /// 180–360 when the normal points down. Example: (0, -1) gives acos(0) = 90, which is
        /// mirrored to 270.
        /// </summary>
        public void OnCollisionHelperEnter2D(Collision2D collision)
        {
            LastCollision = collision;
            // Calculate angle
            if (calculateCollisions)
            {
                var normal = -collision.contacts[0].normal;
                float angle = Mathf.Acos(Mathf.Clamp(Vector2.Dot(normal, Vector2.right), -1f, 1f)) * Mathf.Rad2Deg;
                if (normal.y < 0)
                {
                    angle = 360 - angle;
                }
                Debug.DrawRay(GroundCollider.transform.position, normal, Color.red, 10000);

                if (!MathfHelper.Between(angle, GroundLeftAngle, GroundRightAngle))
                {
                    if (MathfHelper.Between(angle, HeadHitBoxAngleLeft, HeadHitBoxAngleRight))
                    {
                        OnHeadHitBox(collision);
                        if (GroundLayer.Contains(collision.gameObject.layer))
                        {
                            // A head hit on ground-layer geometry replaces the remaining jump
                            // speed with the body's real vertical speed, ending the upward push.
                            JumpVelocity = GetComponent<Rigidbody2D>().velocity.y;
                        }
                        if (isGrounded && collision.collider != null && collision.gameObject.activeSelf && !Physics2D.GetIgnoreLayerCollision(collision.collider.gameObject.layer, cachedGameObject.layer))
                            OnStuck(collision.collider);
                    }
                    else
                    {
                        OnHitBox(collision);
                    }
                }
                else
                {
                    // A ground-angle contact lands the controller only if a fresh overlap also
                    // finds ground.
                    CheckGround();
                    if (!isGrounded && readyToBeGrounded)
                    {
                        isGrounded = true;
                        OnLand();
                    }
                    if (readyToBeGrounded)
                    {
                        OnLegHitBox(collision);
                    }
                }
            }
            else
            {
                if (!isGrounded)
                {
                    isGrounded = true;
                    OnLand();
                }
                OnLegHitBox(collision);
            }
        }

        #endregion

        /// <summary>
        /// Syncs isGrounded with a fresh overlap, then disables the component. Disabling runs
        /// OnDisable, which zeroes Velocity and cancels the repeating invokes.
        /// </summary>
        public override void Reset()
        {
            CheckGround();
            isGrounded = readyToBeGrounded;
            enabled = false;
            Jumping = false;
            DoubleJumping = false;
            JumpVelocity = 0;
            Velocity = Vector2.zero;
            GroundCollider.GetComponent<Collider2D>().enabled = true;
            ResetPartial();
        }

        #region ENABLE

        /// <summary>
        /// Takes the grounded state straight from the overlap, so a controller enabled in mid-air
        /// starts out airborne without raising any land or leave event.
        /// </summary>
        public void OnEnable()
        {
            CheckGround();
            isGrounded = readyToBeGrounded;
            OnEnablePartial();
            if (StabilizeOnGround)
            {
                InvokeRepeating("RecalculateStabilize", 0, 0.1f);
            }
        }

        public void OnDisable()
        {
            CancelInvoke("RecalculateStabilize");
            Velocity = Vector2.zero;
            OnDisablePartial();
        }

        #region StopCheck

        static LayerMask? stopCheckLayer;
        /// <summary>
        /// Shared by all instances: a mask of layers 9, 12 and 16, built on first use.
        /// </summary>
        static LayerMask StopCheckLayer
        {
            get
            {

                if (stopCheckLayer == null)
                {
                    stopCheckLayer = (LayerMask)((1 << 9) | (1 << 12) | (1 << 16));
                }

                return stopCheckLayer.Value;
            }
        }

        const string ForceStopCheckName = "ForceStopCheck";

        public void CancelForceStopCheck()
        {
            CancelInvoke(ForceStopCheckName);
        }

        public void EnableForceStopCheck()
        {
            InvokeRepeating(ForceStopCheckName, 0f, 0.1f);
        }

        [Label(Tooltip = "If its checked the enemy will stop before it falls down.")]
        public bool StopCheck;

        [HideConditional("StopCheck", true)]
        public Vector2 StopCheckPos;

        [HideConditional("StopCheck", true)]
        public float SCFrontDistance;

        [HideConditional("StopCheck", true)]
        public float SCDownDistance;

        /// <summary>
        /// Both rays start at StopCheckPos relative to the body and point in fixed world
        /// directions, down and left. If no ground lies within SCDownDistance, the controller
        /// stops. If ground is present, it also stops when the leftward ray hits within
        /// SCFrontDistance.
        /// </summary>
        public void ForceStopCheck()
        {
            if(Physics2D.Raycast(cachedTransform.position.Add(StopCheckPos), -Vector2.up, SCDownDistance, StopCheckLayer).collider != null)
            {
                if (Physics2D.Raycast(cachedTransform.position.Add(StopCheckPos), -Vector2.right , SCFrontDistance, StopCheckLayer).collider != null)
                {
                    ForceStop();
                }
            }
            else
            {
                ForceStop();
            }
        }

        public virtual void ForceStop()
        {
            CancelForceStopCheck();
            enabled = false;
            OnForceStop();
        }
        #endregion 

        #region PartialOverrides

        void OnEnablePartial()
        {
            // Cancelling first keeps repeated enables from stacking repeating checks.
            CancelForceStopCheck();
            if (StopCheck)
            {
                EnableForceStopCheck();
            }
        }

        void OnDisablePartial()
        {
            CancelForceStopCheck();
        }
        #endregion

        #region ResetPartial
        void ResetPartial()
        {
            CancelForceStopCheck();
        }
        #endregion
        #endregion
    }
}
