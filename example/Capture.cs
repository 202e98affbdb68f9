// The capture part of the Startup scene: the capture cameras draw the Share layer, a logo sits in
// each capture root, and the GIF camera films the round for the recorder and keeps the frames
// that the GIF popup plays back.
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
        // The GIF camera follows the main camera and also draws the player and platforms (Default).
        capture.gifCaptureCamera.transform.SetParent(CameraAim.cam.transform, false);
        capture.gifCaptureCamera.cullingMask |= LayerMask.GetMask("Default");
        capture.gifCaptureCamera.gameObject.AddComponent<ShareGifPlayback>();
        Recorder.Instance.camera = capture.gifCaptureCamera;
    }
}
