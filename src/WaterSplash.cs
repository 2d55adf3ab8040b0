/*
 * A particle effect that moves to z -1 on each reuse and plays its splash sound unless that sound
 * is already playing.
 */
using UnityEngine;

public class WaterSplash : ParticleSystemTMPBehaviour {


	public SoundEntry SplashSound;

	float lastTime;
	public override void RalroRoReset(TileMapElement element, TileMapGround ground) {
		base.RalroRoReset(element, ground);
		cachedTransform.position = cachedTransform.position.SetZ(-1);

		if (this.SplashSound.Enabled && !AudioManager.IsAudioItemPlaying(this.SplashSound.Name)) {
			AudioManager.PlaySound(this.SplashSound.Name);
		}
	}
}
