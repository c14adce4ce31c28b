// Stand-in for the Unity engine's Input: keys pressed by the driver (Engine.PressKey) read as down
// during the next frame (mouse buttons are KeyCode.Mouse0..2). No finger is ever down: taps reach the
// game through the EasyTouch stand-in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();   // pressed for the next frame
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();      // down this frame

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButton(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 acceleration { get; } = new Vector3(0f, 0f, -1f);
        public static int touchCount { get { return 0; } }

        internal static void Press(KeyCode key) { s_pressed.Add(key); }
        // Called at the start of each frame: last frame's keys go up, pressed keys go down.
        internal static void NextFrame()
        {
            s_down.Clear();
            s_down.UnionWith(s_pressed);
            s_pressed.Clear();
        }
        internal static void Reset() { s_pressed.Clear(); s_down.Clear(); }
    }
}
