/*
 * Platform that breaks on its first hit after reset. That hit plays the destroy animation and
 * returns true without the base hit handling. Later hits fall through to PlatformObject.OnHit. Any
 * trigger entry only marks it destroyed, replacing the base lethal trigger check. An earthquake
 * counts as a hit.
 */
using U = UnityEngine;

public class PlatformObjectDestroyable : PlatformObject
{
	private bool destroyed;

	public override void OnTriggerEnter2D(U.Collider2D col)
	{
		if (!this.destroyed)
		{
			this.destroyed = true;
		}
	}

	public override bool OnHit()
	{
		if (!this.destroyed)
		{
			// Animation must be set here, unlike in the base class, which checks it for null.
			this.Animation.Destroy();
			this.destroyed = true;
			return true;
		}
		return base.OnHit();
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground)
	{
		base.RalroRoReset(element, ground);
		this.destroyed = false;
		if (this.Animation != null)
		{
			this.Animation.Idle();
		}
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
	}

	public override void OnEarthQuake()
	{
		this.Hit();
	}
}
