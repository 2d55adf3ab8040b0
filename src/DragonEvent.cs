/*
 * Relays parameterless event calls. Fire and RoarEnded go to the linked StartDragon when one is
 * set, while the other calls play dragon sounds or shake the main camera.
 */
using UnityEngine;

public class DragonEvent : MonoBehaviour
{
    public StartDragon Dragon;

    public void Fire()
    {
        if (Dragon != null)
            Dragon.Fire();
    }

    public void RoarEnded()
    {
        if (Dragon != null)
            Dragon.RoarEnded();
    }

    public void WingFlap()
    {
        AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Wings_01_wav.Play();
    }

    public void Breath()
    {
        AudioManager.Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Breath_wav.Play();
    }

	public void HitTheGround()
	{
		MainCamera.Shake (1f, 0.2f, 0.5f, 0.1f);
	}
}
