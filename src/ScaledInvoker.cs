/*
 * Invoker on scaled game time: Time.time rebases delays and Time.deltaTime advances waits, so
 * scheduled calls slow, pause or speed up with Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class ScaledInvoker : BaseInvoker
{
    public ScaledInvoker(CoroutineHandler handler) : base(handler)
    {
    }

    protected override float currentTime { get { return Time.time; } }

    protected override IEnumerator InvokeEnumerator(float delay)
    {
        float t = 0;
        while (t < delay)
        {
            t += Time.deltaTime;
            yield return null;
        }
        InvokeFinished();
    }
}
