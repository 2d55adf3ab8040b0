/*
 * Plays a short pop: grows the x and y scale from its awake-time value to 110% and back, while z
 * stays unchanged. The coroutine uses unscaled time, so it also runs while the time scale is zero.
 * Pop restarts the coroutine, and because m_Scale is not reset, a pop that interrupts another
 * continues from the current size.
 */
using UnityEngine;
using System.Collections;

public class PopScaler : RalroRoBehaviour {

    Vector3 originalScale;
    Vector3 targetSize;

    Vector3 currentScale;

    float m_Scale;

    Coroutine currentCoroutine;

    public override void RalroRoAwake() {
        base.RalroRoAwake();
        originalScale = cachedTransform.localScale;
        targetSize = cachedTransform.localScale * 1.1f;
        currentScale = originalScale;
    }
        
    public void Pop() {
        if (gameObject.activeInHierarchy) {
        // Stops the running pop so two coroutines never write the scale at once.
        if (currentCoroutine != null) {
                StopCoroutine(currentCoroutine);
            }
            currentCoroutine = StartCoroutine(StartTransition());
        }
    }

    IEnumerator StartTransition() {
        while (m_Scale < 1) {
            // Steps at least 0.2 per frame, so each half lasts at most five frames. At 60 fps,
            // unscaledDeltaTime × 5 is about 0.083, so 0.2 wins. Mathf.Lerp clamps its input, so
            // overshooting 1 gives exactly targetSize.
            m_Scale += Mathf.Max(0.2f, Time.unscaledDeltaTime * 5);
            currentScale.x = Mathf.Lerp(originalScale.x, targetSize.x, m_Scale);
            currentScale.y = Mathf.Lerp(originalScale.y, targetSize.y, m_Scale);
            cachedTransform.localScale = currentScale;
            yield return null;
        }
        // Clamped after overshooting so the way down starts from the full size.
        m_Scale = 1;
        while (m_Scale > 0) {
            m_Scale -= Mathf.Max(0.2f, Time.unscaledDeltaTime * 5);
            currentScale.x = Mathf.Lerp(originalScale.x, targetSize.x, m_Scale);
            currentScale.y = Mathf.Lerp(originalScale.y, targetSize.y, m_Scale);
            cachedTransform.localScale = currentScale;
            yield return null;
        }
        m_Scale = 0;
        // Ends at exactly the original scale, whatever the last step's overshoot.
        currentScale = originalScale;
        cachedTransform.localScale = currentScale;
    }
}
