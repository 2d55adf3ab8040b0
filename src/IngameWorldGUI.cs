/*
 * Places fill-amount indicators over world transforms and updates them every frame. AddIndicator
 * clones a prefab, keys it by the followed transform, and starts a timer sound if none is playing.
 * RemoveIndicator destroys the clone. The component stays enabled only while indicators exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Indicator
{
    public Image image;
    public Func<float> amount;
}

public class IngameWorldGUI : RalroRoSingleton<IngameWorldGUI>
{
    public static Dictionary<Transform, Indicator> Indicators = new Dictionary<Transform, Indicator>();

    static AudioSourceComp clipSound;

    public static Indicator AddIndicator(Transform followTransform, Image indicatorPrefab, Func<float> amount)
    {
        var indicator = Instantiate(indicatorPrefab);
        indicator.transform.SetParent(Instance.cachedTransform, false);
        Indicator ind;
        ind = new Indicator() { image = indicator, amount = amount };
        // Dictionary.Add throws if the transform already has an indicator.
        Indicators.Add(followTransform, ind);
        Instance.enabled = Indicators.Count > 0;

        if (clipSound == null|| clipSound.isPlaying == false)
        {
            clipSound = AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_02_wav.Play(followTransform);
        }

        return ind;
    }

    public static void RemoveIndicator(Transform followTransform, bool timeOut = false)
    {
        Indicator ind;

        if (Indicators.TryGetValue(followTransform, out ind))
        {
            Destroy(ind.image.gameObject);
            Indicators.Remove(followTransform);

            if (timeOut)
            {
                AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_02_wav.Play();
            }

            if (Indicators.Count == 0)
            {
                // The alert sound stops only when the last indicator is removed.
                clipSound.Stop();
            }
        }

        Instance.enabled = Indicators.Count > 0;
    }

    /// <summary>
    /// Runs after the other updates, so the images follow the transforms' final positions for this
    /// frame.
    /// </summary>
    public void LateUpdate()
    {
        foreach (var item in Indicators)
        {
            item.Value.image.transform.position = item.Key.position;
            // Fill is the complement of the callback's value: 0.25 gives a three-quarter fill.
            item.Value.image.fillAmount = 1 - item.Value.amount();
        }
    }
}
