// Engine stand-in: UnityEngine.Application on a desktop: scene loading through the player loop,
// the data folder and the log callback.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        /// <summary>The environment variable that points persistentDataPath at a folder.</summary>
        public const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Reachable, until a test or the host sets otherwise to take the device offline.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>The folder named by the environment variable, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int loadedLevel { get { return PlayerLoop.LoadedLevel; } }
        public static string loadedLevelName { get { return PlayerLoop.LoadedLevelName; } }

        public static void LoadLevel(int index) { PlayerLoop.QueueSceneLoad(index, false); }
        public static void LoadLevel(string name) { PlayerLoop.QueueSceneLoad(IndexOf(name), false); }
        public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.QueueSceneLoad(index, true); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.QueueSceneLoad(IndexOf(levelName), true); }

        static int IndexOf(string name)
        {
            int index = PlayerLoop.SceneIndex(name);
            if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return index;
        }

        public static void Quit() { PlayerLoop.RequestQuit(); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        [ThreadStatic] static bool raisingLog;

        /// <summary>
        /// As in the engine, a message logged by a log handler is written but not passed to the
        /// handlers again.
        /// </summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null || raisingLog) return;
            raisingLog = true;
            try { handler(condition, stackTrace, type); }
            finally { raisingLog = false; }
        }
    }
}
