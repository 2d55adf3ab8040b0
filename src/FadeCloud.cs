/*
 * Static mover that plays the area-reveal sound each time its movement controller is enabled.
 */
using RalroRo;

public class FadeCloud : StaticMover
{
    public override void OnEnableMovementController()
    {
        base.OnEnableMovementController();
        AudioManager.Assets_Sounds_SoundSFX_Menu_SFX_Menu_AreaReveal_wav.Play();
    }
}
