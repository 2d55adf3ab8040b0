using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one tween at a time as a coroutine on the behaviour given to Init; starting a tween stops
/// the one before it. Progress goes from 0 to 1 over the duration, or from 1 to 0 when the duration
/// is negative, and the end value is always applied before Finished.
/// </summary>
public class TweenRunner<T> where T : struct, ITweenValue
{
    /// <summary>
    /// When set, a tween that replaces an unfinished one starts at the progress the other reached,
    /// and its time shrinks to match. For example a hide that interrupts a show at 0.75 runs from
    /// 0.75 down to 0 in three quarters of its duration.
    /// </summary>
    public bool continuous;

    private MonoBehaviour m_CoroutineContainer;
    private IEnumerator m_Tween;
    private float m_Percentage;
    private bool m_Interrupted;
    private bool m_IsRunning;

    public bool isRunning
    {
        get { return m_IsRunning; }
    }

    public void Init(MonoBehaviour coroutineContainer)
    {
        m_CoroutineContainer = coroutineContainer;
    }

    public void StartTween(T info)
    {
        StartTweenCoroutine(info);
    }

    /// <summary>
    /// On an inactive behaviour no coroutine can run, so the end value is applied at once.
    /// </summary>
    public Coroutine StartTweenCoroutine(T info)
    {
        if (m_CoroutineContainer == null)
        {
            Debug.LogWarning("Coroutine container not configured... did you forget to call Init?");
            return null;
        }

        Stop();

        if (!m_CoroutineContainer.gameObject.activeInHierarchy)
        {
            float end = info.duration < 0 ? 0f : 1f;
            m_Percentage = end;
            m_Interrupted = false;
            info.TweenValue(end);
            info.Finished();
            return null;
        }

        m_Tween = Run(info);
        return m_CoroutineContainer.StartCoroutine(m_Tween);
    }

    public void Stop()
    {
        if (m_Tween != null && m_CoroutineContainer != null)
            m_CoroutineContainer.StopCoroutine(m_Tween);
        m_Tween = null;
        if (m_IsRunning)
            m_Interrupted = true;
        m_IsRunning = false;
    }

    private IEnumerator Run(T info)
    {
        if (!info.ValidTarget())
            yield break;

        float duration = Mathf.Abs(info.duration);
        float to = info.duration < 0 ? 0f : 1f;
        float from = continuous && m_Interrupted ? m_Percentage : 1f - to;
        m_Interrupted = false;
        m_IsRunning = true;

        float elapsedTime = 0f;
        float runTime = duration * Mathf.Abs(to - from);
        while (elapsedTime < runTime)
        {
            elapsedTime += info.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            m_Percentage = Mathf.MoveTowards(from, to, elapsedTime / duration);
            info.TweenValue(m_Percentage);
            yield return null;
        }

        m_Percentage = to;
        info.TweenValue(to);
        m_IsRunning = false;
        m_Tween = null;
        info.Finished();
    }
}
