// Stand-in for the GIF recorder plugin's Recorder (the plugin is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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

    // The camera filmed; the plugin's component sits on it in the scene.
    public Camera camera;
    public RecorderState State { get; set; } = RecorderState.None;
    public Action OnPreProcessingDone;
    public Action<string> OnFileSaved;
    public string savedPath;

    // As the plugin: 15 frames a second, the last 3 seconds kept, frames 160 pixels wide.
    const int FramesPerSecond = 15;
    const int MaxFrames = 45;
    const int Width = 160;

    float progress;
    float timer;
    int width, height;
    List<byte[]> frames = new List<byte[]>();

    public bool IsAlreadySaved()
    {
        return savedPath != null;
    }

    public float GetProgress()
    {
        return progress;
    }

    // A new recording: the frames and the saved file of the last one are dropped.
    public void Record()
    {
        // Unity keeps a camera's viewport within its screen.
        Rect view = camera.pixelRect;
        width = Width;
        height = Mathf.RoundToInt(Width * Mathf.Min(view.height, Screen.height) / Mathf.Min(view.width, Screen.width));
        frames.Clear();
        savedPath = null;
        timer = 0f;
        State = RecorderState.Recording;
        // A recording that was not paused keeps its one Take a frame.
        if (!Host.later.Contains(Take))
        {
            Host.later.Add(Take);
        }
    }

    public void Pause()
    {
        State = RecorderState.Paused;
    }

    // Each frame while recording, a frame taken at 15 a second while the camera is on; the camera
    // draws nothing here, so a frame is blank (colour 0).
    void Take()
    {
        if (State != RecorderState.Recording)
        {
            return;
        }
        timer += Time.deltaTime * FramesPerSecond;
        if (timer >= 1f)
        {
            timer -= 1f;
            if (camera.isActiveAndEnabled)
            {
                if (frames.Count == MaxFrames)
                {
                    frames.RemoveAt(0);
                }
                frames.Add(new byte[width * height]);
            }
        }
        Host.later.Add(Take);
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
            Write(path);
            savedPath = path;
            if (OnFileSaved != null)
            {
                OnFileSaved(savedPath);
            }
            return;
        }
        Host.later.Add(() => Step(path));
    }

    // A GIF89a of the recorded frames, looping, in two colours (black, white); with nothing
    // recorded it holds no image.
    void Write(string path)
    {
        using (BinaryWriter gif = new BinaryWriter(File.Create(path)))
        {
            gif.Write(Encoding.ASCII.GetBytes("GIF89a"));
            gif.Write((ushort)width);
            gif.Write((ushort)height);
            gif.Write(new byte[] { 0x80, 0, 0, 0, 0, 0, 255, 255, 255 });
            gif.Write(new byte[] { 0x21, 0xFF, 11 });
            gif.Write(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
            gif.Write(new byte[] { 3, 1, 0, 0, 0 });
            foreach (byte[] frame in frames)
            {
                gif.Write(new byte[] { 0x21, 0xF9, 4, 0, 100 / FramesPerSecond, 0, 0, 0, 0x2C, 0, 0, 0, 0 });
                gif.Write((ushort)width);
                gif.Write((ushort)height);
                gif.Write((byte)0);
                WriteLzw(gif, frame);
            }
            gif.Write((byte)0x3B);
        }
    }

    // The colour indices LZW-coded at GIF's smallest code size, 2 (clear code 4, end code 5),
    // in blocks of at most 255 bytes.
    static void WriteLzw(BinaryWriter gif, byte[] pixels)
    {
        MemoryStream data = new MemoryStream();
        Dictionary<int, int> codes = new Dictionary<int, int>();
        int size = 3, next = 6, bits = 0, buffer = 0;
        void Emit(int code)
        {
            buffer |= code << bits;
            for (bits += size; bits >= 8; bits -= 8, buffer >>= 8)
            {
                data.WriteByte((byte)buffer);
            }
        }
        Emit(4);
        int prefix = pixels[0];
        for (int i = 1; i < pixels.Length; i++)
        {
            int code;
            if (codes.TryGetValue(prefix << 8 | pixels[i], out code))
            {
                prefix = code;
                continue;
            }
            Emit(prefix);
            if (next < 4096)
            {
                codes[prefix << 8 | pixels[i]] = next++;
                if (next > 1 << size)
                {
                    size++;
                }
            }
            else
            {
                Emit(4);
                codes.Clear();
                size = 3;
                next = 6;
            }
            prefix = pixels[i];
        }
        Emit(prefix);
        Emit(5);
        if (bits > 0)
        {
            data.WriteByte((byte)buffer);
        }
        gif.Write((byte)2);
        byte[] bytes = data.ToArray();
        for (int i = 0; i < bytes.Length; i += 255)
        {
            int length = Math.Min(255, bytes.Length - i);
            gif.Write((byte)length);
            gif.Write(bytes, i, length);
        }
        gif.Write((byte)0);
    }
}
