/*
 * Runs a background copy of the boss that enters from off screen and chases the player.
 * RalroRoReset parks it 1000 units to the left in Wait and polls CheckForRightPosition. Once the
 * player passes its start x, it appears at the camera's left edge, starts its run clip, music,
 * particles and movement controller, and eases its lead from 12.5 to 25. In Run, FixedUpdate keeps
 * it ForwardDistance ahead of the player. Trigger contact kills it through Die, whose OnDie runs
 * Pain and fades the music. A force stop or SpeedUp instead widens the lead, and SpeedUp also
 * despawns it when its tween ends.
 */
using System.Collections.Generic;
using System.Linq;
using RalroRo;
using UnityEngine;

public class SmorgonMagmaBackground : TileMapPoolBehaviourBase
{
	private const float ForwardDistanceMax = 25;
	public enum SmorgonState
	{
		Idle,
		Run,
		Pain,
		Die,
		Wait
	}

	private AudioSourceComp music;

	/// <summary>
	/// Pain subtracts one from this, and when it reaches 0 the spline controller is disabled.
	/// </summary>
	public int Life = 0;

	private float ForwardDistance;

	public Transform Head;

	public Animation SmorgonAnimation;

	public bool isAlive = true;

	Vector3 StartPos;
	SplineMovementController splineController;

	/// <summary>
	/// Collects the child particle systems on first access and reuses the list afterwards.
	/// </summary>
	protected List<ParticleSystem> ParticleSystems
	{
		get
		{
			if (particleSystems == null)
			{
				particleSystems = GetComponentsInChildren<ParticleSystem>().ToList();
			}

			return particleSystems;
		}
	}

	List<ParticleSystem> particleSystems;

	public float StartPositionFromPlayer = -14f;

	SmorgonState smorgonState;

	public override bool CanHitByEarthQuake(Collider2D col)
	{
		return false;
	}

	#region Position

	private Vector3 positionInternal;

	#endregion

	public void FixedUpdate()
	{
		positionInternal = cachedTransform.position;

		switch (smorgonState)
		{
			case SmorgonState.Run:
				// Each step covers Time.deltaTime of the gap to the player's x + ForwardDistance,
				// e.g. 2% of the gap at 0.02 s.
				float target = Mathf.Lerp(positionInternal.x, RalroRoSingleton<Player>.Instance.cachedTransform.position.x + ForwardDistance, Time.deltaTime);
				cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetX((target - positionInternal.x) / Time.fixedDeltaTime);

				break;

			case SmorgonState.Pain:

				// Once the player is more than 50 units ahead, the run clip is queued and the
				// state switches to Die, which has no case here.
				if (RalroRoSingleton<Player>.Instance.cachedTransform.position.x - 50f > cachedTransform.position.x)
				{
					SmorgonAnimation.CrossFadeQueued("run");
					smorgonState = SmorgonState.Die;
				}

				break;
		}
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);

		((CircleCollider2D)GetComponent<CircleCollider2D>()).enabled = true;

		StartPos = cachedTransform.position;

		ForwardDistance = ForwardDistanceMax;
		smorgonState = SmorgonState.Wait;

		#region Position
		// Parked 1000 units left of its placed position until the player reaches StartPos.
		positionInternal = cachedTransform.position.AddX(-1000f);
		cachedTransform.position = positionInternal;
		#endregion

		InvokeRepeating("CheckForRightPosition", 0.1f, 0.05f);

