/*
 * Pooled tile-map effect that restarts every child particle system on reset and then schedules its
 * own despawn. The delay is the longest duration plus start lifetime, plus MinDelay. The scheduled
 * action is keyed by the element UUID, and OnFree cancels it.
 */
using System.Linq;
using UnityEngine;
using RalroRo;

public class ParticleSystemTMPBehaviour : TileMapPoolBehaviourBase
{
	#region References

	ParticleSystem[] particleSystems;
	
	public float MinDelay = 0;

	#endregion

	#region Variables

	float? maxDuration;

	#endregion

	#region Accessors

	protected ParticleSystem[] ParticleSystems
	{
		get
		{
			if (particleSystems == null)
				particleSystems = GetComponentsInChildren<ParticleSystem>();
			return particleSystems;
		}
	}
	protected float MaxDuration
	{
		get
		{
			if (!maxDuration.HasValue)
				maxDuration = ParticleSystems.Max(p => p.duration + p.startLifetime);
			return maxDuration.Value + MinDelay;
		}
	}

	#endregion

	#region Methods

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);

		var p = ParticleSystems.Length;
		for (int i = 0; i < p; i++)
		{
			// Stop, then Clear, then Play restarts the effect from empty.
			ParticleSystems[i].Stop(true);
			ParticleSystems[i].Clear(true);
			ParticleSystems[i].Play(true);
		}
		AutoDispose();
	}

	public virtual void AutoDispose()
	{
		InvokeAction(() => Despawn(), MaxDuration, baseScript.UUID, false);
	}

	public virtual void ClearAllParticles()
	{
		System.Array.ForEach(ParticleSystems, p => p.Clear(true));
	}

	public override void OnFree()
	{
		base.OnFree();
		// Cancels the pending despawn so a freed object is not despawned later by a stale timer.
		CancelAction(baseScript.UUID);
	}

	public virtual void Despawn()
	{
		if (cachedGameObject != null)
			TileMapPool.Despawn(cachedGameObject);
	}

	#endregion
}
