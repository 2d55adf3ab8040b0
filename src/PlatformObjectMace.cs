/*
 * Kills the player with a bomb-style death pushed out from the mace, and removes the mace with an
 * explosion pop when it is struck while the player is protected or when a body hits it after the
 * player has died.
 */
using UnityEngine;

// This script handles the behavior of a platform object with a mace, including player interaction and explosion effects.
public class PlatformObjectMace : PlatformObject
{
	
    public PlatformObjectMace()
	{
	}

	public override bool CanReceiveMagicBlast 
	{
        get 
		{
			return false;
		}
    }

	public override void PlayerDieAction()
	{
		// The 300 force and 5 radius match the push given to colliding bodies.
		Player.DieByBomb(new CauseOfDeath()
		{
			type = PlayerDeathType, 
			Name = cachedGameObject.name, 
			PingObject = cachedGameObject
		}, 300f, cachedTransform.position, 5f);
	}

	public override void OnPlayerDie()
	{
		base.OnPlayerDie();
		TileMapPool.Despawn(cachedGameObject);
		AudioManager.Assets_Sounds_SoundSFX_Enemies_Witch_SFX_Witch_Taunt_01_wav.Play();
	}

	public void OnCollisionEnter2D(Collision2D col)
	{
		// Acts only once the player is dead and the other collider has a Rigidbody2D.
		if (col.collider.GetComponent<Rigidbody2D>() && !Player.isAlive)
		{
			col.collider.GetComponent<Rigidbody2D>().AddExplosionForce(300f, cachedTransform.position, 5f);
			TileMapPool.Despawn(cachedGameObject);
			Explosion.Pop(cachedTransform.position, false, true);
		}
	}

	public override void PlayHitAnim(bool isProtected)
	{
		base.PlayHitAnim(isProtected);
		if (isProtected)
		{
			TileMapPool.Despawn(cachedGameObject);
			Explosion.Pop(cachedTransform.position, false, true);
		}
	}
}
