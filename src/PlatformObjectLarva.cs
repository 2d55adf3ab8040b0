/*
 * Larva platform. A body contact counts as a hit instead of killing the player. When it is hit
 * while the player is protected, it spawns its precached death particle, despawns and plays the
 * jump-on sound. Otherwise the normal hit animation plays. Death also despawns it.
 */
using U = UnityEngine;

public class PlatformObjectLarva : PlatformObject
{
	private const string DeathParticleName = "Larva_Death";

	public override void Precache()
	{
		base.Precache();
		// One death particle is preloaded so the first larva death doesn't have to create it.
		TileMapPool.PreloadElement(TileMapPool.GetGameObject(DeathParticleName), 1);
	}

	public override void OnPlayerHitBoxCollision(bool playAnimation = true)
	{
		this.Hit();
	}

	public override void PlayHitAnim(bool isProtected)
	{
		if (isProtected)
		{
			TileMapPool.InstantiateElement(DeathParticleName, this.cachedTransform.position, null);
			TileMapPool.Despawn(base.cachedGameObject);
			// The jump-on entry's sound plays here, even though the object has already been
			// despawned.
			this.Animation.JumponAnim.SoundEntry.Play(null);
			return;
		}
		base.PlayHitAnim(isProtected);
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
		TileMapPool.Despawn(base.cachedGameObject);
	}
}
