// Stand-in for the GIF recorder plugin's Recorder (the plugin is not available here).
using System;
using System.IO;
using UnityEngine;

public enum RecorderState
{
    None,
    Recording,
    Paused,
    PreProcessing
}

public class Recorder
{
    public static Recorder Instance { get; set; } = new Recorder();

    public RecorderState State { get; set; } = RecorderState.None;
    public Action OnPreProcessingDone;
    public Action<string> OnFileSaved;
    public string savedPath;

    float progress;

    public bool IsAlreadySaved()
    {
        return savedPath != null;
    }

    public float GetProgress()
    {
        return progress;
    }

    public void Save(string filename)
    {
        progress = 1f;
        if (OnPreProcessingDone != null)
        {
            OnPreProcessingDone();
        }
        savedPath = Path.Combine(Application.persistentDataPath, filename + ".gif");
        if (OnFileSaved != null)
        {
            OnFileSaved(savedPath);
        }
    }
}
