/*
 * Base for platform objects. Head and leg contact call Hit, and body contact kills an unprotected
 * player. OnHit acts once per reset: a penetrable object becomes passable; otherwise it bursts its
 * particles, plays its hit animation and, for a PlayerDie walk event, kills the player or lets a
 * protected player through. A linked water ground splashes on every acted hit. Death makes the
 * object penetrable and can pay out coins and score.
 */
using RalroRo.Extensions;
using U = UnityEngine;

public class PlatformObject : TileMapPoolBehaviourBase
{
	public override void OnPlayerHeadCollision(bool playAnimation = true)
	{
		this.Hit();
	}

	public override void OnPlayerHitBoxCollision(bool playAnimation = true)
	{
		if (!this.IsPlayerProtected(true))
		{
			this.KillThePlayer();
		}
	}

	public override void OnPlayerLegCollision(bool playAnimation = true)
	{
		base.OnPlayerLegCollision(playAnimation);
		this.Hit();
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		this.isActive = true;
		this.platformScript = element;
	}

	public override bool OnHit()
	{
		if (!this.isActive)
		{
			return false;
		}
		if (this.IsObjectPenetrable())
		{
			this.MakeObjectPenetrable();
		}
		else
		{
			int i = 0;
			int num = this.Particles.Length;
			while (i < num)
			{
				// Emitting maxParticles bursts each system to its full capacity at once.
				this.Particles[i].Emit(this.Particles[i].maxParticles);
				i++;
			}
			if (this.WalkEvent == OnPlayerCollisionActionEnum.PlayerDie)
			{
				if (this.IsPlayerProtected(true))
				{
					this.MakeObjectPenetrable();
					this.PlayHitAnim(true);
				}
				else
				{
					this.PlayHitAnim(false);
					if (this.WalkEvent == OnPlayerCollisionActionEnum.PlayerDie)
					{
						this.KillThePlayer();
					}
				}
			}
			else
			{
				this.PlayHitAnim(false);
			}
		}
		// A non-empty WaterUUID links the platform to a water ground, which is splashed at
		// WaterIndex.
		if (!string.IsNullOrEmpty(this.platformScript.WaterUUID))
		{
			TileMapPool.GetGround<Water>(this.platformScript.WaterUUID).Splash(this.platformScript.WaterIndex, -0.4f);
		}
		// This is cleared before the base call, so any later OnHit returns false at once until the
		// next reset.
		this.isActive = false;
		return base.OnHit();
	}

	public virtual void PlayHitAnim(bool isProtected)
	{
		if (this.Animation != null)
		{
			this.Animation.Jumpon();
		}
	}

	public virtual void OnTriggerEnter2D(U.Collider2D col)
	{
		// Only the player's ground collider counts as a lethal contact here.
		if (col == RalroRoSingleton<Player>.Instance.characterController2D.GroundCollider.GetComponent<U.Collider2D>() && !this.IsPlayerProtected(true))
		{
			this.KillThePlayer();
		}
		// The jump-on animation is replayed only when it is not already running, so steady contact
		// doesn't keep restarting it.
		if (this.Animation != null && !this.Animation.JumponAnim.IsPlaying())
		{
			this.Animation.Jumpon();
		}
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();
		if (this.Animation != null)
		{
			this.Animation.Idle();
		}
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
		this.MakeObjectPenetrable();
		// Coins and score fly only when dropCoin is set and Worth is positive.
		if (dropCoin && this.Worth > 0)
		{
			FlyingCoinPackManager.FlyPack(this.Worth, null);
			FlyingScoresGUI.Fly(this.Worth, this.cachedTransform.position);
		}
	}

	public override void PlayerDieAction()
	{
		Player.Die(new CauseOfDeath
		{
			type = this.PlayerDeathType,
			Name = this.cachedGameObject.name,
			PingObject = base.cachedGameObject
		});
	}

	public override void OnPlayerDie()
	{
		base.OnPlayerDie();
		this.MakeObjectPenetrable();
	}

	public override void OnRopeSplit()
	{
		base.OnRopeSplit();
		// A split rope kills the object with a coin drop.
		this.Die(true, true, true);
		this.OnRopeSplitSound.Play(null);
	}

	public PlatformObjectAnimation Animation;

	public U.ParticleSystem[] Particles;

	public SoundEntry OnRopeSplitSound;

	protected TileMapElement platformScript;

	private bool isActive;
}
