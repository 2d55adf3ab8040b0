/*
 * Pooled background for the boss fight. It starts the boss music when it becomes visible and
 * giggles every four seconds, after a three-second delay, while enabled. When its spline movement
 * finishes it fades the music over half a second and despawns itself. The finish handler is
 * attached on reset and detached on free, so a pooled instance never holds it twice.
 */
using RalroRo;
using UnityEngine;

public class BrunhildeBackground : TileMapPoolBehaviourBase
{
    public override bool CanReceiveMagicBlast
    {
        get { return false; }
    }

    public override bool IsGoldNuggetEffective
    {
        get { return false; }
    }

    public override void Precache()
    {
        base.Precache();
        AudioManager.Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav.PreLoad();
    }

    private SplineMovementController splineController;

    private AudioSourceComp music;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground)
    {
        base.RalroRoReset(element, ground);
        // The movement controller is assumed to be a spline controller; the cast throws otherwise.
        splineController = (SplineMovementController) MovementController;
        splineController.OnFinished -= splineControllerOnFinished;
        splineController.OnFinished += splineControllerOnFinished;
    }

    private void splineControllerOnFinished(int obj)
    {
        if (music != null)
        {
            music.Stop(0.5f);
        }
        TileMapPool.Despawn(cachedGameObject);
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        music = MusicManager.StartBossTheme();
    }

    /// <summary>
    /// The empty override keeps the element alive when it leaves the screen.
    /// </summary>
    public override void RalroRoOnBecameInvisible()
    {
    }

    public override void OnFree()
    {
        base.OnFree();
        if (splineController)
        {
            splineController.OnFinished-=splineControllerOnFinished;
        }
    }

    public void OnEnable()
    {
        InvokeRepeating("Laugh", 3f, 4f);
    }

    public void OnDisable()
    {
        CancelInvoke("Laugh");
    }

    public void Laugh()
    {
        AudioManager.Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_CrazyGiggle_01_wav.Play();
    }
}
