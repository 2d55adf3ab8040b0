/*
 * Falling rock for the dragon boss stage. It stays kinematic after reset. If the boss exists, a
 * coroutine waits for the player to come within RoarDistance (CustomInt 1) or CheckDistance of the
 * rock. Roaring triggers the boss roar and then the distance wait. Release goes through
 * RalroRoOnBecameVisible to the movement controller, which makes the body dynamic and, for
 * CustomInt 1, tells the boss to drop debris. Hitting Ground2D shakes the camera and plays a stone
 * impact.
 */
using System.Collections;
using U = UnityEngine;

public class PlatformDragonRock : PlatformObject
{
	public float RoarDistance;

	public float CheckDistance;

	public void OnCollisionEnter2D(U.Collision2D col)
	{
		if (col.collider.GetComponent<Ground2D>())
		{
			MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f);
			AudioManager.Assets_Sounds_SoundSFX_Impact_Stone_SFX_Impact_Stone_Lg_01_wav.Play();
		}
	}

	public override bool OnHit()
	{
		// Player hits have no effect on the rock.
		return false;
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground)
	{
		base.RalroRoReset(element, ground);
		this.cachedRigidbody2D.isKinematic = true;
		// Stops waits left over from an earlier use of the pooled rock before new ones start.
		base.StopAllCoroutines();
		if (DragonBossFront.Instance != null)
		{
			if (this.baseScript.CustomInt == 1)
			{
				base.StartCoroutine(this.RoarPosition());
			}
			else
			{
				base.StartCoroutine(this.WaitForPosition());
			}
		}
	}

	private IEnumerator RoarPosition()
	{
		// Example: with the rock at x 50 and RoarDistance 10, the loop waits until the player
		// reaches x 40.
		while (RalroRoSingleton<Player>.Instance.cachedTransform.position.x < this.cachedTransform.position.x - this.RoarDistance)
		{
			yield return new U.WaitForEndOfFrame();
		}
		this.Roar();
		yield break;
	}

	private IEnumerator WaitForPosition()
	{
		while (RalroRoSingleton<Player>.Instance.cachedTransform.position.x < this.cachedTransform.position.x - this.CheckDistance)
		{
			yield return new U.WaitForEndOfFrame();
		}
		this.RalroRoOnBecameVisible();
		yield break;
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();
		this.EnableMovementController();
	}

	public override void OnEnableMovementController()
	{
		base.OnEnableMovementController();
		this.cachedRigidbody2D.isKinematic = false;
		if (DragonBossFront.Instance != null && this.baseScript.CustomInt == 1)
		{
			DragonBossFront.Instance.FallDerbises();
		}
		// The rock is now released, so any pending distance waits are stopped.
		base.StopAllCoroutines();
	}

	public void Roar()
	{
		if (DragonBossFront.Instance != null && this.baseScript.CustomInt == 1)
		{
			base.StopAllCoroutines();
			DragonBossFront.Instance.Roar();
			// After the roar, the rock still waits for CheckDistance before it falls.
			base.StartCoroutine(this.WaitForPosition());
		}
	}
}
