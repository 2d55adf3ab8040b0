/*
 * A singleton behaviour, marked DontDestroyOnLoad, that hosts coroutines for static helpers. These
 * cover delayed named calls routed to a real-time or a game-time invoker, timed and predicate
 * waits, and a per-frame pump that runs actions queued from other threads on the main loop. The
 * invokers are built in OnSingletonInitComplete with this instance as their coroutine host, and
 * rebased on each level load. Static events report start, pause and level load to other code.
 */
using System.Collections;
using System.Collections.Generic;
using RalroRo.Attributes;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class CoroutineHandler : RalroRoSingleton<CoroutineHandler>
{
    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public static event Action OnLevelWasLoadedEvent = () => { };
    public static event Action<bool> OnApplicationPauseEvent = a => { };
    public static event Action OnStart = () => { };

    private UnScaledInvoker UnScaledInvoker;
    private ScaledInvoker ScaledInvoker;

    public static List<Action> AsyncActions = new List<Action>();


    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        Init();
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        UnScaledInvoker = new UnScaledInvoker(Instance);
        ScaledInvoker = new ScaledInvoker(Instance);
    }

    public override void Start()
    {
        base.Start();
        OnStart();
        StartCoroutine(AsyncToSyncInvokeEnumerator());
    }

    public static void Invoke(Action action, float delay, string name = "", bool unscaled = true)
    {
        Instance.invoke(action, delay, name, unscaled);
    }

    void invoke(Action action, float delay, string name = "", bool unscaled = true)
    {
        if (unscaled)
        {
            UnScaledInvoker.Add(action, delay, name);
        }
        else
        {
            ScaledInvoker.Add(action, delay, name);
        }
    }

    public static void CancelMethodInvoke(string name)
    {
        Instance.cancelMethodInvoke(name);
    }

    void cancelMethodInvoke(string name)
    {
        // Empty or null names are ignored, so calls queued with the default empty name cannot be
        // cancelled; a given name is removed from both invokers.
        if (!string.IsNullOrEmpty(name))
        {
            UnScaledInvoker.CancelMethod(name);
            ScaledInvoker.CancelMethod(name);
        }
    }


    public static void AsyncToSyncInvoke(Action action)
    {
        lock (AsyncActions)
        {
            AsyncActions.Add(action);
        }
    }

    private static IEnumerator AsyncToSyncInvokeEnumerator()
    {
        while (true)
        {
            lock (AsyncActions)
            {
                // The count is read on every pass, so an action that queues another from the main
                // thread (the lock is re-entrant) runs in this same drain before Clear.
                for (int i = 0; i < AsyncActions.Count; i++)
                {
                    AsyncActions[i]();
                }

                AsyncActions.Clear();
            }

            yield return null;
        }
    }

    public static Coroutine WaitForSeconds(float time, bool ignoreTimeScale)
    {
        return Instance.StartCoroutine(WaitForSecondsEnumerator(time, ignoreTimeScale));
    }

    static IEnumerator WaitForSecondsEnumerator(float time, bool ignoreTimeScale)
    {
        float t = 0;
        while (t < time)
        {
            t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            yield return null;
        }
    }

    public static Coroutine WaitForSecondsOrClick(float time, bool ignoreTimeScale, Predicate<bool> clickAction)
    {
        return Instance.StartCoroutine(WaitForSecondsOrClickEnumerator(time, ignoreTimeScale, clickAction));
    }

    public static Coroutine WaitForSecondsOrClick(float time, bool ignoreTimeScale = true)
    {
        return Instance.StartCoroutine(WaitForSecondsOrClickEnumerator(time, ignoreTimeScale, (b =>
        {
            return Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return);
        })));
    }

    static IEnumerator WaitForSecondsOrClickEnumerator(float time, bool ignoreTimeScale, Predicate<bool> clickAction)
    {
        float t = 0;
        // The predicate is checked before every frame, so one already true on the first frame ends
        // the wait at once; it always receives true.
        while (t < time && !clickAction(true))
        {
            t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            yield return null;
        }
    }

    public static Coroutine WaitForAction(Predicate<bool> waitPredicate, Action onFinishAction)
    {
        return Instance.StartCoroutine(WaitForActionEnumerator(waitPredicate, onFinishAction));
    }

    private static IEnumerator WaitForActionEnumerator(Predicate<bool> waitPredicate, Action onFinishAction)
    {
        // Waits while the predicate returns true; if it is false at the start, onFinishAction runs
        // within StartCoroutine itself.
        while (waitPredicate(true))
        {
            yield return null;
        }
        onFinishAction();
    }

    

    public override void OnApplicationPause(bool pauseStatus)
    {
        base.OnApplicationPause(pauseStatus);

        OnApplicationPauseEvent(pauseStatus);
    }

    public void OnLevelWasLoaded(int level)
    {
        if (UnScaledInvoker != null)
        {
            UnScaledInvoker.Refresh();
        }

        if (ScaledInvoker != null)
        {
            ScaledInvoker.Refresh();
        }
        OnLevelWasLoadedEvent();
    }

    public static void ThrowException(string str)
    {
        // Thrown one second later in unscaled time from the invoker's callback, so it surfaces
        // from the main loop rather than the caller's stack.
        var ex = new Exception(str);
        Invoke(() =>
        {
            throw ex;
        }, 1);
    }
}
