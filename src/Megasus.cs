/*
 * Shows a particle and sound effect while the player is in pegasus form, but only if
 * Equipment.Megazus was set at awake; otherwise the object deactivates itself and never
 * subscribes.
 */
using UnityEngine;

public class Megasus : RalroRoBehaviour
{
    public ParticleSystem cachedParticleSystem;
    public Coroutine FlickCoroutine;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (Equipment.Megazus)
        {
            Player.Instance.OnPegasusChanged += OnPegasusChanged;
            // Starts in the off state until the first pegasus change arrives.
            OnPegasusChanged(false);
        }
        else
            cachedGameObject.SetActive(false);
    }

    public void OnPegasusChanged(bool on)
    {
        if (on && Equipment.Megazus)
            Activate();
        else
            Deactivate();
    }

    public void Activate()
    {
        cachedParticleSystem.Play();
        cachedParticleSystem.GetComponent<Renderer>().enabled = true;
        AudioManager.Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav.Play();
    }

    public void Deactivate()
    {
        cachedParticleSystem.Stop();
        AudioManager.Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav.Stop();
    }
}
