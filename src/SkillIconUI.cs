using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the HUD icons that appear when a pickup's skill starts: the icon pops in, stays
/// VisibleTime seconds and fades out. Its object stays active, so the singleton is found in the
/// HUD; only the image shows and hides. It runs on real time, so slow motion and pauses do not
/// hold it.
/// </summary>
public class SkillIconUI<T> : RalroRoSingleton<T> where T : SkillIconUI<T>
{
    public Image Icon;

    public float PopTime = 0.2f;
    public float VisibleTime = 1.5f;
    public float FadeTime = 0.3f;

    private Coroutine appearing;

    /// <summary>
    /// Starts over when the icon is still showing.
    /// </summary>
    public void Appear()
    {
        if (appearing != null)
        {
            StopCoroutine(appearing);
        }
        appearing = StartCoroutine(AppearCoroutine());
    }

    private IEnumerator AppearCoroutine()
    {
        Icon.enabled = true;
        Icon.color = Icon.color.SetAlpha(1);
        float t = 0;
        // Grows to 1.2 times its size by the middle of the pop and settles back to 1.
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / PopTime;
            float scale = t < 0.5f ? Mathf.Lerp(0, 1.2f, t * 2) : Mathf.Lerp(1.2f, 1, (t - 0.5f) * 2);
            Icon.rectTransform.localScale = Vector3.one * scale;
            yield return null;
        }
        Icon.rectTransform.localScale = Vector3.one;

        yield return new WaitForSecondsRealtime(VisibleTime);

        t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / FadeTime;
            Icon.color = Icon.color.SetAlpha(1 - Mathf.Clamp01(t));
            yield return null;
        }

        appearing = null;
        Icon.enabled = false;
    }
}
