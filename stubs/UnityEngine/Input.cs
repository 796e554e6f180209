// Stands in for the Unity engine's Input (mouse, keys, touches, axes) with setters for the host.
// A plain stand-in written for the game's scripts; not Unity's code. SetMouse/PressKey/SetTouches/SetAxis are added API.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// What the host set for the next frame: button down/up, keys, touches and axes last one Step;
    /// the held button and the mouse position last until set again.
    public static class Input
    {
        static bool down, held, up;
        static Vector3 mouse;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        /// <summary>
        /// Only button 0 answers here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis its settings lack.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index) => touchList[index];

        public static void SetMouse(Vector3 position, bool down, bool held, bool up)
        {
            mouse = position;
            Input.down = down;
            Input.held = held;
            Input.up = up;
        }

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];

        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame()
        {
            down = false;
            up = false;
            keys.Clear();
            touchList = new Touch[0];
            axes.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            mouse = Vector3.zero;
        }
    }
}
