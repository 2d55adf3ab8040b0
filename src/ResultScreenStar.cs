/*
 * Lights a star and shrinks it from ten times size to normal over about 0.2 seconds, then starts a
 * shake on the given transform through CoroutineHandler and plays a metal impact.
 */
using System.Collections;
using RalroRo.Extensions;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenStar : MonoBehaviour
{
    public ImageSwitcher Image;
    public void Fall(Transform shakeTransform)
    {
        Image.IsOn = true;
        StartCoroutine(StarFall(shakeTransform));
    }

    private IEnumerator StarFall(Transform shakeTransform)
    {
        float t = 0;
        Vector3 scale = transform.localScale;
        while (t < 1f)
        {
            // At 5 per second, t reaches 1 after about 0.2 seconds.
            t += Time.deltaTime * 5f;

            float berp = MathfHelper.Herp(10f, 1f, t, .2f);

            scale.x = berp;
            scale.y = berp;
            scale.z = berp;
            transform.localScale = scale;

            yield return null;
        }

        CoroutineHandler.Instance.StartCoroutine(shakeTransform.Shake());
        AudioManager.Assets_Sounds_SoundSFX_Impact_Metal_SFX_Impact_Metal_01_wav.Play();
    }
}
