// Part of the plain stand-in for the Unity engine: Input (reports what the host presses), KeyCode, Touch.
namespace UnityEngine
{
    using System.Collections.Generic;

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Reports what the host presses. The host calls SetKey (down or up; the up edge lasts one frame),
    /// SetMousePosition, SetTouches and SetAxis (e.g. "Mouse ScrollWheel").
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] mTouches = new Touch[0];

        // ---- host side ----
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key);
            else if (held.Remove(key)) up.Add(key);
        }
        public static void SetMousePosition(Vector3 p) { mousePosition = p; }
        public static void SetTouches(params Touch[] touches) { mTouches = touches ?? new Touch[0]; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void EndFrame() { up.Clear(); }

        // ---- game side ----
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static int touchCount { get { return mTouches.Length; } }
        public static Touch GetTouch(int index) { return mTouches[index]; }
    }
}
