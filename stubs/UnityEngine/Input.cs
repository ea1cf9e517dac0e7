// Stand-in for Unity's Input and Time: the host sets the device state frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public enum KeyCode
    {
        A, C, D, E, F, Q, R, S, W,
        /// <summary>
        /// Only these keys exist here; Unity's KeyCode has many more, with different numeric
        /// values.
        /// </summary>
        Space, Return, Escape, LeftControl, LeftCommand
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] sTouches = new Touch[0];
        private static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        private static bool sMouseDown;

        public static Vector3 mousePosition { get; set; }

        public static Touch[] touches => sTouches;

        public static int touchCount => sTouches.Length;

        public static Touch GetTouch(int index) => sTouches[index];

        public static bool GetKey(KeyCode key) => sHeld.Contains(key);

        public static bool GetKeyDown(KeyCode key) => sPressed.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && sMouseDown;

        public static float GetAxis(string axisName)
        {
            // Any axis other than Horizontal reads W and S here, and the value jumps straight to
            // −1, 0 or 1, where Unity smooths keyboard axes.
            KeyCode plus = axisName == "Horizontal" ? KeyCode.D : KeyCode.W;
            KeyCode minus = axisName == "Horizontal" ? KeyCode.A : KeyCode.S;
            return (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f);
        }

        // The host's side: what the device reports for the next frame.
        public static void SetTouches(params Touch[] touches)
        {
            sTouches = touches;
        }

        // A key pressed this frame is held too.
        public static void SetKeys(IEnumerable<KeyCode> pressed, IEnumerable<KeyCode> held)
        {
            sPressed.Clear();
            sPressed.UnionWith(pressed);
            sHeld.Clear();
            sHeld.UnionWith(held);
            sHeld.UnionWith(pressed);
        }

        public static void SetMouseButtonDown(bool down)
        {
            sMouseDown = down;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }
}
