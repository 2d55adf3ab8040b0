/*
 * Exploding barrel on the tile map. Head, leg and body contact all take the same path. If the
 * barrel can be passed through, it is made penetrable. Otherwise an unprotected player is killed.
 * In every case it then dies, which hides it and starts an explosion at its position.
 */
using U = UnityEngine;
using Debug = UnityEngine.Debug;

public class BarrelBomb : TileMapPoolBehaviourBase
{
	public override void PlayerDieAction()
	{
		// Death by this barrel goes through the bomb death call, which also gets the barrel's
		// position.
		Player.DieByBomb(new CauseOfDeath
		{
			type = this.PlayerDeathType,
			PingObject = base.cachedGameObject
		}, 200f, this.cachedTransform.position, 5f);
	}

	public override void OnPlayerHeadCollision(bool playAnimation = true)
	{
		this.OnPlayerHitBoxCollision(playAnimation);
	}

	public override void OnPlayerLegCollision(bool playAnimation = true)
	{
		this.OnPlayerHitBoxCollision(playAnimation);
	}

	public override void OnPlayerHitBoxCollision(bool playAnimation = true)
	{
		if (this.IsObjectPenetrable())
		{
			this.MakeObjectPenetrable();
		}
		else
		{
			if (!this.IsPlayerProtected(true))
			{
				// The barrel is hidden before the kill. OnDie below hides it again and starts the
				// explosion, so every branch ends the same way.
				base.cachedGameObject.SetActive(false);
				this.KillThePlayer();
			}
		}
		this.OnDie(true, true, false);
		Debug.Log("OnPlayerHitBoxCollision");
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
		this.Destroying();
	}

	public void Destroying()
	{
		base.cachedGameObject.SetActive(false);
		Debug.Log("Destroying");
		Explosion.Pop(this.cachedTransform.position, false, true);
	}
}
