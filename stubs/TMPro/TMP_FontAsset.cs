// Stand-in for TextMesh Pro's TMP_FontAsset (the package is not available here).
using System.Collections.Generic;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
        public List<TMP_FontAsset> fallbackFontAssets = new List<TMP_FontAsset>();
    }
}
