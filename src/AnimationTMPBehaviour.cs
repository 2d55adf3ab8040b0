/*
 * Pooled tile-map element that replays its child Animation on each reset and schedules its own
 * despawn after the clip length plus MinDelay. Freeing cancels that pending despawn by the same
 * UUID key.
 */
using UnityEngine;

public class AnimationTMPBehaviour : TileMapPoolBehaviourBase
{
	Animation animations;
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

	float? maxDuration;
	protected float MaxDuration
	{
		get
		{
			if (maxDuration == null)
			{
				maxDuration = Animations.clip.length;
			}
			// Only the clip length is cached; MinDelay is added on every read, so later changes to
			// it still apply.
			return maxDuration.Value + MinDelay;
		}
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		Animations.Stop();
		Animations.Rewind();
		Animations.Play();
		InvokeAction(()=>{Despawn();}, MaxDuration, baseScript.UUID);
	}

	public override void OnFree()
	{
		base.OnFree();
		CancelAction(baseScript.UUID);
	}

	public virtual void Despawn()
	{
		if (this.cachedGameObject != null)
		{
			TileMapPool.Despawn(cachedGameObject);
		}
	}
}
