// Stand-in for UnityEngine's Input (plain, in-process): what the host's commands set. A key pressed with SetKeyDown is
// down for the next frame only; axes, touches, the mouse position and buttons, and the accelerometer hold their value
// until set again (the phone lies face up, acceleration (0, 0, -1), until tilted). A scroll lasts one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysNext = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];
        static readonly bool[] s_Held = new bool[3], s_Down = new bool[3], s_DownNext = new bool[3];
        static Vector2 s_Scroll, s_ScrollNext;

        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get { return s_Scroll; } }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_Down[button]; }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        // ---- set by the host ----

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void SetKeyDown(KeyCode key) { s_KeysNext.Add(key); }

        /// <summary>The axis value (a stick -1..1, or a mouse delta) held until set again.</summary>
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        /// <summary>The fingers on the screen from now on (none: released).</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        /// <summary>Holds or releases a mouse button; a press reads as GetMouseButtonDown during the next frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (held && !s_Held[button]) s_DownNext[button] = true;
            s_Held[button] = held;
        }

        /// <summary>A scroll wheel move read during the next frame.</summary>
        public static void SetMouseScroll(Vector2 delta) { s_ScrollNext = delta; }

        // ---- frame loop ----

        internal static void BeginFrame()
        {
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_KeysNext);
            s_KeysNext.Clear();
            for (int i = 0; i < 3; i++) { s_Down[i] = s_DownNext[i]; s_DownNext[i] = false; }
            s_Scroll = s_ScrollNext;
            s_ScrollNext = Vector2.zero;
        }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            for (int i = 0; i < 3; i++) s_Down[i] = false;
            s_Scroll = Vector2.zero;
        }

        internal static void Reset()
        {
            s_KeysDown.Clear();
            s_KeysNext.Clear();
            s_Axes.Clear();
            s_Touches = new Touch[0];
            for (int i = 0; i < 3; i++) s_Held[i] = s_Down[i] = s_DownNext[i] = false;
            s_Scroll = s_ScrollNext = Vector2.zero;
            acceleration = new Vector3(0f, 0f, -1f);
            mousePosition = Vector3.zero;
        }
    }
}
