// Stands in for the Unity engine's GameObject, Component and Behaviour.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list with its Transform first and registers every new
    /// object in Engine.objects. Objects flagged as placeholders, which Find also hands out, add a
    /// missing component on request where Unity would return null.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool self = true;
        [NonSerialized] internal string tagName = "Untagged";
        /// Made by the stand-in for what a scene or prefab would hold: a missing component is added on request.
        [NonSerialized] internal bool placeholder;
        /// A prefab asset (outside the scene): never awake, never stepped.
        [NonSerialized] internal bool asset;

        public GameObject(string name) : this(name, false, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false, false)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect, bool placeholder, bool asset)
        {
            objName = name;
            this.placeholder = placeholder;
            this.asset = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            Engine.objects.Add(this);
        }

        /// A blank object the stand-in hands out in place of one a scene or prefab would hold.
        internal static GameObject MakePlaceholder(string name) => new GameObject(name, true, true, false);

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (tr.parentT is null || tr.parentT.go.activeInHierarchy);
        /// <summary>
        /// Any string is taken as a tag here, where Unity throws for a tag that is not defined;
        /// FindGameObjectWithTag likewise gives null for such a tag rather than throwing.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            bool was = activeInHierarchy;
            self = value;
            bool now = activeInHierarchy;
            if (was != now && !asset) Engine.ActiveChanged(this, now);
        }

        static bool CanAdd(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !typeof(Transform).IsAssignableFrom(t);

        public Component AddComponent(Type type)
        {
            if (!CanAdd(type) || destroyed) return null;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && !asset && activeInHierarchy) mb.Activated();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component Own(Type type)
        {
            foreach (Component c in comps)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = Own(type);
            if (c is null && placeholder && CanAdd(type)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default(T);

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in comps)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        static Component InChildren(GameObject g, Type type, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return null;
            Component c = g.Own(type);
            if (!(c is null)) return c;
            foreach (Transform k in g.tr.kids.ToArray())
            {
                if (k.go.destroyed) continue;
                c = InChildren(k.go, type, includeInactive);
                if (!(c is null)) return c;
            }
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            Component c = InChildren(this, type, false);
            if (c is null && placeholder)
            {
                c = InChildren(this, type, true);
                if (c is null && CanAdd(type)) c = AddComponent(type);
            }
            return c;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren(typeof(T)) is T t ? t : default(T);

        /// Calls the method on every MonoBehaviour of this object (private ones too).
        public void SendMessage(string methodName)
        {
            foreach (Component c in comps.ToArray())
            {
                // A method that no component has is skipped silently, while Unity's SendMessage
                // logs an error when nothing receives it.
                if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName);
            }
        }

        /// An active object of that name; a blank placeholder root when there is none.
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (!g.destroyed && !g.asset && g.activeInHierarchy && g.objName == name) return g;
            }
            return MakePlaceholder(name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (!g.destroyed && !g.asset && g.activeInHierarchy && g.tagName == tag) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb) mb.EnabledChanged();
            }
        }
    }
}
