// Stand-in for Unity's Texture, Texture2D and RenderTexture (the engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;

        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mip levels are made, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        // Nothing is drawn into render textures here, so there is nothing to copy back.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * channels];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        int i = 1 + x * channels;
                        row[i] = ToByte(c.r);
                        row[i + 1] = ToByte(c.g);
                        row[i + 2] = ToByte(c.b);
                        if (alpha)
                        {
                            row[i + 3] = ToByte(c.a);
                        }
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float value)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            byte[] number = new byte[4];
            WriteInt(number, 0, data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteInt(number, 0, (int)Crc32(typeAndData));
            stream.Write(number, 0, 4);
        }

        internal static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> freeTemporaries = new List<RenderTexture>();

        public static RenderTexture active;

        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            for (int i = 0; i < freeTemporaries.Count; i++)
            {
                RenderTexture free = freeTemporaries[i];
                if (free.width == width && free.height == height && free.depth == depthBuffer && free.format == format)
                {
                    freeTemporaries.RemoveAt(i);
                    return free;
                }
            }
            RenderTexture texture = new RenderTexture(width, height, depthBuffer, format);
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            // Released textures stay pooled for good here, while Unity frees temporaries left
            // unused for a few frames.
            if (temp != null && !freeTemporaries.Contains(temp))
            {
                freeTemporaries.Add(temp);
            }
        }

        public void DiscardContents()
        {
        }
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        /// <summary>
        /// The material and pass are ignored as well; Unity renders source into dest through that
        /// shader pass.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }
}
