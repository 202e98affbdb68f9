using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the GIF capture camera: keeps the last frames of it while the recorder records, and Setup
/// loops them on image as the preview of the saved GIF.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ShareGifPlayback : MonoBehaviour
{
    public RawImage image;
    public int framesPerSecond = 15;
    public int maxFrames = 45;

    List<RenderTexture> frames = new List<RenderTexture>();
    float timer;
    bool playing;
    bool wasRecording;

    public void Setup()
    {
        playing = true;
        timer = 0f;
    }

    void LateUpdate()
    {
        timer += Time.deltaTime;

        bool isRecording = Recorder.Instance.State == RecorderState.Recording;
        if (isRecording)
        {
            // A new recording drops the frames of the last one.
            if (!wasRecording)
            {
                frames.Clear();
                timer = 0f;
            }
            playing = false;
            if (timer >= 1f / framesPerSecond)
            {
                timer = 0f;
                Grab();
            }
        }
        else if (playing && frames.Count > 0)
        {
            image.texture = frames[(int)(timer * framesPerSecond) % frames.Count];
        }
        wasRecording = isRecording;
    }

    void Grab()
    {
        RenderTexture frame;
        if (frames.Count >= maxFrames)
        {
            frame = frames[0];
            frames.RemoveAt(0);
        }
        else
        {
            frame = new RenderTexture(Screen.width, Screen.height, 24);
        }

        Camera gifCamera = GetComponent<Camera>();
        gifCamera.targetTexture = frame;
        gifCamera.Render();
        gifCamera.targetTexture = null;
        frames.Add(frame);
    }
}
