// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): keys, mouse and touches are state that
// the Player and the tests set before a frame; the "down" and "up" states last that one frame. As on a
// phone, the touches also move the mouse: its button is held while a finger is down, at the first finger.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha6 = 54,
        Alpha7 = 55,
        B = 98,
        R = 114,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        JoystickButton0 = 330
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool touchPressureSupported { get { return false; } }
        public static int touchCount { get { return s_touches.Count; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        // No axis is ever moved: there is no wheel or stick.
        public static float GetAxis(string axisName) { return 0f; }

        #region Host

        // Presses a key (or mouse button, KeyCode.Mouse0 + n) for the next frame and holds it.
        public static void PressKey(KeyCode key)
        {
            s_held.Add(key);
            s_down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_touches.Clear();
            s_touches.AddRange(touches);
            if (touches.Length > 0)
            {
                mousePosition = touches[0].position;
            }
            if (!s_touches.TrueForAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
            {
                if (!s_held.Contains(KeyCode.Mouse0))
                {
                    PressKey(KeyCode.Mouse0);
                }
            }
            else
            {
                ReleaseKey(KeyCode.Mouse0);
            }
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_held.Clear();
            s_touches.Clear();
            mousePosition = Vector3.zero;
        }

        #endregion
    }
}
