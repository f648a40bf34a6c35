// Stand-in for the Unity engine: textures, render textures, sprites and Graphics (part of stubs/UnityEngine).
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        internal int w, h;

        public Texture() { }

        public int width => w;
        public int height => h;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    // Keeps its pixels (RGBA bytes, bottom row first as in Unity). Nothing is ever drawn, so what ReadPixels
    // reads from the screen or a render texture is opaque black. LoadImage takes the size from a PNG or JPEG
    // header and leaves the pixels blank (the stand-in does not decode image data).
    public class Texture2D : Texture
    {
        byte[] pixels;
        TextureFormat fmt;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            fmt = format;
            pixels = new byte[w * h * 4];
        }

        public bool LoadImage(byte[] data)
        {
            if (!ImageCodec.ReadSize(data, out int width, out int height)) return false;
            w = width;
            h = height;
            pixels = new byte[w * h * 4];
            return true;
        }

        // Uploads the pixels to the GPU in Unity; there is no GPU here.
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            int sw = (int)source.width, sh = (int)source.height;
            for (int y = 0; y < sh; y++)
            for (int x = 0; x < sw; x++)
            {
                int px = destX + x, py = destY + y;
                if (px < 0 || py < 0 || px >= w || py >= h) continue;
                int i = (py * w + px) * 4;
                pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
                pixels[i + 3] = 255;
            }
        }

        public byte[] EncodeToPNG() => ImageCodec.EncodePng(w, h, pixels, fmt != TextureFormat.RGB24);
        public byte[] EncodeToJPG() => ImageCodec.EncodeJpg(w, h, pixels);
    }

    public class RenderTexture : Texture
    {
        static readonly System.Collections.Generic.List<RenderTexture> released = new System.Collections.Generic.List<RenderTexture>();
        int depthBits;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width;
            h = height;
            depthBits = depth;
            this.format = format;
        }

        public RenderTextureFormat format { get; }

        public static RenderTexture active { get; set; }

        // Reuses a released temporary of the same shape, as Unity's pool does.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            for (int i = 0; i < released.Count; i++)
            {
                RenderTexture t = released[i];
                if (t != null && t.w == width && t.h == height && t.depthBits == depthBuffer && t.format == format)
                {
                    released.RemoveAt(i);
                    return t;
                }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !released.Contains(temp)) released.Add(temp);
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        internal Vector2 pivot;

        public Sprite() { }

        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, textureRect = rect, pivot = pivot };
    }

    public class Graphics
    {
        // Blit draws source into dest with the material; nothing is drawn here. As in Unity, dest becomes
        // the active render texture.
        public static void Blit(Texture source, RenderTexture dest) => RenderTexture.active = dest;
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) => RenderTexture.active = dest;
    }
}
