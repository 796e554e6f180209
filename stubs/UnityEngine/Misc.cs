// Stands in for the Unity engine's Debug, GUI, Handheld, AndroidJava*, Camera, audio, particles, Animator,
// SpriteRenderer and 2D colliders. Nothing is drawn or heard: they keep their state.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes to standard output only; Unity sends it to its console and log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = new Color(0, 0, 0, 1);
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public Font font { get; set; }
    }

    public static class GUI
    {
        /// Nothing is drawn; the last label's text and style are kept for hosts and tests.
        public static string lastText { get; private set; }
        public static GUIStyle lastStyle { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastText = text;
            lastStyle = style;
        }
    }

    /// There is no device here: nothing vibrates, the calls are counted.
    public static class Handheld
    {
        public static int vibrations;

        public static void Vibrate() => vibrations++;
    }

    /// There is no Java here: calls are remembered ("method"), never made, never thrown; a static object field is a blank object.
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();

        public void Call(string methodName, params object[] args) => calls.Add(methodName);

        public T GetStatic<T>(string fieldName) => typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject() : default(T);

        /// <summary>
        /// Empty here; Unity's Dispose frees the Java object it refers to.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// The first active enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                {
                    if (g.destroyed || g.asset || !g.activeInHierarchy || g.tagName != "MainCamera") continue;
                    foreach (Component c in g.comps)
                    {
                        if (c is Camera cam && !cam.destroyed && cam.enabled) return cam;
                    }
                }
                return null;
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        /// From Play() until Stop().
        public bool isPlaying => playing;

        public void Play() => playing = true;
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    /// Nothing is animated.
    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Ignores all its arguments; Unity switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
        public bool flipX { get; set; }
        public Color color { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2 BoxSize => new Vector2(1, 1);

        /// Centre (x, y) and size (width, height) of the box in world units.
        internal Rect WorldBox()
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            Vector2 size = BoxSize;
            return new Rect(p.x + offset.x * s.x, p.y + offset.y * s.y, Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2 BoxSize => size;
    }
}
