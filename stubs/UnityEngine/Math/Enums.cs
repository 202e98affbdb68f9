// Stand-in for Unity's simple enums (the engine is not available here).
namespace UnityEngine
{
    /// <summary>
    /// Each enum keeps only a few of Unity's members.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0
    }

    public enum ForceMode2D
    {
        Impulse = 1
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }
}
