using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine loop and a fresh data folder for each test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, DataPath);
            PlayerLoop.Reset();
        }

        /// <summary>Holds the key for the frames, then lets it go (as the host's key command does).</summary>
        protected static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            PlayerLoop.RunFrames(frames);
            Input.SetKey(key, false);
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// Presses a key while the notice of an item that a level unlocked (the magnet, with the
        /// shop) shows, as it waits for one before the result screen's buttons; a key still held
        /// from the last press is let go first, as the notice waits for a new press.
        /// </summary>
        protected static void CloseUnlockNotice()
        {
            if (UnlockNoticeShows() && !Input.GetKey(KeyCode.Space)) Input.PressKey(KeyCode.Space);
        }

        protected static bool UnlockNoticeShows()
        {
            return RalroRoSingleton<UnlockItemGUI>.Initialized && UnlockItemGUI.Instance.gameObject.activeSelf;
        }

        public virtual void Dispose()
        {
            PlayerLoop.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
            try { Directory.Delete(DataPath, true); }
            catch (IOException) { }
        }
    }
}