		MovementController mc;
		// The spline lookup runs only when movement modifiers exist. The handler is removed before
		// it is added, so resets keep one subscription.
		if (MovementModifiers != null && MovementModifiers.Count > 0
			&& AdditionalMovementControllers.TryGetValue(typeof(SplineMovementController), out mc))
		{
			splineController = (SplineMovementController)mc;
			
			splineController.OnFinished -= splineControllerOnFinished;
			splineController.OnFinished += splineControllerOnFinished;
		}
	}

	void splineControllerOnFinished(int obj)
	{
		AudioManager.Assets_Sounds_SoundSFX_Horse_SFX_Amb_HorseNoises_01_wav.Play();
		AudioManager.Assets_Sounds_SoundSFX_Impact_Stone_SFX_Impact_Stone_Lg_01_wav.Play();
	}

	/// <summary>
	/// The empty override skips the base call here; CheckForRightPosition makes that call when the
	/// player arrives.
	/// </summary>
	public override void RalroRoOnBecameVisible()
	{
	}

	void CheckForRightPosition()
	{
		if (RalroRoSingleton<Player>.Instance.cachedTransform.position.x > StartPos.x)
		{
			CancelInvoke("CheckForRightPosition");

			// Enters at the camera's left edge, at its original height, from rest.
			positionInternal = StartPos.SetX(MainCamera.CameraLeftCorner.x);
			cachedTransform.position = positionInternal;
			cachedRigidbody2D.velocity = Vector2.zero;
			smorgonState = SmorgonState.Run;

			SmorgonAnimation.Play("run");

			AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_HorseNeigh_Smorgan_wav.Play();

			music = MusicManager.StartSmorgon();

			base.RalroRoOnBecameVisible();

			EnableMovementController();

			for (int i = 0, len = ParticleSystems.Count; i < len; i++)
			{
				ParticleSystems[i].Play(true);
			}

			GameManager.FrameEnumerator(1, t =>
			{
				// The lead starts at 12.5 at t = 0 and reaches 25 at t = 1.
				ForwardDistance = ForwardDistanceMax / 2f + t / 1f * ForwardDistanceMax / 2f;
			});
		}
	}

	public override void Precache()
	{
		base.Precache();

		AudioManager.Assets_Sounds_Music_Bosses_SmorgonMagma_BrisaBex_SmorgonMagma_wav.PreLoad();
	}

	public override void RalroRoOnBecameInvisible()
	{
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);

		Pain();
		music.Stop(0.5f);
	}

	void Pain()
	{
		Life--;

		SmorgonAnimation.CrossFade("death");

		smorgonState = SmorgonState.Die;

		if (Life == 0 && splineController != null)
		{
			splineController.enabled = false;
		}

		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav.Play();
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_HorseNeigh_Smorgan_wav.Play();
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_Shout_01_wav.Play();
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		// Any trigger other than a SwitchObject or the BossSignal object kills it.
		if (col.GetComponent<SwitchObject>() == null && col.name != "BossSignal")
		{
			Die(false, true, true);
		}
	}

	public override void RalroRoForceStopMovement()
	{
		base.RalroRoForceStopMovement();

		// A dying boss ignores the force stop. Otherwise it laughs and its lead grows to 25 + 50 =
		// 75 at t = 2.5.
		if (smorgonState == SmorgonState.Die) return;

		LaughOnce();

		float toTime = 2.5f;

		GameManager.FrameEnumerator(toTime, t =>
		{
			ForwardDistance = ForwardDistanceMax + t / toTime * 50;
		});
	}

	public override void OnFree()
	{
		base.OnFree();

		if (music != null)
		{
			music.Stop(0.5f);
		}
	}

	void LaughOnce()
	{
		SmorgonAnimation.Blend("laugh");
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_EvilLaugh_01_wav.Play();
	}

	[RegisterEventMethod("Current object has Roared")]
	public void Laugh()
	{
		InvokeIfExists("Laugh");
        OnLaugh();
	}

	public virtual void OnLaugh()
	{
		LaughOnce();
	}

	[RegisterEventMethod("Speed up")]
	public void SpeedUp()
	{
		InvokeIfExists("SpeedUp");
        OnSpeedUp();
	}

	public virtual void OnSpeedUp()
	{
		LaughOnce();

		float toTime = 2.5f;

		GameManager.FrameEnumerator(toTime, t =>
		{
			// The lead grows to 25 + 75 = 100 at t = 2.5.
			ForwardDistance = ForwardDistanceMax + t / toTime * 75;

			// Despawns when the speed-up tween finishes: its last call gives toTime.
			if (t == toTime)
			{
				TileMapPool.Despawn(cachedGameObject);
			}
		});
	}
}
