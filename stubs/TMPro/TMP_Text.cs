// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (the package is not available here).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
