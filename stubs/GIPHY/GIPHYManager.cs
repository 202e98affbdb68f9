// Stand-in for the GIPHY upload plugin's GIPHYManager (the plugin is not available here).
using System;
using System.IO;
using UnityEngine;

public class GIPHYManager
{
    public static GIPHYManager Instance { get; set; } = new GIPHYManager();

    public static bool failUploads;

    public Action onUploadComplete;
    public string uploadedPath;

    float progress;
    string url = string.Empty;
    bool failed;

    // The upload takes frames: half done on the next frame, complete on the one after.
    public void uploadGIF(string path)
    {
        uploadedPath = path;
        progress = 0f;
        Host.later.Add(Step);
    }

    void Step()
    {
        if (progress < 0.5f)
        {
            progress = 0.5f;
            Host.later.Add(Step);
            return;
        }
        failed = failUploads;
        progress = 1f;
        url = failed ? string.Empty : "https://giphy.com/gifs/" + Path.GetFileNameWithoutExtension(uploadedPath);
        if (onUploadComplete != null)
        {
            onUploadComplete();
        }
    }

    public float GetProgress()
    {
        return progress;
    }

    public string GetUrl()
    {
        return url;
    }

    public bool FailedUpload()
    {
        return failed;
    }
}
