// Engine stand-in: UnityEngine.SystemInfo for a desktop without a graphics device: the machine's name,
// operating system and processors come from the .NET runtime; the graphics values are what the engine
// reports when it runs without graphics; there is no gyroscope.
using System;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>What the engine reports for a value the device does not have.</summary>
        const string Unsupported = "n/a";

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return Unsupported; } }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int graphicsShaderLevel { get { return 0; } }

        public static bool supportsGyroscope { get { return false; } }

        /// <summary>No format is: there is no graphics device to sample a texture.</summary>
        public static bool SupportsTextureFormat(TextureFormat format) { return false; }
    }
}
