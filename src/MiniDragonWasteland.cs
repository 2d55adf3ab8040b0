/*
 * Shows a fireball with a spit sound, then, after the "fireball" clip length, plays fire and smoke
 * particles with an impact sound.
 */
using UnityEngine;

public class MiniDragonWasteland : MonoBehaviour {

	public GameObject FireBall;
	public ParticleSystem FireParticle;
    public ParticleSystem SmokeParticle;

	public void StartFire()
	{	
        FireBall.SetActive(true);
        // Invoke finds the method by name, so this string must match FiraballEnd exactly.
        Invoke("FiraballEnd", FireBall.GetComponent<Animation>()["fireball"].length);
		AudioManager.Assets_Sounds_SoundSFX_Enemies_EvilDragon_SFX_EvilDragon_FireSpit_wav.Play(transform);
	}

    public void FiraballEnd()
    {
        FireParticle.Play();
        SmokeParticle.Play();
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Impact_wav.Play();
    }
}
