/*
 * Invoker that keeps the base real-time clock and unscaled frame waits.
 */
using UnityEngine;
using System.Runtime.CompilerServices;


public class UnScaledInvoker : BaseInvoker
{

    public UnScaledInvoker(CoroutineHandler handler) : base(handler)
    {
    }
}
