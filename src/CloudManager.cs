/*
 * Stores game values in Unity PlayerPrefs behind typed Save, ForceSave and Load methods for
 * string, float, DateTime, long, int and bool. Each method with a sync flag sets it to false on
 * entry, so every call takes the local path that writes or reads PlayerPrefs directly. Save
 * returns the value it wrote; ForceSave returns nothing. Exceptions are logged and answered with
 * the local value on save, or with an empty, zero or false default on load. In debug mode each
 * loaded key is recorded once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BeldaRia;

public class CloudManager : Manager
{
    public static CloudManager Instance { get; private set; }

    //debug

    List<string> loadedKeys;


    /// <summary>
    /// Creates the key list only in debug mode; otherwise it stays null and StoreDebugKey returns
    /// early. Reads DebugManager.Instance, so DebugManager.Initialize must already have run.
    /// </summary>
    public override void Initialize()
    {
        CloudManager.Instance = this;

        if (DebugManager.Instance.enableDebugMode)
        {
            this.loadedKeys = new List<string>();
        }        
    }

    /// <summary>
    /// Flushes pending PlayerPrefs writes to storage; other methods only stage values in
    /// PlayerPrefs.
    /// </summary>
    public void SaveToDisk()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the string under key and returns it, so callers can assign the result.
    /// </summary>
    public string Save(string localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            string saveValue = string.Empty;

            if (syncToCloud)
            {
                string cloudValue = string.Empty;

                if (string.IsNullOrEmpty(localValue) == false)
                {
                    saveValue = localValue;
                }
                else if (string.IsNullOrEmpty(cloudValue) == false)
                {
                    saveValue = cloudValue;
                }

                PlayerPrefs.SetString(key, saveValue);
            }
            else
            {
                saveValue = localValue;
                PlayerPrefs.SetString(key, saveValue);
            }

            return saveValue;
        }
        catch (Exception e)
        {
            // On failure the caller gets localValue back just as on success, so the return value
            // does not show whether the write worked.
            Debug.LogException(e);
            return localValue;
        }
    }

    /// <summary>
    /// Writes the string without returning it.
    /// </summary>
    public void ForceSave(string localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;
        try
        {            
            PlayerPrefs.SetString(key, localValue);

            if (syncToCloud)
            {
                
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the stored string, or "" for a missing key, since that is PlayerPrefs.GetString's
    /// default. Every load records the key when debug mode is on.
    /// </summary>
    public string LoadString(string key, bool syncFromCloud)
    {
        syncFromCloud = false;

        if (DebugManager.Instance.enableDebugMode)
        {
            StoreDebugKey(key);
        }

        try
        {
            string loadValue = string.Empty;

            if (syncFromCloud)
            {
                string cloudValue = string.Empty;


                string localValue = string.Empty;
                localValue = PlayerPrefs.GetString(key);

                if (string.IsNullOrEmpty(localValue) == false)
                {
                    loadValue = localValue;

                    if (localValue != cloudValue)
                    {
                    }

                }
                else if (string.IsNullOrEmpty(cloudValue) == false)
                {
                    loadValue = cloudValue;

                    if (localValue != cloudValue)
                    {
                        PlayerPrefs.SetString(key, loadValue);
                    }
                }

            }
            else
            {
                loadValue = PlayerPrefs.GetString(key);
            }

            return loadValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return string.Empty;
        }            
    }

    /// <summary>
    /// Writes the float and returns it; failures return localValue.
    /// </summary>
    public float Save(float localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            float saveValue = 0.0f;

            if (syncToCloud)
            {
                float cloudValue = 0.0f;

                if (cloudValue > localValue)
                {
                    saveValue = cloudValue;
                }
                else
                {
                    saveValue = localValue;
                }

                PlayerPrefs.SetFloat(key, saveValue);
            }
            else
            {
                saveValue = localValue;
                PlayerPrefs.SetFloat(key, saveValue);
            }

            return saveValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return localValue;
        }
    }

    public void ForceSave(float localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            PlayerPrefs.SetFloat(key, localValue);

            if (syncToCloud)
            {
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the stored float, or 0 for a missing key or after an exception.
    /// </summary>
    public float LoadFloat(string key, bool syncFromCloud)
    {
        syncFromCloud = false;

        if (DebugManager.Instance.enableDebugMode)
        {
            StoreDebugKey(key);
        }

        try
        {
            float loadValue;

            if (syncFromCloud)
            {
                float cloudValue = 0.0f;
                float localValue = 0.0f;
                localValue = PlayerPrefs.GetFloat(key);

                if (cloudValue > localValue)
                {
                    loadValue = cloudValue;
                    PlayerPrefs.SetFloat(key, loadValue);
                }
                else if (cloudValue < localValue)
                {
                    loadValue = localValue;
                }
                else loadValue = localValue;
            }
            else
            {
                loadValue = PlayerPrefs.GetFloat(key);
            }

            return loadValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return 0.0f;
        }
    }

    /// <summary>
    /// Stores the DateTime as its tick count through the long overload. The value read back has
    /// DateTimeKind.Unspecified, so a UTC time loses its kind.
    /// </summary>
    public DateTime Save(DateTime localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        if (syncToCloud)
        {
            long saveValue = Save(localValue.Ticks, key, true);
            return new DateTime(saveValue);
        }
        else
        {
            long saveValue = Save(localValue.Ticks, key, false);
            return new DateTime(saveValue);
        }
    }

    public void ForceSave(DateTime localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            // Same tick-string format as Save(long), so LoadLong and LoadDateTime read it back.
            PlayerPrefs.SetString(key, localValue.Ticks.ToString());

            if (syncToCloud)
            {
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Reads ticks through LoadLong; 0 means missing or unreadable, and the fallback is then saved
    /// and returned.
    /// </summary>
    public DateTime LoadDateTime(string key, DateTime fallbackTime, bool syncFromCloud)
    {
        syncFromCloud = false;

        long ticks = LoadLong(key, syncFromCloud);

        // E.g. a missing key gives "" then 0, so fallbackTime is written under the key; a corrupt
        // string also ends at 0 and is overwritten. A stored DateTime.MinValue has 0 ticks as well
        // and is replaced the same way.
        if (ticks == 0)
        {
            Save(fallbackTime, key, syncFromCloud);
            return fallbackTime;
        }

        return new DateTime(ticks);
    }

    /// <summary>
    /// Stores the long as a decimal string, since PlayerPrefs has only int, float and string
    /// setters and an int would cut off values such as tick counts.
    /// </summary>
    public long Save(long localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            long saveValue = 0;

            if (syncToCloud)
            {
                long cloudValue = 0;

                if (cloudValue > localValue)
                {
                    saveValue = cloudValue;
                }
                else
                {
                    saveValue = localValue;
                }

                PlayerPrefs.SetString(key, saveValue.ToString());
            }
            else
            {
                saveValue = localValue;
                PlayerPrefs.SetString(key, saveValue.ToString());
            }

            return saveValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return localValue;
        }
    }

    public void ForceSave(long localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            PlayerPrefs.SetString(key, localValue.ToString());

            if (syncToCloud)
            {
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the long parsed from the stored string, or 0 when the key is missing.
    /// </summary>
    public long LoadLong(string key, bool syncFromCloud)
    {
        syncFromCloud = false;

        if (DebugManager.Instance.enableDebugMode)
        {
            StoreDebugKey(key);
        }

        try
        {
            long loadValue;

            if (syncFromCloud)
            {
                long cloudValue = 0;
                long localValue = 0;
                string localString = PlayerPrefs.GetString(key);

                if (!string.IsNullOrEmpty(localString))
                {
                    localValue = Convert.ToInt64(PlayerPrefs.GetString(key));
                }

                if (cloudValue > localValue)
                {
                    loadValue = cloudValue;
                    PlayerPrefs.SetString(key, loadValue.ToString());
                }
                else if (cloudValue < localValue)
                {
                    loadValue = localValue;
                }
                else loadValue = localValue;
            }
            else
            {
                string localString = PlayerPrefs.GetString(key);

                // An empty or missing value returns 0 without parsing.
                if (!string.IsNullOrEmpty(localString))
                {
                    // Convert.ToInt64 throws on text that is not a whole number or lies outside
                    // the long range; the catch below turns that into 0.
                    loadValue = Convert.ToInt64(PlayerPrefs.GetString(key));
                }
                else
                {
                    return 0;
                }
            }

            return loadValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return 0;
        }
    }

    /// <summary>
    /// Writes the int and returns it; failures return localValue.
    /// </summary>
    public int Save(int localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            int saveValue = 0;


            if (syncToCloud)
            {
                int cloudValue = 0;

                if (cloudValue > localValue)
                {
                    saveValue = cloudValue;
                }
                else
                {
                    saveValue = localValue;
                }

                PlayerPrefs.SetInt(key, saveValue);
            }
            else
            {
                saveValue = localValue;
                PlayerPrefs.SetInt(key, saveValue);
            }

            return saveValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return localValue;
        }
    }

    public void ForceSave(int localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            PlayerPrefs.SetInt(key, localValue);

            if (syncToCloud)
            {
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the stored int, or 0 for a missing key, since that is PlayerPrefs.GetInt's default.
    /// </summary>
    public int LoadInt(string key, bool syncFromCloud)
    {
        syncFromCloud = false;

        if (DebugManager.Instance.enableDebugMode)
        {
            StoreDebugKey(key);
        }

        try
        {
            int loadValue;

            if (syncFromCloud)
            {
                int cloudValue = 0;
                int localValue = PlayerPrefs.GetInt(key);

                if (cloudValue > localValue)
                {
                    loadValue = cloudValue;
                    PlayerPrefs.SetInt(key, loadValue);
                }
                else if (cloudValue < localValue)
                {
                    loadValue = localValue;
                }
                else loadValue = localValue;
            }
            else
            {
                loadValue = PlayerPrefs.GetInt(key);
            }

            return loadValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return 0;
        }
    }

    /// <summary>
    /// Stores the bool as int 1 for true and 0 for false.
    /// </summary>
    public bool Save(bool localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            bool saveValue = false;

            if (syncToCloud)
            {
                bool cloudValue = false;

                if (Convert.ToInt32(cloudValue) > Convert.ToInt32(localValue))
                {
                    saveValue = cloudValue;
                }
                else
                {
                    saveValue = localValue;
                }

                PlayerPrefs.SetInt(key, Convert.ToInt32(saveValue));
            }
            else
            {
                saveValue = localValue;
                PlayerPrefs.SetInt(key, Convert.ToInt32(saveValue));
            }

            return saveValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return localValue;
        }
    }

    public void ForceSave(bool localValue, string key, bool syncToCloud)
    {
        syncToCloud = false;

        try
        {
            PlayerPrefs.SetInt(key, Convert.ToInt32(localValue));
            if (syncToCloud)
            {
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Any nonzero stored int reads as true; a missing key reads as 0 and so false.
    /// </summary>
    public bool LoadBool(string key, bool syncFromCloud)
    {
        syncFromCloud = false;

        if (DebugManager.Instance.enableDebugMode)
        {
            StoreDebugKey(key);
        }

        try
        {
            bool loadValue;

            if (syncFromCloud)
            {
                bool cloudValue = false;
                bool localValue = false;
                localValue = Convert.ToBoolean(PlayerPrefs.GetInt(key));

                if (Convert.ToInt32(cloudValue) > Convert.ToInt32(localValue))
                {
                    loadValue = cloudValue;
                    PlayerPrefs.SetInt(key, Convert.ToInt32(loadValue));
                }
                else if (Convert.ToInt32(cloudValue) < Convert.ToInt32(localValue))
                {
                    loadValue = localValue;
                }
                else loadValue = localValue;
            }
            else
            {
                loadValue = Convert.ToBoolean(PlayerPrefs.GetInt(key));
            }
            return loadValue;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including keys written by code outside this class.
    /// </summary>
    public void ClearSaveData()
    {
        PlayerPrefs.DeleteAll();
    }

    private void OnKeyValueStoreChanged(List<object> _changedKeys)
    {
    }

    /// <summary>
    /// Adds key to loadedKeys on first load only, with a linear scan for duplicates, so the list
    /// keeps first-load order without repeats.
    /// </summary>
    private void StoreDebugKey(string key)
    {
        bool found = false;

        if (this.loadedKeys == null)
            return;

        for (int i = 0; i < loadedKeys.Count; i++)
        {
            if (loadedKeys[i] == key)
            {
                found = true;
                break;
            }
        }

        if (found == false)
            loadedKeys.Add(key);
    }

}
