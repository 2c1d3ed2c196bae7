// Stand-in for the engine's rendering side, with no renderer: cameras, sprite renderers, sprites, blank textures with a real PNG encoder, animators that keep their parameters; also Input (the console's pointer) and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        public static Camera main
        {
            // Whether the Camera component is enabled is not checked here, while Unity's
            // Camera.main takes only an enabled camera tagged MainCamera.
            get { return Host.Engine.All().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>
        /// Only an unrotated orthographic camera is modelled, and p.z is passed through as the
        /// world z; Unity projects through the camera and reads p.z as the distance from it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = Screen.height / (2 * orthographicSize);
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / unit, c.y + (p.y - Screen.height / 2f) / unit, p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored here, unlike Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name ?? "sprite" };
        }

        /// <summary>A blank placeholder sprite for art the game names but the stand-in does not draw.</summary>
        public static Sprite Blank(string name)
        {
            var s = Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
            s.name = name;
            return s;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[Math.Max(w * h, 0)];
        }

        public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        /// <summary>
        /// The nearest pixel is returned with no blending, and u and v are clamped to the edge
        /// rather than wrapped, unlike Unity's bilinear filtering.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels.Length == 0) return Color.clear;
            int x = Mathf.Clamp((int)(u * width), 0, width - 1), y = Mathf.Clamp((int)(v * height), 0, height - 1);
            return pixels[y * width + x];
        }

        /// <summary>Reads from the active render texture, which holds blank pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = RenderTexture.active == null ? Color.clear : Color.black;
        }

        /// <summary>
        /// The body is empty because pixels set here are already what later reads return; Unity
        /// uploads them to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG: RGBA, 8 bits per channel, zlib-compressed rows.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b)); raw.WriteByte(ToByte(c.a));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f) { return (byte)Mathf.Clamp((int)(f * 255 + 0.5f), 0, 255); }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td);
            uint crc = 0xffffffff;
            foreach (var b in td)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }

        /// <summary>Takes the size of a PNG's header; the pixels stay blank.</summary>
        internal bool LoadPngSize(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public void DiscardContents() { }
    }

    public sealed class SystemInfo
    {
        public static bool supportsRenderTextures { get { return true; } }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    /// <summary>Keeps its parameters; it plays nothing.</summary>
    public class Animator : Behaviour
    {
        [NoCopy] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            int h = unchecked((int)2166136261);
            foreach (char c in name) h = unchecked((h ^ c) * 16777619);
            return h;
        }

        /// <summary>
        /// Nothing consumes the trigger, so it stays set, while Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(int id) { parameters[id] = true; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(int id) { return parameters.TryGetValue(id, out var v) && v is bool b && b; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
    }

    public sealed class Input
    {
        public static Vector3 mousePosition { get { return Host.Pointer.Position; } }
    }
}
