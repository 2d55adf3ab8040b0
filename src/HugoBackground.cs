/*
 * Moves an animated background copy of the boss with a Controller2D set to speed.x and ties its
 * run-clip speed to how far it moves. When it comes into view, it starts the boss theme and plays
 * a roar.
 */
using RalroRo;
using UnityEngine;

public class HugoBackground : TileMapPoolBehaviourBase
{
	AudioSourceComp music;

	public Vector2 speed;
	public Controller2D _movementController;

	public Controller2D MovementController
	{
		get
		{
			// Casts the base MovementController to Controller2D once and caches the result.
			if (_movementController == null) _movementController = (Controller2D)base.MovementController;
			return _movementController;
		}
	}

	public Animation AnimationController;
	public string RunAnimationName;
	public float BaseAnimationSpeed = 1f;

	public float AnimationSpeedMultiplier = 1f;
	private float lastX;

	public override void SetDefaultMovementController(TileMapElement element)
	{
		movementController = MovementController;

		if (MovementController != null) MovementController.MovementSpeed = speed.x;
	}

	public void Update()
	{
		// Clip speed is the base speed plus the x moved since the last frame, times the
		// multiplier, e.g. (1 + 0.2) × 1 = 1.2.
		AnimationController[RunAnimationName].speed = (BaseAnimationSpeed + cachedTransform.position.x - lastX) * AnimationSpeedMultiplier;
		lastX = cachedTransform.position.x;
	}


    #region AwesomeEvents

	public override void Precache()
	{
		base.Precache();

		AudioManager.Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav.PreLoad();
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();

		music = MusicManager.StartBossTheme();

		AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Roar_wav.Play();
	}

	public override void RalroRoOnBecameInvisible()
	{
		base.RalroRoOnBecameInvisible();

		// music is only assigned in RalroRoOnBecameVisible, so this relies on visible having come
		// first.
		music.Stop(0.5f);
	}
    #endregion
}
