/*
 * Drives an object along a list of path modifiers one at a time, placing it each tick at the point
 * that matches its progress on the current path. Initialize supplies the moving transform and the
 * modifiers. Enabling starts a coroutine that calls Invoker every physics step when a rigidbody is
 * cached, or every frame when it is not. Invoker runs a small state machine: in the created state
 * it waits until the current modifier may start, and in the started state it moves the object and
 * raises events. When a path ends, Invoker either picks the next modifier through the skip set and
 * RecalculateCurrentIndex or stops. Finished modifiers join the skip set so they are not picked
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalroRo;
using RalroRo.Extensions;
using UnityEngine;

public class SplineMovementController : MovementController {
    /// <summary>
    /// State values: waiting for the current modifier to start, moving along it, and done after the
    /// last one.
    /// </summary>
    private const int StateCreated  = 0;
    private const int StateStarted  = 1;
    private const int StateFinished = 2;

    private int currentIndex;

    /// <summary>
    /// Seconds elapsed on the current path in Speed and Time mode, compared with maxDelta, the
    /// planned duration.
    /// </summary>
    private float    currentDelta;
    private float    endPosition;
    /// <summary>
    /// Fall detection is armed when a path that moves y starts, and cleared once OnStartsFalling
    /// has fired.
    /// </summary>
    private bool     checkFallState;
    private int      fallingCounter;
    private float    fallCheckLastY;

    /// <summary>
    /// Set by RecalculateCurrentIndex when no further modifier qualifies; the finish branch then
    /// sets the index to -1 and disables the controller.
    /// </summary>
    private bool     disableOnFinish;
    private int      state;
    private Transform movingTransform;
    private List<MovementModifier> modifiers;
    private float    startPosition;
    private float    maxDelta;
    /// <summary>
    /// A per-tick rise of the path point's y below this value counts as falling.
    /// </summary>
    public  float    FallThreshold = 0.1f;

    /// <summary>
    /// The point from the previous tick, used as the "from" point when the object is rotated toward
    /// the new point.
    /// </summary>
    private Vector3  previousPointOnPath;
    private TileMapPoolBehaviourBase behaviour;
    private Controller2D controller2D;
    private MovingJumpingEnemyAnimation jumpController;

    private IEnumerator InvokerCache;
    public event Action<int>     OnStart        = delegate { };
    public event Action<Vector3> OnPointChanged = delegate { };
    public event Action          OnStartsFalling= delegate { };
    public event Action<int>     OnFinished     = delegate { };

    /// <summary>
    /// Indexes that RecalculateCurrentIndex must not pick; each finished modifier is added here.
    /// </summary>
    private HashSet<int> skipIndexes = new HashSet<int>();

    public int CurrentIndex {
        get { return currentIndex; }
    }

    public int State {
        get { return state; }
    }

    public bool IsActive {
        get { return (state == StateStarted); }
    }

    /// <summary>
    /// This is the progress along the current path, from 0 to 1. For Speed and Time mode it is
    /// elapsed time over the planned duration; for DynamicSpeed it is the x travelled over the x
    /// span, e.g. start 2, end 12, x 7 gives 0.5.
    /// </summary>
    private float currentPercentage {
        get {
            if (modifiers[currentIndex].Type != SplineMovementType.DynamicSpeed) {
                return currentDelta / maxDelta;
            }

            return currentPositionNormalized / endPositionNormalized;
        }
    }

    private bool isFinished {
        get {
            if (modifiers[currentIndex].Type != SplineMovementType.DynamicSpeed) {
                return currentDelta >= maxDelta;
            }

            return currentPositionNormalized >= endPositionNormalized;
        }
    }

    private float currentPositionNormalized {
        get { return movingTransform.position.x - startPosition; }
    }

    private float endPositionNormalized {
        get { return endPosition - startPosition; }
    }

    private void InitFallCheck() {
        checkFallState = true;
        fallingCounter = 0;
    }

    /// <summary>
    /// Returns to the first modifier in the waiting state and forgets all skips, leaving the
    /// controller disabled until it is enabled again.
    /// </summary>
    public override void Reset() {
        state = StateCreated;
        currentIndex = 0;
        skipIndexes.Clear();
        enabled = false;
    }

    public void OnEnable() {
        if (!enabled) {
            return;
        }
        // With a rigidbody the tick follows WaitForFixedUpdate, so MovePosition runs in step with
        // physics; the handle is kept so OnDisable can stop it.
        if (cachedRigidbody2D != null) {
            StartCoroutine(InvokerCache = FixedInvoker());
        } else {
           StartCoroutine(InvokerCache = NonFixedInvoker());
        }
    }

    public void OnDisable() {
        if (InvokerCache != null) {
            StopCoroutine(InvokerCache);
        }
    }

    /// <summary>
    /// Binds the moving object and its modifiers and looks up optional helpers on it; behaviour and
    /// jumpController are null-checked wherever they are used.
    /// </summary>
    public void Initialize(Transform pTransform, List<MovementModifier> pModifier) {
        if (cachedTransform == null) {
            AssignCachedComponents();
        }
        movingTransform = pTransform;
        modifiers       = pModifier;
        GameObject gameObject = movingTransform.gameObject;
        behaviour       = gameObject.GetComponent<TileMapPoolBehaviourBase>();
        controller2D    = gameObject.GetComponent<Controller2D>();
        // Inactive children are searched too, and only the first animation found is used.
        MovingJumpingEnemyAnimation[] jumpings = gameObject.GetComponentsInChildren<MovingJumpingEnemyAnimation>(true);
        if (jumpings.Length > 0) {
            jumpController = jumpings[0];
        }
        if (pModifier.Count > 0) {
            MovementModifier movementModifier = pModifier[0];
            // Snaps this component's transform to the start of the first path before any movement,
            // optionally applying the start scale and turning off the collider.
            if (movementModifier.RepositionOnLoad) {
                cachedTransform.position = movementModifier.Path[0];
                if (movementModifier.SetScale) {
                    cachedTransform.localScale = movementModifier.StartScale;
                }

                if (movementModifier.DisableCollider && behaviour != null) {
                    behaviour.DisableCollider();
                }
            }
        }
    }

    private IEnumerator FixedInvoker() {
        for (;;) {
            Invoker(true);
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator NonFixedInvoker() {
        for (;;) {
            Invoker(false);
            yield return null;
        }
    }

    /// <summary>
    /// Draws every modifier's path in cyan in the editor while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (modifiers.Count > 0) {
            foreach(MovementModifier movementModifier in modifiers) {
                iTween.DrawPath(movementModifier.Path, Color.cyan, 0f);
            }
        }
    }

    /// <summary>
    /// Moves the first path's start point; both starting and RecalculateCurrentIndex compare
    /// Path[0].x with the object's x, so this also shifts where that modifier may begin.
    /// </summary>
    public void RepositionPathNode(Vector3 position) {
        modifiers[0].Path[0] = position;
    }

    public void InvokeOnStart() {
        OnStart.Invoke(currentIndex);

        if (jumpController != null) {
            jumpController.Jump();
        }

        if (behaviour != null) {
            behaviour.InvokeIfExists("OnDisableParticles");
        }

        // The body is kinematic while on a path so physics forces do not fight the scripted
        // movement; InvokeOnFinished turns this back off.
        if (cachedRigidbody2D) {
            cachedRigidbody2D.isKinematic = true;
        }
    }

    public void InvokeOnStartsFalling() {
        OnStartsFalling.Invoke();
    }

    public void InvokeOnFinished() {
        OnFinished.Invoke(currentIndex);

        if (jumpController != null) {
            jumpController.Land();
        }

        if (behaviour != null) {
            behaviour.InvokeIfExists("OnEnableParticles");
        }
        if (cachedRigidbody2D) {
            cachedRigidbody2D.isKinematic = false;
        }
    }

    /// <summary>
    /// One tick of the state machine; hasRigidbody selects fixed or frame delta time, and
    /// MovePosition or direct transform writes.
    /// </summary>
    public void Invoker(bool hasRigidbody) {
        if (modifiers == null) {
            return;
        }

        if (state == StateCreated) {
            // -1 is set by the finish branch when no modifier was left, so the controller switches
            // itself off.
            if (currentIndex == -1) {
                enabled = false;
                return;
            }

            var current = modifiers[currentIndex];
            // DynamicSpeed progress comes from the object's own x, so that mode always waits until
            // the object reaches the path start.
            current.WaitForPosition |= current.Type == SplineMovementType.DynamicSpeed;
            // A path starts when waiting is off or the object's x has reached the path's first x,
            // for example a path starting at 4 with the object at 4.2 starts now.
            if (!current.WaitForPosition || current.Path[0].x <= movingTransform.position.x) {
                state = StateStarted;
                InvokeOnStart();
                // Time mode hands the whole path to iTween and counts its Value in seconds, so the
                // finish events and collider restore below run once iTween is done.
                if (current.Type == SplineMovementType.Time) {
                    iTween.MoveTo(movingTransform.gameObject, iTween.Hash (
                        "name", "Test",
                        "path", current.Path,
                        "time", current.Value,
                        "delay", 0,
                        "easetype", iTween.EaseType.linear,
                        "movetopath", false));
                    maxDelta          = current.Value;
                    currentDelta      = 0f;
                } else if (current.Type == SplineMovementType.Speed) {
                    // The duration is the horizontal span divided by speed: a path whose x runs
                    // from 2 to 12 at Value 5 takes 2 seconds.
                    maxDelta 		  = Mathf.Abs (current.Path.Last().x - current.Path.First().x) / current.Value;
                    currentDelta 	  = 0f;
                } else if (current.Type == SplineMovementType.DynamicSpeed) {
                    // Progress is measured from the x where the object stood when the path
                    // started, not from the path's first x.
                    startPosition      = movingTransform.position.x;
                    endPosition        = current.Path.Last().x;
                }

                // Only directions that move y arm the fall check.
                if (current.Direction == DirectionEnum.YZ ||
                    current.Direction == DirectionEnum.XY ||
                    current.Direction == DirectionEnum.XYZ||
                    current.Direction == DirectionEnum.Y) {
                    InitFallCheck();
                }

                if (current.DisableCollider && behaviour != null) {
                    behaviour.DisableCollider();
                }
                // With StopCheck set, controller2D is off while the path runs and is turned back
                // on at finish.
                if (controller2D != null && controller2D.StopCheck) {
                    controller2D.enabled = false;
                }
            }
        } else if (state == StateStarted) {
            var current    = modifiers[currentIndex];
            // Time also advances in DynamicSpeed mode, where it plays no part in progress.
            if (hasRigidbody) {
                currentDelta += Time.fixedDeltaTime;
            } else {
                currentDelta += Time.deltaTime;
            }

            // The point is reported to listeners before the finish check, so the point on the tick
            // that ends the path is reported too.
            var point = iTween.PointOnPath(current.Path, currentPercentage);
            OnPointChanged.Invoke(point);
            if (!isFinished) {
                if (hasRigidbody) {
                    // With a rigidbody, only Y, YZ, XY and XYZ move the body; Y and YZ take y from
                    // the path while x advances by controller2D's MovementSpeed each step.
                    switch (current.Direction)
                    {
                        case DirectionEnum.Y:
                        case DirectionEnum.YZ:
                            cachedRigidbody2D.MovePosition(new Vector2(movingTransform.position.x + controller2D.MovementSpeed * Time.fixedDeltaTime, point.y));
                            break;
                        case DirectionEnum.XY:
                        case DirectionEnum.XYZ:
                            cachedRigidbody2D.MovePosition(point);
                            break;
                    }
                } else {
                    // Without a rigidbody the transform is written directly, and the axes the
                    // direction leaves out keep their current values.
                    switch (current.Direction) {
                        case DirectionEnum.X:
                            movingTransform.position = movingTransform.position.SetX(point.x);
                            break;
                        case DirectionEnum.Y:
                            movingTransform.position = movingTransform.position.SetY(point.y);
                            break;
                        case DirectionEnum.Z:
                            movingTransform.position = movingTransform.position.SetZ(point.z);
                            break;
                        case DirectionEnum.XY:
                            movingTransform.position = movingTransform.position.SetXY(point.x, point.y);
                            break;
                        case DirectionEnum.XZ:
                            movingTransform.position = movingTransform.position.SetXZ(point.x, point.z);
                            break;
                        case DirectionEnum.YZ:
                            movingTransform.position = movingTransform.position.SetYZ(point.y, point.z);
                            break;
                        case DirectionEnum.XYZ:
                            movingTransform.position = point;
                            break;
                    }
                }

                if (current.SetRotation) {
                    // Turns the object from last tick's point toward this one.
                    movingTransform.rotation = QuaternionExtension.LookRotation2D(previousPointOnPath, point);
                }

                if (current.SetScale) {
                    // Scale follows progress linearly, so at progress 0.5 it is halfway between
                    // the start and end scale.
                    cachedTransform.localScale = Vector3.Lerp(current.StartScale, current.EndScale, currentPercentage);
                }

                if (checkFallState) {
                    // The check runs from the fifth tick on: a y that rises by less than
                    // FallThreshold since the previous tick, or drops, fires OnStartsFalling once
                    // per path.
                    if (fallingCounter > 3 && (point.y - fallCheckLastY < FallThreshold)) {
                        checkFallState = false;
                        InvokeOnStartsFalling();
                    }

                    fallingCounter++;
                    fallCheckLastY = point.y;
                }
            } else {
                // The last modifier ends the run; any other returns to waiting for the next one.
                state = currentIndex == modifiers.Count-1 ? StateFinished : StateCreated;
                InvokeOnFinished();
                if(state == StateCreated)
                {
                    // Marks the finished modifier as skipped and picks the next; if none
                    // qualifies, the index stays on it and disableOnFinish is set, which the code
                    // below acts on.
                    AddSkip(currentIndex);
                    state = currentIndex >= modifiers.Count ? StateFinished : StateCreated;
                }
                if(state == StateFinished)
                {
                    // Disabling stops the tick coroutine through OnDisable, but the rest of this
                    // call still runs.
                    enabled = false;
                }
                if (current.DisableCollider && behaviour != null) {
                    behaviour.EnableCollider();
                }
                if (current.SetRotation) {
                    movingTransform.rotation = Quaternion.identity;
                }
                if (controller2D != null && controller2D.StopCheck) {
                    controller2D.enabled = true;
                }
                // Reached when no modifier was left to pick, so the next Invoker call finds -1 and
                // nothing restarts.
                if (disableOnFinish) {
                    currentIndex = -1;
                    enabled      = false;
                }
            }

            previousPointOnPath = point;
        }
    }

    public void AddSkip(int index) {
        // Passing -1 or the current index both skip the current modifier.
        skipIndexes.Add(index == currentIndex || index == -1 ? currentIndex : index);
        RecalculateCurrentIndex();
    }

    public void RemoveSkip(int index) {
        skipIndexes.Remove(index);
        RecalculateCurrentIndex();
    }

    /// <summary>
    /// This picks the first modifier that is not skipped and starts at or ahead of the object's x.
    /// A modifier that has started keeps running; the pick waits until it finishes. If none is
    /// found while one was running, that one is kept so it can finish, and then the controller
    /// stops.
    /// </summary>
    public void RecalculateCurrentIndex() {
        if (state == StateStarted) {
            return;
        }
        var previousIndex = currentIndex;
        currentIndex   = -1;
        for (int i = 0; i < modifiers.Count; i++) {
            // Skipped indexes and paths that start behind the object are passed over: with paths
            // starting at x 0, 5 and 10 and the object at 6, index 2 is picked.
            if (skipIndexes.Contains(i) || modifiers[i].Path[0].x < movingTransform.position.x) {
                continue;
            }

            currentIndex = i;
            break;
        }

        if (currentIndex == -1) {
            if (previousIndex > -1) {
                disableOnFinish = true;
                currentIndex    = previousIndex;
            } else {
                // Nothing to run or finish, so the controller stops.
                enabled = false;
            }
        } else {
            disableOnFinish = false;
            // Enabling restarts the tick coroutine if the controller was off.
            enabled         = true;
        }
    }
}
