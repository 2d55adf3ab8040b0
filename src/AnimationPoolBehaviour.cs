/*
 * Restarts a child Animation whenever the pooled object is reset and schedules its own despawn for
 * when the clip plus MinDelay has elapsed. Reset creates a new ID for each spawn and hands the
 * delayed Despawn to InvokeAction under that ID. Free passes the same ID to CancelAction.
 */
using System;
using UnityEngine;

public class AnimationPoolBehaviour : RalroRoBehaviour, IPoolEvents
{
    private Animation animations;

    protected Animation Animations
    {
        get
        {
            if (animations == null)
            {
                animations = GetComponentInChildren<Animation>();
            }
            return animations;
        }
    }

    public float MinDelay;

    private float? maxDuration;

    protected float MaxDuration
    {
        get
        {
            if (!maxDuration.HasValue)
            {
                maxDuration = Animations.clip.length;
            }
            // The clip length is cached on first read, but MinDelay is added on every read; for
            // example, a 1.5 s clip with MinDelay 0.25 gives 1.75.
            return maxDuration.Value + MinDelay;
        }
    }

    private string ID;

    #region Implementation of IPoolEvents

    public virtual void Reset()
    {
        // If despawning is done manually and the despawn action is invoked before the pool is given back 
        // we need to cancel the invoked action
        ID = Guid.NewGuid().ToString();
        Animations.Stop();
        Animations.Rewind();
        Animations.Play();
        InvokeAction(() => Despawn(), MaxDuration, ID, false);
    }

    public virtual void Free()
    {
        CancelAction(ID);
    }

    #region Custom Code

    public virtual void Despawn()
    {
        if (cachedGameObject != null)
        {
            ObjectPool.Despawn(cachedGameObject);
        }

    }
        #endregion

    #endregion
}
