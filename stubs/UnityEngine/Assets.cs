// Stand-in for the Unity engine's asset types: Texture/Texture2D, Sprite, Material, Mesh,
// AudioClip, Font, TextAsset and ScriptableObject. Headless, images hold only their size (every
// pixel is clear) and sounds are silent, of no length; Resources hands out blank ones by name.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Resize(width, height); }

        void Resize(int width, int height) { m_width = width; m_height = height; }
        // Nothing draws into a texture here.
        public Color GetPixel(int x, int y) { return Color.clear; }
        // The engine's encoders are not here: a PNG keeps the size only (8-byte signature, IHDR).
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }, 0, 16);
            foreach (int v in new[] { m_width, m_height }) ms.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            return ms.ToArray();
        }
        // Reads the size of a PNG; other data gives a blank 8x8 texture, like Unity's "?" image.
        internal bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            else { Resize(8, 8); return false; }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        internal Material() { }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public sealed class Font : Object
    {
        // A blank font with the glyphs of a Korean/Japanese/Latin game font: no control characters,
        // no halves of surrogate pairs (emoji) and no replacement character.
        public bool HasCharacter(char c) { return !char.IsControl(c) && !char.IsSurrogate(c) && c != '\uFFFD'; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
