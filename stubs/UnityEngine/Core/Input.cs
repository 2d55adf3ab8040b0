// Engine stand-in: UnityEngine.Input. There is no device here: keys, mouse and touches are the state
// that the host or a test sets, and a change shows from the next frame on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, bool> changes = new Dictionary<KeyCode, bool>();
        static readonly HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly Gyroscope gyroscope = new Gyroscope();

        /// <summary>
        /// The setter is public in this stub so that a host or test can place the pointer; in
        /// Unity, mousePosition is read-only and comes from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static Gyroscope gyro { get { return gyroscope; } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        /// <summary>Stand-in: holds or releases a key (or KeyCode.Mouse0.. for a mouse button) from the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed) { changes[key] = pressed; }

        /// <summary>Stand-in: presses a key for one frame.</summary>
        public static void PressKey(KeyCode key)
        {
            changes[key] = true;
            releaseNextFrame.Add(key);
        }

        internal static void NewFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in releaseNextFrame.Where(k => !changes.ContainsKey(k)).ToArray())
            {
                changes[key] = false;
                releaseNextFrame.Remove(key);
            }
            foreach (KeyValuePair<KeyCode, bool> change in changes)
            {
                if (change.Value && held.Add(change.Key)) down.Add(change.Key);
                else if (!change.Value && held.Remove(change.Key)) up.Add(change.Key);
            }
            changes.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            changes.Clear();
            releaseNextFrame.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
            gyroscope.enabled = false;
        }
    }
}
