// Stand-in for UnityEngine's Input (the Unity engine isn't here): reads the state the host sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Escape, Space,
        A, C, D, E, F, Q, R, S, T, W, X,
        LeftShift,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        sealed class State<T>
        {
            readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>(), pressed = new HashSet<T>();

            public bool Held(T k) { return held.Contains(k); }
            public bool Down(T k) { return down.Contains(k); }
            public bool Up(T k) { return up.Contains(k); }

            public void Set(T k, bool on)
            {
                if (on) { if (held.Add(k)) down.Add(k); }
                else if (held.Remove(k)) up.Add(k);
            }

            public void Press(T k) { Set(k, true); pressed.Add(k); }

            public void EndFrame()
            {
                down.Clear();
                up.Clear();
                foreach (var k in pressed) if (held.Remove(k)) up.Add(k);
                pressed.Clear();
            }

            public void Clear() { held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); }
        }

        static readonly State<KeyCode> keys = new State<KeyCode>();
        static readonly State<string> buttons = new State<string>();
        static readonly State<int> mouse = new State<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static int touchCount { get { return touchList.Length; } }

        static bool IsMouse(KeyCode k) { return k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6; }

        public static bool GetKey(KeyCode key) { return IsMouse(key) ? mouse.Held(key - KeyCode.Mouse0) : keys.Held(key); }
        public static bool GetKeyDown(KeyCode key) { return IsMouse(key) ? mouse.Down(key - KeyCode.Mouse0) : keys.Down(key); }
        public static bool GetButton(string buttonName) { return buttons.Held(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.Down(buttonName); }
        public static bool GetMouseButton(int button) { return mouse.Held(button); }
        public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }
        public static bool GetMouseButtonUp(int button) { return mouse.Up(button); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static void PressKey(KeyCode key) { if (IsMouse(key)) mouse.Press(key - KeyCode.Mouse0); else keys.Press(key); }
        public static void PressButton(string buttonName) { buttons.Press(buttonName); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

        internal static void EndFrame() { keys.EndFrame(); buttons.EndFrame(); mouse.EndFrame(); }

        internal static void Clear()
        {
            keys.Clear(); buttons.Clear(); mouse.Clear(); axes.Clear();
            touchList = new Touch[0];
            mousePosition = default(Vector3);
            mouseScrollDelta = default(Vector2);
        }
    }
}
