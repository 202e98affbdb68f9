// Stand-in for Unity's Application and SystemInfo (the engine is not available here).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "unity-player-data");

        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Host.Log("Application.Quit");
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "host-device-0001";
    }
}
