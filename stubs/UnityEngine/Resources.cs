// Stand-in for the engine's Resources folder, text assets and textures.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32 }

    public enum TextureWrapMode { Repeat, Clamp }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureWrapMode wrapMode { get; set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The format and mipmap flag are ignored, and the pixels are always held as Color values,
        /// while Unity allocates the texture in the given format, with mipmaps when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        /// <summary>Reads the size of a PNG image; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47 };
            // JPG data fails this check, so it returns false and leaves the size as it was, while
            // Unity decodes both PNG and JPG.
            if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(signature)) return false;
            Resize(ReadInt(data, 16), ReadInt(data, 20));
            return true;
        }

        static int ReadInt(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void Apply() { }
    }

    public static class Resources
    {
        /// <summary>The Resources folder, beside the program.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (Engine.prefabs.TryGetValue(path, out var prefab)) return type.IsInstanceOfType(prefab) ? prefab : null;
            string full = Path.Combine(folder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null) return null;
            byte[] data = File.ReadAllBytes(file);
            Object result;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(System.Text.Encoding.UTF8.GetString(data), so);
                result = so;
            }
            else if (file.EndsWith(".png") || file.EndsWith(".jpg"))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(data);
                result = texture;
            }
            else result = new TextAsset { bytes = data };
            result.name = Path.GetFileName(path);
            return type.IsInstanceOfType(result) ? result : null;
        }

        public static void UnloadUnusedAssets() { }
    }
}
