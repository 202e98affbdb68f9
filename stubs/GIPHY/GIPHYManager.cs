// Stand-in for the GIPHY upload plugin's GIPHYManager (the plugin is not available here).
using System;
using System.IO;

public class GIPHYManager
{
    public static GIPHYManager Instance { get; set; } = new GIPHYManager();

    public static bool failUploads;

    public Action onUploadComplete;
    public string uploadedPath;

    float progress;
    string url = string.Empty;
    bool failed;

    public void uploadGIF(string path)
    {
        uploadedPath = path;
        failed = failUploads;
        progress = 1f;
        url = failed ? string.Empty : "https://giphy.com/gifs/" + Path.GetFileNameWithoutExtension(path);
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
