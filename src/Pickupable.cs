/*
 * Base for collectible pool objects. When the player's rigidbody enters the trigger, Trigger runs,
 * then OnPickUp applies the pickup and despawns it. A collider named Enemy_Magpie takes the object
 * instead. Anti-coin-magnet status blocks collection and plays a 0.3 second tween that slides the
 * object 2 units along x while shrinking it to zero, then despawns it.
 */
using RalroRo;
using RalroRo.Extensions;
using U = UnityEngine;

public class Pickupable : TileMapPoolBehaviourBase
{
	public virtual void ApplyPickup()
	{
	}

	private void OnTriggerEnter2D(U.Collider2D col)
	{
		// The null check keeps colliders that have no rigidbody from matching.
		if (this.Status != StatusEnum.AntiCoinMagnet && col.attachedRigidbody != null && col.attachedRigidbody == RalroRoSingleton<Player>.Instance.cachedRigidbody2D)
		{
			this.Trigger();
			this.OnPickUp();
		}
		else if (col.name == "Enemy_Magpie")
		{
			// The magpie records the object under its element UUID before this object is
			// despawned.
			col.GetComponent<Magpie>().AddPickedUpObject(this.baseScript.UUID, this);
			TileMapPool.Despawn(base.gameObject);
		}
	}

	public override void OnPlayerHitBoxCollision(bool playAnimation = true)
	{
	}

	public virtual void OnPickUp()
	{
		this.ApplyPickup();
		TileMapPool.Despawn(base.gameObject);
	}

	public void StartLerp(U.Transform t, float multiplier)
	{
		// If a lerp controller already drives the object, it is not started again.
		if (this.MovementController != null && this.MovementController.GetComponent<LerpMovementController>() != null)
		{
			return;
		}
		LerpMovementController lerpMovementController = this.cachedGameObject.CastOrGetOrAddComponent<LerpMovementController>(this.MovementController);
		lerpMovementController.Initialize(t, multiplier);
		this.MovementController = lerpMovementController;
	}

	public void OnAntiCoinMagneted()
	{
		// This guard stops repeat calls from restarting the shrink tween.
		if (this.Status == StatusEnum.AntiCoinMagnet)
		{
			return;
		}
		this.Status = StatusEnum.AntiCoinMagnet;
		U.Vector3 start = this.cachedTransform.position;
		ActionTween.Start(this, ref this.Scaleing, delegate(float f)
		{
			this.cachedTransform.position = start.AddX(U.Mathf.Lerp(0f, 2f, f));
			this.cachedTransform.localScale = U.Vector3.one.Lerp(new U.Vector3(0f, 0f, 0f), f);
		}, 0.3f, delegate()
		{
			// Scale is restored before the despawn so a reused pooled instance appears at full
			// size.
			this.cachedTransform.localScale = new U.Vector3(1f, 1f, 1f);
			TileMapPool.Despawn(this.cachedGameObject);
		}, true);
	}

	public TweenRunner<ActionTween> Scaleing;
}
