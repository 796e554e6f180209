// Stands in for the Unity engine's Resources, assets (TextAsset, Sprite, AudioClip, Font, Texture2D), Application, Screen and WWW.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data;
        public string text => Decode(data);

        /// UTF-8 text without a byte order mark.
        internal static string Decode(byte[] b) => new StreamReader(new MemoryStream(b), System.Text.Encoding.UTF8, true).ReadToEnd();
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Rect rect { get; } = new Rect(0, 0, 100, 100);
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always one second here; Unity reports the clip's real length.
        /// </summary>
        public float length => 1f;
    }

    public class Font : Object { }

    /// Art and prefabs are absent: a prefab is one blank placeholder asset per path, sprites, clips and fonts
    /// are blank assets named after the path's last part; text assets are the .xml files under Assets/Resources.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out Object hit) && !hit.destroyed) return hit;
            Object made = Make(path, systemTypeInstance);
            cache[(path, systemTypeInstance)] = made;
            return made;
        }

        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object))
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ".xml");
                if (File.Exists(file)) return new TextAsset { objName = last, data = File.ReadAllBytes(file) };
                // Any other path still yields an object; Unity's Load returns null when nothing is
                // found.
                return new GameObject(last, true, true, true);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.objName = last;
            return asset;
        }

        internal static void Reset() => cache.Clear();
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        Android = 11,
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

    public enum ScreenOrientation { Portrait = 1 }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here; Unity reports the real screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
    }

    /// Reads a local file (a file:// URL) at once; anything else loads nothing, as a URL without its scheme fails in Unity.
    public class WWW
    {
        readonly byte[] data;

        public WWW(string url)
        {
            data = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring("file://".Length)) : new byte[0];
        }

        public float progress => 1f;
        public string text => TextAsset.Decode(data);
    }
}
