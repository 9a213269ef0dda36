// Plain stand-in for the Unity engine: asset types (TextAsset, ScriptableObject, Texture, Texture2D,
// Sprite, Material, Shader). No renderer: textures are blank images that carry a name.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { mBytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
            }
        }
        public byte[] bytes => (byte[])mBytes.Clone();
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Magic.Message(so, "Awake");
            Magic.Message(so, "OnEnable");
            return so;
        }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// mipChain is ignored and no mipmaps exist, while Unity builds a mip chain when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
        }
        internal static Texture2D Placeholder(string name) => new Texture2D(2, 2) { name = name };

        // A real PNG of a blank (transparent) RGBA image of this size.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6; // 8-bit RGBA
            Chunk(ms, "IHDR", ihdr);
            var raw = new byte[(w * 4 + 1) * h];   // filter byte 0 + zero pixels per row
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, (uint)data.Length); s.Write(len, 0, 4);
            var td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
            Buffer.BlockCopy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            var crc = new byte[4]; BE(crc, 0, Crc(td)); s.Write(crc, 0, 4);
        }
        static uint[] sCrcTable;
        static uint Crc(byte[] d)
        {
            if (sCrcTable == null)
            {
                sCrcTable = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; sCrcTable[n] = c; }
            }
            uint r = 0xFFFFFFFFu;
            foreach (var b in d) r = sCrcTable[(r ^ b) & 0xFF] ^ (r >> 8);
            return r ^ 0xFFFFFFFFu;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>
        /// pivot and pixelsPerUnit are ignored, while a Unity sprite keeps both and reports them
        /// through its pivot and pixelsPerUnit properties.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        internal static Sprite Placeholder(string name)
        {
            var t = Texture2D.Placeholder(name);
            return new Sprite { texture = t, rect = new Rect(0, 0, t.width, t.height), name = name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader with that name, while Unity's Shader.Find returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> mProps = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>
        /// The shader argument is not kept, while a Unity Material keeps it in its shader property.
        /// </summary>
        public Material(Shader shader) { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        T Get<T>(string k, T d) => mProps.TryGetValue(k, out var v) && v is T t ? t : d;
        public void SetColor(string n, Color c) => mProps[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetTextureOffset(string n, Vector2 o) => mProps[n + "_ST_offset"] = o;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST_offset", Vector2.zero);
    }
}
