// Stand-in for Unity UI's RawImage (the engine is not available here).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
