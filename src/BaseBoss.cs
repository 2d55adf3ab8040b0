/*
 * Base for boss elements: it keeps one static instance and a static life counter whose setter
 * pushes the fraction of lives left to the boss health bar, and it runs an intro. PlayIntro, on a
 * map's first start, resets lives, focuses the camera, slows time and shows the boss title, then
 * calls OnIntroEnd when the slowdown finishes. On later starts it ends the intro at once.
 * Subclasses hook in through OnIntroStart and OnIntroEnd.
 */
using RalroRo;
using UnityEngine;

public class BaseBoss : TileMapPoolBehaviourBase
{
    public static BaseBoss Instance;

    protected bool needIntro = true;

    private static int lives = -1;

    private bool focusHandled;
    private bool introPlayed;
    private const int StartLives = 3;
    public Vector3 Offset;

    public LanguageKey Title;
    public LanguageKey Description;

    public Color TitleColor;

    protected override bool isEligibleToDespawn
    {
        // Despawn waits until the intro camera focus has been released and every life is gone.
        get { return focusHandled && Lives <= 0; }
    }

    public virtual int GetStartLives()
    {
        return StartLives;
    }

    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }

    public static int Lives
    {
        get { return lives; }
        set
        {
            lives = value;
            // Reads Instance, so RalroRoAwake must have run first; for example, 2 of 3 lives gives
            // a bar of about 0.67.
            BossHealthBar.Instance.Percentage = (float)lives / Instance.GetStartLives();
        }
    }

    protected bool playingIntro = false;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        Instance = this;
    }

    public void PlayIntro()
    {
        PlayIntro(cachedTransform);
    }

    public void PlayIntro(Transform Trans)
    {
        if (GameControl.CurrentMap.FirstStart)
        {
            playingIntro = true;
            Lives = GetStartLives();
            OnIntroStart();
            MainCamera.Focus(Trans, 0.75f, Offset);
            focusHandled = false;
            // The per-step callback cancels the camera focus the first time its value reaches 4.1,
            // and focusHandled keeps that to a single call; the final callback ends the intro.
            GameManager.BulletTime(0.1f, 1f, 5f, f =>
            {
                if (!focusHandled && f >= 4.1f)
                {
                    focusHandled = true;
                    MainCamera.Instance.CancelFocus();
                }
            }, () => {
                OnIntroEnd(true);
            });
             
            BossTitle.Show(Title.Value, Description.Value, 5f, TitleColor);

			needIntro = false;
        }
        else
		{
			// With no intro, focus counts as handled so it never holds back isEligibleToDespawn.
			focusHandled = true;
			OnIntroEnd(false);
		}
    }

    public virtual void OnIntroEnd(bool IntroPlayed = true)
    {
        playingIntro = false;
    }

    public virtual void OnIntroStart()
    {
    }
}
