// Stand-in for Unity's UnityEngine.Rendering.SplashScreen (the engine is not available here).
namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        // The host sets this; the engine's own splash is taken as already shown.
        public static bool isFinished { get; set; } = true;
    }
}
