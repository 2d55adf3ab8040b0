/*
 * Hanging trap that stays kinematic after reset and turns dynamic when it comes into view, so it
 * falls. If its walk event is PlayerDie and it hits the player's body while the player is
 * unprotected, it kills the player. Its impact sound plays at most once per reset or reveal.
 */
using U = UnityEngine;

public class HangingTrap : PlatformObject
{
	public SoundEntry ImpactSound;

	private bool Soundplayed;

	public void OnCollisionEnter2D(U.Collision2D col)
	{
		// The player is recognised by comparing the contact's attached rigidbody with the player's
		// rigidbody.
		if (this.WalkEvent == OnPlayerCollisionActionEnum.PlayerDie && 
			col.collider.attachedRigidbody == RalroRoSingleton<Player>.Instance.GetComponent<U.Rigidbody2D>() && 
			!this.IsPlayerProtected(true))
		{
			this.OnHit();
		}
		if (!this.Soundplayed)
		{
			if (this.ImpactSound.Enabled)
			{
				AudioManager.PlaySound(this.ImpactSound.Name, this.transform);
				// Set only once the sound has actually played, so a disabled sound entry leaves
				// the flag false.
				this.Soundplayed = true;
			}
		}
	}

	public override bool OnHit()
	{
		this.KillThePlayer();
		return false;
	}

	public override void PlayerDieAction()
	{
		Player.Die(new CauseOfDeath
		{
			type = this.PlayerDeathType,
			PingObject = base.cachedGameObject
		});
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground)
	{
		base.RalroRoReset(element, ground);
		this.cachedRigidbody2D.isKinematic = true;
		this.Soundplayed = false;
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();
		this.cachedRigidbody2D.isKinematic = false;
		this.Soundplayed = false;
	}
}
