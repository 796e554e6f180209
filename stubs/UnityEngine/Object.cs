// Stands in for the Unity engine's UnityEngine.Object: names, Destroy, DontDestroyOnLoad, Instantiate, "== null" once destroyed.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Makes destroyed objects compare equal to null and convert to false, and queues Destroy for
    /// Engine.Step. For Instantiate, CopyTree first builds the new hierarchy and a map from
    /// originals to copies. Field values are then copied through that map, so references inside the
    /// tree point at the copies. Only after that are the clones activated.
    /// </summary>
    public class Object
    {
        static int nextId;

        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName = "";

        public string name
        {
            get { return this is Component c ? (c.go is null ? "" : c.go.objName) : objName; }
            set { if (this is Component c) { if (!(c.go is null)) c.go.objName = value; } else objName = value; }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other is null) return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        /// Destroyed at the end of the current frame (Engine.Step).
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (!Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (IsNull(g)) return;
            Engine.dontDestroy.Add(g.transform.root.gameObject);
        }

        public static Object Instantiate(Object original) => Clone(original, null);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(srcGo, map);
            root.objName = srcGo.objName + "(Clone)";
            Transform rt = root.transform;
            if (parent is null)
            {
                rt.localPos = srcGo.transform.position;
                rt.localEuler = srcGo.transform.eulerAngles;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (!(parent is null)) rt.Attach(parent);
            if (root.activeInHierarchy)
            {
                Engine.ActiveChanged(root, true);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.objName, src.transform is RectTransform, src.placeholder, false);
            g.self = src.self;
            g.tagName = src.tagName;
            Transform st = src.transform, dt = g.transform;
            dt.localPos = st.localPos;
            dt.localScl = st.localScl;
            dt.localEuler = st.localEuler;
            if (st is RectTransform sr && dt is RectTransform dr) dr.size = sr.size;
            map[src] = g;
            map[st] = dt;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.kids)
            {
                if (child.go.destroyed) continue;
                GameObject cg = CopyTree(child.go, map);
                cg.transform.parentT = dt;
                dt.kids.Add(cg.transform);
            }
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// Copies what Unity would serialise: public fields of scripts, every field of the
        /// engine's own components (values, objects and lists of them); references into the copied hierarchy
        /// point at the copies; events stay empty.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    // Private fields marked [SerializeField] are skipped here, though Unity copies
                    // them.
                    if (!(f.IsPublic || t.Assembly == engineAssembly)) continue;
                    if (TryCopy(f.GetValue(from), map, out object v)) f.SetValue(to, v);
                }
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (v is null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object m)) result = m;
                return true;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    if (!TryCopy(item, map, out object e)) return false;
                    list.Add(e);
                }
                result = list;
                return true;
            }
            // Arrays and other class values end here, so the field keeps the copy's constructor
            // value, whereas Unity copies serialisable arrays and classes.
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
