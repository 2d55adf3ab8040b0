/*
 * Button whose pressed state animates its scale up to 1.2 times the scale it had at Awake, while
 * every other selection state animates it back. DoStateTransition picks one of two coroutines and
 * replaces any running one. Both read and write the shared m_Scale progress, so a reversal
 * mid-animation continues from the current size instead of jumping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class PopUpButton : Button
    {
        private Vector3 originalScale,targetSize, currentScale;
        /// <summary>
        /// Animation progress from 0 (original size) to 1 (1.2x), shared by both coroutines.
        /// </summary>
        private float m_Scale = 0f;
        private Transform cachedTransform;
        private Coroutine currentCoroutine;

        protected override void Awake()
        {
            base.Awake();
            
            cachedTransform = transform;
            originalScale = cachedTransform.localScale;
            // Both sizes are captured once here; normalState always returns to this Awake scale.
            targetSize = cachedTransform.localScale * 1.2f;
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            IEnumerator coroutineToStart;
            switch (state)
            {
                case SelectionState.Normal:
                    coroutineToStart = normalState();
                    break;
                case SelectionState.Highlighted:
                    coroutineToStart = normalState();
                    break;
                case SelectionState.Pressed:
                    coroutineToStart = popState();
                    break;
                case SelectionState.Disabled:
                    coroutineToStart =  normalState();
                    break;
                default:
                    coroutineToStart = normalState();
                    break;
            }
            // StartCoroutine cannot run on an inactive object, so transitions while hidden leave
            // the scale as it is.
            if (gameObject.activeInHierarchy)
            {
                // Stopping the running coroutine keeps two animations from writing m_Scale at
                // once.
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(coroutineToStart);
            }
        }

        IEnumerator normalState()
        {
            while(m_Scale > 0)
            {
                // Steps by at least 0.2 per frame, so a full change takes about five frames;
                // unscaled time keeps the step independent of Time.timeScale.
                m_Scale -= Mathf.Max(0.2f, Time.unscaledDeltaTime);
                // Mathf.Lerp clamps t to 0..1, so overshooting on the last step still yields a
                // valid scale.
                currentScale.x = Mathf.Lerp(originalScale.x, targetSize.x, m_Scale);
                currentScale.y = Mathf.Lerp(originalScale.y, targetSize.y, m_Scale);
                cachedTransform.localScale = currentScale;
                yield return null;
            }
            // Snaps to the exact end values after the loop.
            m_Scale = 0f;
            currentScale = originalScale;
            cachedTransform.localScale = currentScale;
        }

        IEnumerator popState()
        {
            while (m_Scale < 1f)
            {
                // Same step rule as normalState, counting up towards the enlarged size.
                m_Scale += Mathf.Max(0.2f, Time.unscaledDeltaTime);
                currentScale.x = Mathf.Lerp(originalScale.x, targetSize.x, m_Scale);
                currentScale.y = Mathf.Lerp(originalScale.y, targetSize.y, m_Scale);
                cachedTransform.localScale = currentScale;
                yield return null;
            }
            m_Scale = 1f;
            currentScale = targetSize;
            cachedTransform.localScale = currentScale;
        }
    }
}
