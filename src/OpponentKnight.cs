/*
 * Race rival that runs alongside the player. When it becomes visible it is parked far away,
 * kinematic and disabled, until the player passes its start x. It then reappears 30 units behind
 * that start, plays the boss intro once and starts running. Each physics step it eases toward a
 * point AheadPosition ahead of the player, at a rate scaled by modifier. Touching any trigger
 * other than boss signals, switches or finish lines kills it and marks the friendly as beaten. Win
 * speeds it up and stops the race music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpponentKnight : TileMapPoolBehaviourBase
{
    AudioSourceComp music;
    /// <summary>
    /// Extra lead added over 0.4 s whenever movement is force-stopped while alive.
    /// </summary>
    const float AheadPositionMax = 25;
    /// <summary>
    /// Offset from StartPos where the run begins; the negative value places it behind.
    /// </summary>
    float StartPositionFromPlayer = -30;
    public float AnimationSpeedModifier = 1;
    Vector3 StartPos;

    public void FrontHorseStep()
    {
    }

    public void BackHorseStep()
    {
    }

    /// <summary>
    /// Lead over the player's x, set by a ramp in OnReadyToStartRun that gives 25 at t = 1.
    /// </summary>
    float AheadPosition = 0;

    bool isAlive = true;

    bool won = false;

    /// <summary>
    /// Scales the per-step ease rate; RunFast raises it to 3 at t = 1.
    /// </summary>
    float modifier = 1;

    protected override bool isEligibleToDespawn
    {
        get
        {
            // The pool may despawn it only after it has died or won.
            return base.isEligibleToDespawn && (!isAlive || won);
        }
    }

    bool waitForPosition;

    public MovingEnemyAnimation AnimationController;

    public void PlayIntro()
    {
        PlayIntro(cachedTransform);
    }

    public override bool CanReceiveMagicBlast
    {
        get
		{
			return false;
        }
    }

    float lastX;

    SplineMovementController splineController;

	bool introPlayed=false;
    public void PlayIntro(Transform Trans)
    {
		if(!introPlayed)
		{
			introPlayed=true;
		    MainCamera.Focus(Trans, 0.7f,Offset);
			bool focusHandled=false;
		    // Slow motion for the intro. The first callback value at or above 4.1 cancels the
		    // camera focus, once.
		    GameManager.BulletTime(0.1f, 1, 5, (float f) => {
		        if(!focusHandled && f>=4.1f)
				{
					focusHandled=true;
		        	MainCamera.Instance.CancelFocus();
		        }
			});

		    BossTitle.Show(Title.Value, Description.Value, 5, TitleColor);
		    AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Rearing_SFX_HorseRearing_wav.Play();
		}
    }

	public LanguageKey Title;
	public LanguageKey Description;
	public Color TitleColor;
	public Vector3 Offset;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        isAlive = true;
        won = false;
        base.RalroRoReset(element, ground);
        cachedGameObject.layer = Layers.BOSS_LAYER;
        StartPos = cachedTransform.position;
        modifier = 1;

        // Race music starts on every reset, and the returned source is stopped on hit, on win and
        // when the knight leaves view.
        music = MusicManager.StartRace();
    }

    public override void Precache()
    {
        base.Precache();
        AudioManager.Assets_Sounds_Music_Maps_Common_BrisaBex_RaceMusic_wav.PreLoad();
    }

	public override void RalroRoOnBecameVisible ()
	{
		base.RalroRoOnBecameVisible ();
        StartCoroutine(WaitForRightPosition());
	}

    IEnumerator WaitForRightPosition()
    {
        // Parked 1000 units left and disabled so FixedUpdate cannot pull it toward the player
        // early.
        cachedTransform.position = cachedTransform.position.AddX(-1000);
        cachedRigidbody2D.isKinematic = true;
        enabled = false;
        // Example: with StartPos x 200, waiting continues while the player is left of x 200.
        while (Player.Instance.cachedTransform.position.x < StartPos.x)
            yield return null;

        OnReadyToStartRun();
    }

    void OnReadyToStartRun()
    {
        enabled = true;

        cachedTransform.position = StartPos.AddX(StartPositionFromPlayer);

        InvokeIfExists("OnClearParticles");
        lastX = cachedTransform.position.x;
        EnableMovementController();
        AnimationController.Run();
        PlayIntro();
        GameManager.FrameEnumerator(1, (float t) =>
        {
            AheadPosition = 12.5f + t / 1 * 12.5f;
        });
        cachedRigidbody2D.isKinematic = false;
        // Physics resumes only after repositioning, from rest.
        cachedRigidbody2D.velocity = Vector2.zero;
    }

    public void FixedUpdate()
    {
        if (!isAlive)
            return;
        Vector3 pos = cachedTransform.position;
        // Moves a fraction deltaTime times modifier of the gap each step; for example, 0.02 times
        // 1 closes 2% of the distance to player x plus the lead.
        float targetX = Mathf.Lerp(pos.x, Player.Instance.cachedTransform.position.x + AheadPosition, Time.deltaTime * modifier);
        // Run animation speed is one plus the x travelled since the last step, scaled by
        // AnimationSpeedModifier.
        AnimationController.RunEntry.SetSpeed((1 + pos.x - lastX) * AnimationSpeedModifier);
        lastX = pos.x;
        // This velocity reaches targetX in exactly one fixed step.
        cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetX((targetX - pos.x) / Time.fixedDeltaTime);
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Any other trigger contact counts as a hit.
        if (!col.name.ContainsFast("BossSignal")
            && col.GetComponent<SwitchObject>() == null
            && col.GetComponent<FinishLine>() == null)
            Hit();
    }

    public override bool OnHit()
    {
        AnimationController.Destroy();
        music.Stop(0.5f);
        Die(false, true, false);
        // Clearing isAlive stops FixedUpdate and allows despawning.
        isAlive = false;
        Interact();
        return base.OnHit();
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        music.Stop(0.5f);
    }

    protected override void AchieveAchievement()
    {
        // Skipped when no category is set or when Interacted() is true.
        if (AchievementType == AchievementCategoryType.None || Interacted())
            return;

        Achievements.Consume(AchievementType, 1);
    }

    public override void Interact()
    {
        base.Interact();
        GameControl.CurrentLevelStat.FriendlyBeaten = true;
    }

    /// <summary>
    /// No movement controller is set up here, because FixedUpdate drives velocity directly.
    /// </summary>
    public override void SetDefaultMovementController(TileMapElement element)
    {
        //Do not touch this
    }

    public override void RalroRoForceStopMovement()
    {
        base.RalroRoForceStopMovement();
        if (!isAlive)
            return;

        float duration = 0.4f;
        // Captures the lead at call time so the ramp adds 25 to it over 0.4 s; for example, 25
        // becomes 50.
        float ahead = AheadPosition;
        GameManager.FrameEnumerator(duration, (float t) =>
        {
            AheadPosition = ahead + AheadPositionMax * (t / duration);
        });
    }

    [RegisterEventMethod]
    public void RunFast()
    {
        float duration = 1;
        GameManager.FrameEnumerator(duration, (float t) =>
        {
            modifier = 1 + 2 * (t / duration);
        });
    }

    public void Win()
    {
        Debug.Log("Win");
        RunFast();
        // won makes it despawnable while still alive.
        won = true;
        music.Stop(0.5f);
    }
}
