// Part of the plain stand-in for the Unity engine: materials, shaders, textures, GL and GUI (nothing is drawn).
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader named as asked, unlike Unity, where a name that matches no
        /// shader gives null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps its shader, colours, floats, texture and texture placement.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetColor(string name, Color c) { colors[name] = c; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float v) { floats[name] = v; }
        public bool SetPass(int pass) { return true; }
        public void CopyPropertiesFromMaterial(Material m)
        {
            if (m == null) return;
            foreach (KeyValuePair<string, Color> kv in m.colors) colors[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, float> kv in m.floats) floats[kv.Key] = kv.Value;
            mainTexture = m.mainTexture; mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank texture of its size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Takes no pixels and Apply does nothing, so the texture stays blank, unlike Unity, which
        /// copies screen pixels into it for Apply to upload.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        static uint Crc(byte[] d)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in d) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
        /// <summary>A valid PNG of the texture's size, all black (nothing is drawn here).</summary>
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            byte[] raw = new byte[h * (1 + w * 3)];
            var ms = new System.IO.MemoryStream();
            void U32(System.IO.Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
            void Chunk(string type, byte[] data)
            {
                U32(ms, (uint)data.Length);
                byte[] td = new byte[4 + data.Length];
                System.Text.Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
                ms.Write(td, 0, td.Length);
                U32(ms, Crc(td));
            }
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new System.IO.MemoryStream(); U32(ihdr, (uint)w); U32(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk("IHDR", ihdr.ToArray());
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return ms.ToArray();
        }
    }



    /// <summary>Immediate-mode drawing: takes the calls and draws nothing.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void LoadOrtho() { }
    }

    public class GUISkin : Object { }
    /// <summary>
    /// Immediate-mode GUI: nothing is drawn. Each frame's OnGUI pass (Frame.Step) notes what it drew in Drawn; a button
    /// reports pressed in the pass after the host set Click to a point inside it (GUI coordinates, top left 0, 0).
    /// </summary>
    public static class GUI
    {
        public static Vector2? Click;
        public static readonly System.Collections.Generic.List<string> Drawn = new System.Collections.Generic.List<string>();
        public static bool Button(Rect position, string text) { Drawn.Add("[" + text + "]"); return Click.HasValue && position.Contains(Click.Value); }
        /// <summary>
        /// Returns the given text unchanged and ignores position and maxLength, unlike Unity, which
        /// returns the text as the user edited it.
        /// </summary>
        public static string TextArea(Rect position, string text, int maxLength) { Drawn.Add(text); return text; }
    }
}
