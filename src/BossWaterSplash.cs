/*
 * On each show, moves the splash to z = -1 and plays its enabled splash sound unless the previous
 * one is still playing.
 */
using UnityEngine;

public class BossWaterSplash : ParticleSystemTMPBehaviour
{
	public SoundEntry SplashSound;

	AudioSourceComp SplashSoundComp;

	public override void OnShowObject()
	{
		base.OnShowObject();

		cachedTransform.position = cachedTransform.position.SetZ(-1);
		
		if(SplashSound.Enabled)
		{
			if(!SplashSoundComp || !SplashSoundComp.isPlaying)
			SplashSoundComp = AudioManager.PlaySound(SplashSound, transform);
		}
	}
}
