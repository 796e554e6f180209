// Stands in for the Unity engine's Resources, assets (TextAsset, Sprite, AudioClip, Font, Texture2D), Application, Screen and WWW.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text => Decode(data);
        public byte[] bytes => data;

        /// UTF-8 text without a byte order mark.
        internal static string Decode(byte[] b) => new StreamReader(new MemoryStream(b), System.Text.Encoding.UTF8, true).ReadToEnd();

        public override string ToString() => text;
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
    }

    public class AudioClip : Object
    {
        float seconds = 1f;
        public float length => seconds;
    }

    public class Font : Object { }

    /// Art and prefabs are absent: a prefab is one blank placeholder asset per path, sprites, clips, fonts
    /// and textures are blank assets named after the path's last part; text assets are read from Assets/Resources.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (cache.TryGetValue((path, type), out Object hit) && !(hit is null) && !hit.destroyed) return hit;
            Object made = Make(path, type);
            cache[(path, type)] = made;
            return made;
        }

        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset { objName = last, data = File.ReadAllBytes(file) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                var prefab = new GameObject(last, true, true, true);
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.objName = last;
            return asset;
        }

        internal static void Reset() => cache.Clear();
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        static string persistent;

        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        /// A folder the host or a test sets; "persistent" beside the program otherwise (made on first use).
        public static string persistentDataPath
        {
            get
            {
                string p = persistent ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set { persistent = value; }
        }

        /// True once Quit() ran.
        public static bool quitRequested { get; private set; }

        public static void Quit() => quitRequested = true;

        internal static void Reset() => quitRequested = false;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    /// Reads a local file at once ("file://" prefix allowed).
    public class WWW : IDisposable
    {
        readonly byte[] data = new byte[0];

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }

        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public byte[] bytes => data;
        public string text => TextAsset.Decode(data);
        public void Dispose() { }
    }
}
