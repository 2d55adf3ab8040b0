/*
 * Handlers for mace and leg impacts that play sounds and shake the camera; HitGround also calls
 * the linked Hugo's ground effect when one is set.
 */
using UnityEngine;

public class HugoMaceEvent : MonoBehaviour
{
	public Hugo HugoScript;
	public HugoBackground HugoBgrScript;

	public bool Disable;

	public void HitGround()
	{
		if (HugoScript != null)
		{
			HugoScript.HitGround();
		}

		AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Club_GroundHit_01_wav.Play();
	}

	public void RunEnded()
	{
	}

	public void LegHitGround()
	{
		MainCamera.Shake(0.2f, 0.2f, 0.5f, 0.1f);
		AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Steps_01_wav.Play();
	}

	public void SwingJab()
	{
		AudioManager.Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Club_SwingJab_01_wav.Play();
	}
}
