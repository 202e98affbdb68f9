// Stand-in for Unity's Input and Touch, set by the host for the next frame (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase { get; set; }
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

        // A pressed key is down within its frame.
        public static bool GetKeyDown(KeyCode key)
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
