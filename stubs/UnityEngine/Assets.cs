// Stand-in for the Unity engine: assets (text, sprites, textures, materials...), Resources and AssetBundle, which read files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes;
        }

        public byte[] bytes { get { return m_bytes; } }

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

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Rect textureRect;
        public Vector2 textureRectOffset;
        public Vector2 pivot;
        public Bounds bounds;

        // pivot is given relative to the rect (0..1) and kept in pixels; bounds are in units of pixelsPerUnit.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.textureRect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
            s.bounds = new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f), size);
            return s;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name here, unlike Unity, where Shader.Find
        /// returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
    }

    public class Font : Object { }

    public static class Resources
    {
        // The folder Resources.Load reads: <Application.dataPath>/Resources.
        private static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        // A prefab handed over with EngineLoop.RegisterPrefab, else a file under the folder (any extension) as a TextAsset.
        public static Object Load(string path)
        {
            GameObject prefab = EngineLoop.FindPrefab(path);
            if (prefab != null) return prefab;
            string file = Path.Combine(Folder, path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
                    return new TextAsset(Path.GetFileName(file), File.ReadAllBytes(f));
            return null;
        }

        /// <summary>
        /// Nothing is unloaded and the operation is already finished when returned, unlike Unity,
        /// where the unload runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_done = true;
            return op;
        }

        /// <summary>
        /// Does nothing here; in Unity this frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    // A bundle holds one asset: a prefab handed over for "objects/<name>.dat", else a TextAsset of the file's bytes.
    public class AssetBundle : Object
    {
        private Object m_mainAsset;

        public Object mainAsset { get { return m_mainAsset; } }

        public static AssetBundle CreateFromFile(string path)
        {
            if (path == null) return null;
            string p = path.Replace('\\', '/');
            int i = p.LastIndexOf("objects/", StringComparison.Ordinal);
            if (i >= 0 && (i == 0 || p[i - 1] == '/') && p.EndsWith(".dat", StringComparison.Ordinal))
            {
                GameObject prefab = EngineLoop.FindPrefab(p.Substring(i + 8, p.Length - i - 8 - 4));
                if (prefab != null) return Wrap(prefab);
            }
            if (!File.Exists(path)) return null;
            return Wrap(new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)));
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            AssetBundleCreateRequest req = new AssetBundleCreateRequest();
            // The bytes are not read as a bundle but wrapped whole as a nameless TextAsset, and
            // the request is done at once, unlike Unity's asynchronous load.
            req.assetBundle = binary == null ? null : Wrap(new TextAsset("", binary));
            req.m_done = true;
            return req;
        }

        private static AssetBundle Wrap(Object asset)
        {
            AssetBundle ab = new AssetBundle();
            ab.m_mainAsset = asset;
            ab.name = asset.name;
            return ab;
        }

        public Object[] LoadAll() { return new Object[] { m_mainAsset }; }

        public Object[] LoadAll(Type type)
        {
            return type.IsInstanceOfType(m_mainAsset) ? new Object[] { m_mainAsset } : new Object[0];
        }

        /// <summary>
        /// Does nothing here; in Unity this frees the bundle and, given true, the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
