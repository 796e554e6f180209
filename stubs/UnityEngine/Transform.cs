// Stands in for the Unity engine's Transform and RectTransform (hierarchy, position, scale, Euler rotation).
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    /// World position is the parent's world position plus the local position; world angles add up the same way.
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        [NonSerialized] internal Vector3 localPos;
        [NonSerialized] internal Vector3 localScl = Vector3.one;
        [NonSerialized] internal Vector3 localEuler;

        internal Transform() { }

        public Transform parent => parentT;

        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => kids.Count;

        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        /// Past the end, blank placeholder children are made up to that index.
        public Transform GetChild(int index)
        {
            // Past the last child this stub appends placeholder children until the index exists,
            // unlike Unity, which throws for an index out of range.
            while (index >= kids.Count)
            {
                GameObject g = GameObject.MakePlaceholder("Child" + kids.Count);
                g.tr.Attach(this);
            }
            return kids[index];
        }

        /// A direct child by name, or a path "a/b"; a missing one is made as a blank placeholder child.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform k in t.kids)
                {
                    if (!k.go.destroyed && k.go.objName == part)
                    {
                        next = k;
                        break;
                    }
                }
                // A name with no match gives a new placeholder child here, unlike Unity's Find,
                // which returns null.
                if (next is null)
                {
                    GameObject g = GameObject.MakePlaceholder(part);
                    g.tr.Attach(t);
                    next = g.tr;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (Transform a = p; !(a is null); a = a.parentT)
            {
                if (ReferenceEquals(a, this)) return;
            }
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            bool was = go.activeInHierarchy;
            parentT?.kids.Remove(this);
            parentT = null;
            if (!(p is null)) Attach(p);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool now = go.activeInHierarchy;
            if (was != now && !go.asset) Engine.ActiveChanged(go, now);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-7f ? a : a / b;

        internal void Attach(Transform p)
        {
            parentT = p;
            p.kids.Add(this);
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            // World position here is the parent's position plus localPosition and ignores the
            // parent's rotation and scale, which Unity applies to the local offset.
            get { return parentT is null ? localPos : parentT.position + localPos; }
            set { localPos = parentT is null ? value : value - parentT.position; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentT is null) return localScl;
                Vector3 p = parentT.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            if (a >= 359.9995f) a = 0;
            return a;
        }

        static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));

        Vector3 RawEuler => parentT is null ? localEuler : parentT.RawEuler + localEuler;

        public Vector3 localEulerAngles
        {
            get { return Wrap(localEuler); }
            set { localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Wrap(RawEuler); }
            set { localEuler = parentT is null ? value : value - parentT.RawEuler; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(RawEuler); }
            set { eulerAngles = value.eulerAngles; }
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        /// Adds the angles (degrees) to the rotation.
        public void Rotate(Vector3 eulers) => localEuler += eulers;
    }

    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Vector2 size = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        /// The rectangle around the pivot (centre) in local space.
        public Rect rect => new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
    }
}
