// Stand-in for Unity's PlayerPrefs, kept in a file under Application.persistentDataPath (the engine is not available here).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds values in a dictionary filled from PlayerPrefs.dat on first access or on Load, which
    /// drops unsaved changes; Save rewrites the whole file as an entry count, then for each entry
    /// the key, a type tag of 0 for int, 1 for float or 2 for string, and the value.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.dat"); }
        }

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    Load();
                }
                return prefs;
            }
        }

        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(FilePath)))
            {
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    string key = reader.ReadString();
                    byte type = reader.ReadByte();
                    prefs[key] = type == 0 ? reader.ReadInt32() : type == 1 ? (object)reader.ReadSingle() : reader.ReadString();
                }
            }
        }

        public static void Save()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(FilePath)))
            {
                writer.Write(Prefs.Count);
                foreach (KeyValuePair<string, object> pair in prefs)
                {
                    writer.Write(pair.Key);
                    if (pair.Value is int)
                    {
                        writer.Write((byte)0);
                        writer.Write((int)pair.Value);
                    }
                    else if (pair.Value is float)
                    {
                        writer.Write((byte)1);
                        writer.Write((float)pair.Value);
                    }
                    else
                    {
                        writer.Write((byte)2);
                        writer.Write((string)pair.Value);
                    }
                }
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }
    }
}
