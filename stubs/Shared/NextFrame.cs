// Not a stand-in of any SDK: the stand-ins' way to answer on the next frame, as an SDK's native
// side does when it calls back into the game (a login, a purchase or an ad request never
// completes inside the call that starts it).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
    static NextFrameRunner runner;

    /// <summary>Runs action in the next frame's Update, in the order the actions were queued.</summary>
    public static void Run(Action action)
    {
        if (!runner)
        {
            var go = new GameObject("SDK stand-in callbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<NextFrameRunner>();
        }
        runner.Queue(action);
    }
}

/// <summary>
/// Holds the queued answers; they go with it when it is destroyed (a fresh start of the loop).
/// </summary>
internal sealed class NextFrameRunner : MonoBehaviour
{
    sealed class Entry
    {
        public Action Action;
        public int Frame;
    }

    readonly List<Entry> queued = new List<Entry>();

    public void Queue(Action action)
    {
        queued.Add(new Entry { Action = action, Frame = Time.frameCount });
    }

    void Update()
    {
        // What was queued during this frame waits for the next one.
        List<Entry> ready = queued.FindAll(e => e.Frame < Time.frameCount);
        foreach (Entry entry in ready)
        {
            queued.Remove(entry);
            entry.Action();
        }
    }
}
