using System.Collections;
using UnityEngine;

/// <summary>
/// The shield around the knight while the protecting skill is on: its particles play with the
/// shield's loop sound. Shortly before the skill runs out it flickers, until it is switched off.
/// </summary>
public class Shield : RalroRoBehaviour
{
    public ParticleSystem cachedParticleSystem;

    /// <summary>
    /// Seconds between two switches of the flicker, in real time so slow motion does not slow it.
    /// </summary>
    public float FlickerInterval = 0.1f;

    private Coroutine flickCoroutine;

    public void Activate()
    {
        StopFlickering();
        cachedParticleSystem.Play();
        AudioManager.Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav.Play();
    }

    public void Deactivate()
    {
        StopFlickering();
        cachedParticleSystem.Stop();
        AudioManager.Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav.Stop();
    }

    public void StartFlickering()
    {
        StopFlickering();
        // An inactive shield has nothing to flicker.
        if (gameObject.activeInHierarchy)
        {
            flickCoroutine = StartCoroutine(Flicker());
        }
    }

    private IEnumerator Flicker()
    {
        Renderer shieldRenderer = cachedParticleSystem.GetComponent<Renderer>();
        while (true)
        {
            shieldRenderer.enabled = !shieldRenderer.enabled;
            yield return new WaitForSecondsRealtime(FlickerInterval);
        }
    }

    private void StopFlickering()
    {
        if (flickCoroutine != null)
        {
            StopCoroutine(flickCoroutine);
            flickCoroutine = null;
        }
        // The flicker may have stopped on a hidden frame.
        cachedParticleSystem.GetComponent<Renderer>().enabled = true;
    }
}
