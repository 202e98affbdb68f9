// Stand-in for Unity's Screen, sized by the host (the engine is not available here).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}
