/*
 * Three MonoBehaviour extension methods taking an Action with a delay, an Action under a name with
 * a delay, or a name alone.
 */
using System;
using UnityEngine;

public static class BehaviourExtension {
    public static void InvokeAction(this MonoBehaviour mono,Action action, float delay)
    {
    }
    public static void InvokeAction(this MonoBehaviour mono, string name, Action action, float delay)
    {
    }
    public static void CancelAction(this MonoBehaviour mono, string name)
    {
    }
}
