// Stand-in for Unity UI's Image (the engine is not available here).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;

        float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
