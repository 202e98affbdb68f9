// Stand-in for Unity's Input and Touch, set by the host for the next frame (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private static Touch[] frameTouches = new Touch[0];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void SetTouches(params Touch[] touches)
        {
            frameTouches = touches;
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return frameTouches[index];
        }

        // A pressed key is down, held and released within its frame.
        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keys.Contains(key);
        }

        internal static void Clear()
        {
            frameTouches = new Touch[0];
            keys.Clear();
        }
    }
}
