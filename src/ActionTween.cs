/*
 * A struct tween that hands each progress value from a TweenRunner to a caller's callback, then
 * runs a completion callback when finished. The static helpers create the runner when the ref
 * holds null and fill a fresh struct with duration, time-scale choice and callbacks. They then
 * bind the runner to the given behaviour with Init and start the tween; StartCoroutine returns the
 * Coroutine so callers can yield on it. The overload taking only callbacks runs on
 * CoroutineHandler.Instance with a new runner each call, so the caller keeps no runner for it.
 */
using UnityEngine;
using System;

public struct ActionTween : ITweenValue
{
    private float m_Duration;
    private bool m_IgnoreTimeScale;
    private Action<float> action;
    private Action finishAction;

    public float duration 
    {
        get
        {
            return m_Duration;
        }
        set
        {
            m_Duration = value;
        }
    }

    public bool ignoreTimeScale 
    {
        get
        {
            return m_IgnoreTimeScale;
        }
        set
        {
            m_IgnoreTimeScale = value;
        }
    }
    
    public void TweenValue(float floatPercentage)
    {
        if (!ValidTarget())
            return;

        // A null action just skips the step; the first Start overload never sets one, so that
        // tween only waits and then calls finishAction.
        if (action != null)
            action(floatPercentage);
    }

    public bool ValidTarget()
    {
        return true;
    }

    public void Finished()
    {
        if (finishAction != null)
            finishAction();
    }

    public static void Start(RalroRoBehaviour mono, ref TweenRunner<ActionTween> tweenRunner, float duration = 1.0f, Action onfinish = null,bool unscaled = true)
    {
        // Passed by ref so the runner made here is stored back into the caller's field and reused
        // by later calls.
        if (tweenRunner == null)
            tweenRunner = new TweenRunner<ActionTween>();

        var helper = new ActionTween();

        helper.duration = duration;
        helper.ignoreTimeScale = unscaled;
        helper.finishAction = onfinish;

        tweenRunner.Init(mono);
        tweenRunner.StartTween(helper);
    }

    public static void Start(MonoBehaviour mono, ref TweenRunner<ActionTween> tweenRunner, Action<float> action, float duration = 1.0f, Action onfinish = null, bool unscaled = true)
    {
        if (tweenRunner == null)
            tweenRunner = new TweenRunner<ActionTween>();

        var helper = new ActionTween();

        helper.duration = duration;
        helper.ignoreTimeScale = unscaled;
        helper.action = action;
        helper.finishAction = onfinish;

        tweenRunner.Init(mono);
        tweenRunner.StartTween(helper);
    }
    public static Coroutine StartCoroutine(MonoBehaviour mono,ref TweenRunner<ActionTween> tweenRunner, Action<float> action, float duration = 1.0f, Action onfinish = null, bool unscaled = true)
    {
        if (tweenRunner == null)
            tweenRunner = new TweenRunner<ActionTween>();

        var helper = new ActionTween();

        helper.duration = duration;
        helper.ignoreTimeScale = unscaled;
        helper.action = action;
        helper.finishAction = onfinish;

        tweenRunner.Init(mono);
        return tweenRunner.StartTweenCoroutine(helper);
    }
    public static void Start(Action<float> action, float duration = 1.0f, Action onFinish = null, bool unscaled = true)
    {
        var runner = new TweenRunner<ActionTween>();
        Start(CoroutineHandler.Instance, ref runner, action, duration, onFinish, unscaled);
    }
}
