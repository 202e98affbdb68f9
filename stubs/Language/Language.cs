// Stand-in for the localization package's Language and LanguageCode (the package is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

public enum LanguageCode
{
    EN,
    ZH
}

public static class Language
{
    static LanguageCode current = LanguageCode.EN;
    static Dictionary<string, string> strings;

    public static LanguageCode CurrentLanguage()
    {
        return current;
    }

    public static void SwitchLanguage(LanguageCode code)
    {
        current = code;
        strings = null;
        // As the package does, every active object hears of the change through ChangedLanguage.
        foreach (UnityEngine.MonoBehaviour receiver in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = receiver.GetType().GetMethod("ChangedLanguage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(receiver, new object[] { code });
            }
        }
    }

    public static string Get(string key)
    {
        if (strings == null)
        {
            strings = Load(current);
        }
        string text;
        return strings.TryGetValue(key, out text) ? text : key;
    }

    static Dictionary<string, string> Load(LanguageCode code)
    {
        Dictionary<string, string> table = new Dictionary<string, string>();
        string path = Path.Combine(AppContext.BaseDirectory, "Language", LanguageName(code) + ".txt");
        if (!File.Exists(path))
        {
            return table;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            int split = line.IndexOf('=');
            if (split > 0)
            {
                table[line.Substring(0, split).Trim()] = line.Substring(split + 1);
            }
        }
        return table;
    }

    static string LanguageName(LanguageCode code)
    {
        switch (code)
        {
            case LanguageCode.ZH: return "Chinese";
            default: return "English";
        }
    }
}
