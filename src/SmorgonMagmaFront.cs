/*
 * Handles a front boss piece. On death it drops no coin, takes a life from the current boss if one
 * exists, starts bullet time and plays cries. A force stop disables its movement controller
 * without calling the base; it then rears, idles and laughs once.
 */
using UnityEngine;

public class SmorgonMagmaFront : MovingEnemy
{
	public Animation SmorgonAnimation;

	public override void RalroRoOnBecameInvisible()
	{
	}

	public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
	{
		// dropCoin is always passed as false, whatever the caller sends.
		base.OnDie(false, killedByPlayer, playPlayerAttackAnim);

		if (BaseBoss.Instance != null)
		{
			BaseBoss.Lives--;
		}

		GameManager.BulletTime(0.1f, 0.5f, 3f, null, null);

		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_Shout_01_wav.Play();
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav.Play();
	}

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

		AudioManager.Assets_Sounds_VoiceOver_SmorgWarCry_BrisaBex__Smorgon_WarAndDeathCries_01_wav.Play();
    }

	public override void RalroRoForceStopMovement()
	{
		OnDisableMovementController();

		SmorgonAnimation.CrossFade("agas");
		SmorgonAnimation.CrossFadeQueued("idle");

		// The laugh waits until the rearing clip has finished.
		Invoke("LaughOnce", SmorgonAnimation["agas"].length);
	}

	void LaughOnce()
	{
		SmorgonAnimation.Blend("laugh");
		AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_EvilLaugh_01_wav.Play();
	}
}
