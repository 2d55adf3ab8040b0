/*
 * Restarts every ParticleSystem on this object and its children each time ObjectPool spawns it,
 * and schedules its return to the pool. Reset passes a fresh ID to InvokeAction; Free, called by
 * ObjectPool.Despawn, hands that ID to CancelAction.
 */
using System;
using System.Linq;
using UnityEngine;

public class ParticleSystemPoolBehaviour : RalroRoBehaviour, IPoolEvents
{
    protected ParticleSystem[] ParticleSystems
    {
        get
        {
            if (particleSystems == null)
            {
                particleSystems = GetComponentsInChildren<ParticleSystem>();
            }
            return particleSystems;
        }
    }

    private ParticleSystem[] particleSystems;

    public float MinDelay = 0.0f;

    private float? maxDuration;

    private string ID;

    protected float MaxDuration
    {
        get
        {
            if (!maxDuration.HasValue)
            {
                // Cached on first read, so later changes to the systems are not seen;
                // Enumerable.Max throws on an empty array, so at least one ParticleSystem must
                // exist.
                maxDuration = Mathf.Max(
                    ParticleSystems.Max(p => p.startLifetime),
                    ParticleSystems.Max(p => p.duration));
            }

            // MinDelay is added on each read: longest lifetime 1.5 and longest duration 2 with
            // MinDelay 0.5 give 2.5 seconds.
            return maxDuration.Value + MinDelay;
        }
    }

    public virtual void Reset()
    {
        ID = Guid.NewGuid().ToString();

        for (int i = 0, l = ParticleSystems.Length; i < l; i++)
        {
            ParticleSystems[i].Stop(true);
            ParticleSystems[i].Clear(true);
            ParticleSystems[i].Play(true);
        }

        AutoDispose();
    }

    public virtual void AutoDispose()
    {
        InvokeAction(Despawn, MaxDuration, ID, false);
    }

    public virtual void ClearAllParticles()
    {
        System.Array.ForEach(ParticleSystems, p => p.Clear(true));
    }

    public virtual void Free()
    {
        CancelAction(ID);
    }

    public virtual void Despawn()
    {
        if (cachedGameObject != null)
        {
            ObjectPool.Despawn(cachedGameObject);
        }
    }
}
