/*
 * Drives a boss that chases the player along x and swings a mace in a fixed attack cycle.
 * RalroRoReset readies it and registers OverrideNextPhase with the map activator.
 * GameControl_LevelStart places it behind the player and sets started, after which FixedUpdate
 * steers its velocity and IncreaseDelta speeds up its approach. Each OverrideNextPhase call
 * returns a phase for the current AttackType and moves to the next type. AttackEvent maps an int
 * to the matching swing, which arms the mace and queues the run clip. Hits from the wooden trap go
 * through PainOrDie, which costs a life and, at zero, marks the cycle Dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Hugo : BaseBoss
{
	private const float SwitchDiff = 30f;
	private const float TrapDiff = 55f;
	private const float AttackInterval = 2f;
	private const float DoubleInterval = 4f;
	private const float StartDistance = -20f;
	private const float Hit1FollowingDistance = -5f;
	private const float Hit2FollowingDistance = -3f;
	private const string AnimationRun = "hugo_run2";
	private const string AnimationHit1 = "hugo_hit1";
	private const string AnimationHit2 = "hit2";
	private const string AnimationPain = "pain";
	private const string AnimationDeath = "hugo_death";
	private const string AnimationIdle = "idle";
	private const string AnimationRoar = "run_roar";

	private const string TrapUUID = "Hugo_Trap";
	private const string SwitchUUID = "Hugo_Switch";

	/// <summary>
	/// Set to the most recently reset instance in RalroRoReset.
	/// </summary>
	public static Hugo Instance;
	private bool Cancelled;
	private bool started = false;
	public enum AttackType
	{
		AttackGroundHit,
		AttackGroundHit2,
		AttackThrust,
		AttackThrust2,
		None,
		Dead,
		Idle
	}
	/// <summary>
	/// Offset from the player's x that FixedUpdate steers toward; a negative value keeps the boss
	/// behind the player.
	/// </summary>
	private float FollowingDistance = Hit1FollowingDistance;
	public float BaseMovementSpeed = 0.6f;
	private bool stopMovement = false;
	public Sprite Icon;
	public HugoMace Mace;
	AttackType currentAttackType;

	public Transform DieZoomTransform;

	public float TimeAfterVisible;

	public float FirstAttackTime;
	/// <summary>
	/// Scales the Lerp factor in FixedUpdate; IncreaseDelta raises it from 1 to MaxDelta.
	/// </summary>
	private float RunningDelta = 1f;

	public Animation Animation;

	public Transform Head;
	public GameObject Effect;
	public Transform EffectTransform;

	private Vector3 positionInternal;

	private bool IsAlive { get { return Lives > 0; } }

	public override void Precache()
	{
		base.Precache();

		TileMapPool.PreloadElement(Effect, 1);
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);

		// Stops an IncreaseDelta left over from an earlier use, so RunningDelta can restart at 1.
		StopAllCoroutines();

		enabled = true;

		RunningDelta = 1f;
		stopMovement = false;
		started = false;

		FollowingDistance = Hit1FollowingDistance;

		positionInternal = cachedTransform.position;

		EffectTransform.gameObject.layer = Layers.ONLYPLAYER_LAYER;

		Animation.Play(AnimationIdle);

		Instance = this;

		BossHealthBar.Instance.Icon.sprite = Icon;
		// Removing the handler before adding it keeps one subscription when a pooled instance is
		// reset again.
		GameControl.Instance.LevelStart -= GameControl_LevelStart;
		GameControl.Instance.LevelStart += GameControl_LevelStart;

		// Registers the attack cycle below as the activator's OverrideNextPhase hook.
		GameControl.CurrentMap.Activator.OverrideNextPhase = OverrideNextPhase;

		// Restarts the cycle, so the first override returns one of GroundHitPhases.
		currentAttackType = AttackType.AttackGroundHit;
	}

	public int[] GroundHitPhases;
	public int[] GroundHit2Phases;
	public int[] ThrustPhases;
	public int[] Thrust2Phases;

	public int[] RunningPhases;

	/// <summary>
	/// Returns a phase for the current AttackType and then advances the type: GroundHit,
	/// GroundHit2, Thrust, Thrust2, None, then back to GroundHit. Dead returns 2 once and moves to
	/// Idle, which returns 8 on every later call. Any other value returns currentIndex.
	/// </summary>
	public int OverrideNextPhase(int oldIndex, int currentIndex)
	{
		switch (currentAttackType)
		{
			case AttackType.AttackGroundHit:
				currentAttackType = AttackType.AttackGroundHit2;
				return GroundHitPhases.Random();

			case AttackType.AttackGroundHit2:
				currentAttackType = AttackType.AttackThrust;
				return GroundHit2Phases.Random();

			case AttackType.AttackThrust:
				currentAttackType = AttackType.AttackThrust2;
				return ThrustPhases.Random();

			case AttackType.AttackThrust2:
				currentAttackType = AttackType.None;
				return Thrust2Phases.Random();

			case AttackType.None:
				currentAttackType = AttackType.AttackGroundHit;
				// The index is the number of lives lost. For example, if GetStartLives returns 4
				// and Lives is 3, this picks RunningPhases[1].
				int index = GetStartLives() - Lives;

				return RunningPhases[index];

			case AttackType.Dead:
				currentAttackType = AttackType.Idle;
				return 2;
			case AttackType.Idle:
				return 8;
			default:
				return currentIndex;
		}
	}

	/// <summary>
	/// The empty override means nothing runs when the boss leaves view.
	/// </summary>
	public override void RalroRoOnBecameInvisible()
	{
	}

	public override void OnFree()
	{
		base.OnFree();

		StopAllCoroutines();

		// Unsubscribes so a freed instance is not moved on the next level start.
		GameControl.Instance.LevelStart -= GameControl_LevelStart;
	}

	void GameControl_LevelStart()
	{
		Animation.Play(AnimationRun);

		// Starts 20 units behind the player (StartDistance).
		Vector3Extension.SetXLocal(ref positionInternal, Player.Instance.cachedTransform.position.x + StartDistance);
		cachedRigidbody2D.MovePosition(positionInternal);

		// StartMovement begins the RunningDelta ramp after TimeAfterVisible seconds, but setting
		// started lets FixedUpdate steer from now.
		Invoke("StartMovement", TimeAfterVisible);
		started = true;

		PlayIntro(Head);
	}

	public override void OnIntroStart()
	{
		base.OnIntroStart();

		// The roar cross-fades in after 1 s and hands back to the run clip; the roar sound follows
		// at 2 s.
		InvokeAction(() =>
		{
			Animation.CrossFade(AnimationRoar);
			Animation.CrossFadeQueued(AnimationRun);
		}, 1f);

		InvokeAction(() =>
		{
			AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Roar_wav.PlayOverLay(0.3f);
		}, 2f);
	}

	public override bool OnHit()
	{
		return base.OnHit();
	}

	void StartMovement()
	{
		StartCoroutine(IncreaseDelta());
	}

	/// <summary>
	/// Adds Time.deltaTime / IncreaseTime each frame, so RunningDelta climbs from 1 to 2 in about 2
	/// s. It is then pinned to MaxDelta to drop any overshoot.
	/// </summary>
	IEnumerator IncreaseDelta()
	{
		while (RunningDelta < MaxDelta)
		{
			RunningDelta += Time.deltaTime / IncreaseTime;
			yield return null;
		}

		RunningDelta = MaxDelta;
	}

	private const float maxDelta = 2f;
	private const float IncreaseTime = 2f;

	private const float MaxDelta = 2f;
	private float lastX;

	public void FixedUpdate()
	{
		positionInternal = cachedTransform.position;

		// Until started is set, only the run-clip speed below is updated.
		if (started)
		{
			if (IsAlive && !stopMovement)
			{
				// Each step covers a fraction of the gap. Example: boss at x 0, player at 10,
				// offset -5, step 0.02 and RunningDelta 1 give target 5, delta 0.1 and velocity
				// 0.1 / 0.02 = 5.
				float delta = Mathf.Lerp(positionInternal.x, Player.Instance.cachedTransform.position.x + FollowingDistance, Time.deltaTime * RunningDelta);
				cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetX((delta - positionInternal.x) / Time.fixedDeltaTime);
			}
			else
			{
				// When dead or stopped, the whole velocity shrinks by (1 - fixedDeltaTime) each
				// step, e.g. by a factor of 0.98 at 0.02 s.
				cachedRigidbody2D.velocity = cachedRigidbody2D.velocity * (1 - Time.fixedDeltaTime);
			}
		}
		
		// Clip speed follows the distance moved since the last step, e.g. 0.6 + 0.1 = 0.7; moving
		// left drops it below the base.
		float vs = BaseMovementSpeed + cachedTransform.position.x - lastX;
		Animation[AnimationRun].speed = vs;

		lastX = cachedTransform.position.x;
	}

	/// <summary>
	/// Caches, per GameObject name, whether that object carries a BaseEnemy, so objects that share
	/// a name share the answer.
	/// </summary>
	Dictionary<string, bool> isEnemyDictionary = new Dictionary<string, bool>();

	public void OnTriggerEnter2D(Collider2D col)
	{
		// Only a trap named Trap_Wood_Inverse whose State is true hurts the boss.
		if (col.name == "Trap_Wood_Inverse" && col.gameObject.GetComponent<Trap>().State)
		{
			PainOrDie();
		}
	}

	public void OnCollisionEnter2D(Collision2D col)
	{
		bool isEnemy = false;

		string key = col.gameObject.name;

		BaseEnemy be = null;

		if (!isEnemyDictionary.TryGetValue(key, out isEnemy))
		{
			be = col.gameObject.GetComponent<BaseEnemy>();
			isEnemy = be != null;

			isEnemyDictionary.Add(key, isEnemy);
		}

		// Any enemy the boss runs into is killed, except the trap object.
		if (isEnemy && col.gameObject.name != "Trap_Wood_Inverse")
		{
			col.gameObject.GetComponent<TileMapPoolBehaviourBase>().Die(false, false, true);
		}
	}

	public void HitGround()
	{
		// The shake is stronger (1.5 instead of 1) once no lives remain.
		MainCamera.Shake(IsAlive ? 1f : 1.5f, 0.2f, 0.7f, 0.1f);

		TileMapPool.InstantiateElement(Effect, EffectTransform.position.AddZ(-5), null);
	}

	public override void RalroRoForceStopMovement()
	{
		base.RalroRoForceStopMovement();

		Animation.CrossFade(AnimationIdle, 0.5f);

		// With stopMovement set, FixedUpdate damps velocity instead of chasing.
		stopMovement = true;

		AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Roar_wav.Play();
	}

	/// <summary>
	/// Casts the int to AttackType: 0 to 3 start the four swings, and any other value does nothing.
	/// </summary>
	public void AttackEvent(int attackIndex)
	{
		var attackType = (AttackType)attackIndex;

		switch (attackType)
		{
			case AttackType.AttackGroundHit:
				Hit1();
				break;
			case AttackType.AttackGroundHit2:
				Hit1Double();
				break;
			case AttackType.AttackThrust:
				Hit2();
				break;
			case AttackType.AttackThrust2:
				Hit2Double();
				break;
		}
	}

	public void ActivateMace(float delay = 0f)
	{
		// Delays under 0.01 s arm the mace at once; longer delays arm it later through
		// InvokeAction. The mace disarms itself on its first contact.
		if (delay < 0.01f)
		{
			Mace.Active = true;
		}
		else
		{
			InvokeAction(() =>
			{
				Mace.Active = true;
			}, delay);
		}
	}

	public void Hit1()
	{
		ActivateMace();
		Animation.CrossFade(AnimationHit1);

		Run();
	}

	public void Hit1Double()
	{
		ActivateMace();
		Animation.CrossFade(AnimationHit1);

		// Re-arms after one clip length, about when the queued second swing begins, because the
		// first contact has disarmed the mace.
		ActivateMace(Animation[AnimationHit1].length);
		Animation.CrossFadeQueued(AnimationHit1, 0);

		Run();
	}
	public void Hit2()
	{
		ActivateMace();
		Animation.CrossFade(AnimationHit2);

		Run();
	}
	public void Hit2Double()
	{
		ActivateMace();
		Animation.CrossFade(AnimationHit2);

		ActivateMace(Animation[AnimationHit2].length);
		Animation.CrossFadeQueued(AnimationHit2, 0);

		Run();
	}

	public void PainOrDie()
	{
		// Each trap hit costs one life; at zero the boss dies.
		Lives--;

		if (IsAlive)
		{
			Animation.CrossFade(AnimationPain);
			Run(true);

			AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_PainFunny_wav.Play();
		}
		else
		{
			MainCamera.Focus(DieZoomTransform, 0.75f, new Vector3(0, -1, 0));
			GameManager.BulletTime(0.7f, 0.1f, 2f, null, () => RalroRoSingleton<MainCamera>.Instance.CancelFocus());

			AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Death_Yashmak_wav.PlayOverLay(0.3f);

			Death();

			// Marks the cycle Dead, so OverrideNextPhase next returns 2 and then 8.
			currentAttackType = AttackType.Dead;
			Die(false, true, false);
		}
	}

	/// <summary>
	/// Queues the run clip after the current one; with crossfade set, it blends in instead of
	/// switching hard.
	/// </summary>
	public void Run(bool crossfade = false)
	{
		if (crossfade)
		{
			Animation.CrossFadeQueued(AnimationRun);
		}
		else
		{
			Animation.PlayQueued(AnimationRun);
		}
	}

	public void Death()
	{
		Animation.CrossFade(AnimationDeath);
	}

	public override void OnIntroEnd(bool IntroPlayed = true)
	{
		base.OnIntroEnd(IntroPlayed);

		MainCamera.CameraMode = MainCamera.CameraModeEnum.Hugo;
	}
}
