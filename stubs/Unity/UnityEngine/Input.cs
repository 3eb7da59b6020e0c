// Stand-in (plain) for Unity's engine, which can't run here: touch, mouse, keys, the gyroscope and
// OnGUI events. There is no touch screen; the stand-in player sets what the fingers do through
// the stand-in-only setters below.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }

        public Quaternion attitude => Quaternion.identity;
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static bool _mouseHeld;
        private static bool _mouseUp;

        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index) => _touches[index];

        public static Vector3 mousePosition { get; private set; }

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetMouseButton(int button) => button == 0 && _mouseHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && _mouseUp;

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);

        /// <summary>
        /// Stand-in only: the fingers on the screen for the coming frame.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }

        /// <summary>
        /// Stand-in only: moves the mouse (the first finger) and presses or releases its button.
        /// </summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            _mouseUp |= !held && _mouseHeld;
            _mouseHeld = held;
        }

        /// <summary>
        /// Stand-in only: a key pressed during the coming frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            KeysDown.Clear();
            _mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            _touches = new Touch[0];
            _mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        Repaint = 7,
    }

    /// <summary>
    /// The event OnGUI is handling.
    /// </summary>
    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }

        public Vector2 mousePosition { get; set; }
    }
}
