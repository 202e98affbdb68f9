// The capture part of the Startup scene: the capture cameras draw the Share layer, a logo sits in
// each capture root, and the GIF camera keeps the frames that the GIF popup plays back.
using UnityEngine;
using UnityEngine.UI;

public static partial class Example
{
    static partial void BuildCapture(CaptureState capture)
    {
        foreach (Camera camera in new[] { capture.captureCamera, capture.gifCaptureCamera })
        {
            camera.orthographic = true;
            camera.cullingMask = LayerMask.GetMask("Share");
            camera.depth = 10f;
        }
        foreach (GameObject root in new[] { capture.highscoreRoot, capture.characterRoot, capture.gifRoot })
        {
            capture.logoSprites.Add(Add<Image>("Logo", root.transform));
        }
        capture.gifCaptureCamera.gameObject.AddComponent<ShareGifPlayback>().image = Add<RawImage>("Playback", capture.gifRoot.transform);
    }
}
