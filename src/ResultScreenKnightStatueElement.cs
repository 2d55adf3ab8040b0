/*
 * Drops a statue image from above its parent into the centre over duration seconds, then shakes
 * the boss result paper and plays a metal impact. Hide slides it from the centre to below. Both
 * move the min and max anchors together, so the element keeps its size.
 */
using System.Collections;
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenKnightStatueElement : RalroRoBehaviour
{
    public const float duration = 0.2f;
    public Image Image;
    public void StartFall()
    {
        Image.enabled = true;
        StartCoroutine(Fall());
    }

    private IEnumerator Fall()
    {
        float t = 0;
        Vector3 anchor = new Vector2(0.5f, 1.5f);
        while (t < 1f)
        {
            // t reaches 1 after 0.2 seconds, taking the anchor y from 1.5 down to 0.5.
            t += Time.deltaTime / duration;
            anchor.y = Mathf.Lerp(1.5f, 0.5f, t);
            cachedRectTransform.anchorMax = anchor;
            cachedRectTransform.anchorMin = anchor;
            yield return null;
        }

        // The shake runs on the BossResultGUI instance rather than on this element.
        BossResultGUI.Instance.StartCoroutine(BossResultGUI.Instance.Paper.transform.Shake());
        AudioManager.Assets_Sounds_SoundSFX_Impact_Metal_SFX_Impact_Metal_01_wav.Play();
    }

    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }

    private IEnumerator HideCoroutine()
    {
        float t = 1f;
        Vector3 anchor = new Vector2(0.5f, 0.5f);
        while (t > 0f)
        {
            t -= Time.deltaTime / duration;
            // As t drops from 1 to 0, y goes from 0.5 down to -0.5.
            anchor.y = Mathf.Lerp(-0.5f, 0.5f, t);
            cachedRectTransform.anchorMax = anchor;
            cachedRectTransform.anchorMin = anchor;
            yield return null;
        }
    }
}
