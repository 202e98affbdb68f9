// Stand-in for Unity's Debug, writing to Host.Log (the engine is not available here).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message, Object context = null)
        {
            Host.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message, Object context = null)
        {
            Log("Error: " + message);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            Log("Exception: " + exception);
        }
    }
}
