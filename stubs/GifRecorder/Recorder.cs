// Stand-in for the GIF recorder plugin's Recorder (the plugin is not available here).
using System;
using System.IO;
using UnityEngine;

public enum RecorderState
{
    None,
    Recording,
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

    // Saving takes frames: pre-processing ends two frames later, then progress
    // rises a quarter a frame and the file is saved on the frame after it reaches 1.
    public void Save(string filename)
    {
        progress = 0f;
        State = RecorderState.PreProcessing;
        string path = Path.Combine(Application.persistentDataPath, filename + ".gif");
        Host.later.Add(() => Host.later.Add(() => Step(path)));
    }

    void Step(string path)
    {
        if (State == RecorderState.PreProcessing)
        {
            State = RecorderState.None;
            if (OnPreProcessingDone != null)
            {
                OnPreProcessingDone();
            }
        }
        else if (progress < 1f)
        {
            progress += 0.25f;
        }
        else
        {
            savedPath = path;
            if (OnFileSaved != null)
            {
                OnFileSaved(savedPath);
            }
            return;
        }
        Host.later.Add(() => Step(path));
    }
}
