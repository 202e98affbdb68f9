// Stand-in for the GIPHY upload plugin's GIPHYManager (the plugin is not available here).
using System;
using System.IO;
using System.Security.Cryptography;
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
    byte[] gif;

    // The upload takes frames: half done on the next frame, complete on the one after. The file
    // is read now; a missing one fails.
    public void uploadGIF(string path)
    {
        uploadedPath = path;
        gif = File.Exists(path) ? File.ReadAllBytes(path) : null;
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
        failed = failUploads || gif == null;
        progress = 1f;
        // GIPHY's id for the upload: here the start of the file's SHA-256.
        url = failed ? string.Empty : "https://giphy.com/gifs/" + Convert.ToHexStringLower(SHA256.HashData(gif), 0, 8);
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
