/*
 * Checks that two delayed calls queued with CoroutineHandler.Invoke survive a scene load: after 90
 * frames the one-second call has run exactly once, and no exception was logged.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InvokerTests : GameTest
    {
        [Fact]
        public void ACallDueAtOnceLeavesOneWaitForTheNextThroughASceneLoad()
        {
            var exceptions = new List<string>();
            // Only exceptions are collected; other errors and warnings do not fail this test.
            LogCallback onLog = (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
            Application.logMessageReceived += onLog;
            int ran = 0;
            CoroutineHandler.Invoke(() => ran++, 1f, "", false);
            // Due at once, it runs inside the wait's start, whose own restart then waits for the first call.
            CoroutineHandler.Invoke(() => { }, 0f, "", false);
            PlayerLoop.SetBuildScenes(new[] { "Empty" });
            Application.LoadLevel("Empty");
            PlayerLoop.RunFrames(90);
            // The handler is removed before the asserts run, so it is gone even when one of them
            // fails.
            Application.logMessageReceived -= onLog;

            Assert.Equal(1, ran);
            Assert.Empty(exceptions);
        }
    }
}
