/*
 * Runs named callbacks after delays, keeping them in a list ordered by remaining delay and waiting
 * on one coroutine, started on the handler, for the head entry. Add, Refresh and CancelMethod
 * first subtract the time elapsed since invokeStart from every delay and then reset invokeStart,
 * so stored delays count from the last reset. When the wait ends, InvokeFinished removes and runs
 * the head and restarts the wait for the next entry. Subclasses swap the clock through currentTime
 * and InvokeEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

public class BaseInvoker
{
    private float invokeStart;
    protected readonly CoroutineHandler Handler;
    public BaseInvoker(CoroutineHandler handler)
    {
        Handler = handler;
    }
    
    private Coroutine currentCoroutine;

    private readonly List<InvokeItem> MethodList = new List<InvokeItem>();

    public float GetMethodDelta(string uUID)
    {
        var m = MethodList.Find(i => i.Name == uUID);

        if (m != null)
        {
            // Remaining time is the stored delay minus the time since the last rebase, e.g. 5
            // stored and 2 elapsed gives 3; an unknown name gives 0, and with duplicates the first
            // match is reported.
            return m.Delay - (currentTime - invokeStart);
        }
        return 0;
    }

    virtual protected float currentTime { get { return Time.realtimeSinceStartup; } }
    
    public void Add(Action action, float delay, string name)
    {
        var d = delay;

        DelayFixer();

        invokeStart = currentTime;

        var addSingle = false;
        var isFirst = MethodList.Count == 0;
        for (var i = 0; i < MethodList.Count; i++)
        {
            // Strictly greater keeps equal delays in insertion order; with delays 1 and 4, adding
            // 2 lands at index 1 and leaves the running wait alone, while adding 0.5 lands at
            // index 0 and restarts it.
            if (MethodList[i].Delay > d)
            {
                MethodList.Insert(i, new InvokeItem { Delay = d, Method = action, Name = name });
                addSingle = true;
                if (i == 0)
                {
                    isFirst = true;
                }
                break;
            }
        }

        if (!addSingle)
        {
            MethodList.Add(new InvokeItem { Delay = d, Method = action, Name = name });
        }

        if (isFirst)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        if (currentCoroutine != null)
        {
            Handler.StopCoroutine(currentCoroutine);
        }

        DelayFixer();


        invokeStart = currentTime;
        
        if (MethodList.Count > 0)
        {
            // A head already due runs inside StartCoroutine, and its own Refresh starts the wait
            // for the next entry: that wait is the current one, not the finished coroutine.
            currentCoroutine = null;
            var started = Handler.StartCoroutine(InvokeEnumerator(MethodList[0].Delay));
            currentCoroutine = currentCoroutine ?? started;
        }
    }

    virtual protected IEnumerator InvokeEnumerator(float delay)
    {
        float t = 0;
        while (t < delay)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        InvokeFinished();
    }

    void DelayFixer()
    {
        var delta = (currentTime - invokeStart);

        for (int i = 0, count = MethodList.Count; i < count; i++)
        {
            // Clamped at zero so an overdue entry fires on the next wait.
            MethodList[i].Delay = Mathf.Max(0, MethodList[i].Delay - delta);
        }
    }
    
    public void CancelMethod(string name)
    {
        MethodList.RemoveAll(item => item.Name == name);
        Refresh();
    }

    protected void InvokeFinished()
    {
        var first = MethodList[0];
        MethodList.Remove(first);
        first.Method();
        
        if (MethodList.Count > 0)
        {
            Refresh();
        }
    }

    private class InvokeItem
    {
        public Action Method;
        public float Delay;
        public string Name;
    }
}
