/*
 * Keeps a TextMeshPro font asset's fallback list matched to the current language: on Start and on
 * each language change, it loads the font listed for that language from Resources and swaps it in.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class FontHandler : MonoBehaviour
{
    [System.Serializable]
    public class FontFallback
    {
        public LanguageCode languageCode;
        public string languageFont;
    }

    public TMP_FontAsset fontAsset;
    public List<FontFallback> fontFallbacks;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        CheckFallbackFont();
    }

    public void ChangedLanguage(LanguageCode code)
    {
        CheckFallbackFont();
    }

    private void CheckFallbackFont()
    {
        LanguageCode code = Language.CurrentLanguage();

        for (int i = 0; i < fontFallbacks.Count; i++)
        {
            if (fontFallbacks[i].languageCode == code)
            {
                // Only a language that has an entry changes the list; otherwise the previous
                // fallback stays in place.
                fontAsset.fallbackFontAssets.Clear();
                fontAsset.fallbackFontAssets.Add(Resources.Load("UI/Fonts/" + fontFallbacks[i].languageFont, typeof(TMP_FontAsset)) as TMP_FontAsset);
                break;
            }
        }
    }
}
