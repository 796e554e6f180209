// Stands in for the Unity engine's player loop (frames, messages, destroys, 2D triggers, scene loads) and Time.
// A plain stand-in written for the game's scripts; not Unity's code. Engine is an added API for hosts and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's frame loop with a fixed clock. Each Engine.Step moves Time on by
    /// exactly one 1/60 s frame and runs the frame's phases in a set order, so tests get repeatable
    /// timing. Engine holds the shared lists of live objects, pending destroys, coroutines and
    /// Invokes that GameObject and Object feed. A scene change asked for during a frame takes
    /// effect only at the end of Step.
    /// </summary>
    public static class Time
    {
        internal const float step = 1f / 60f;
        internal static double now;
        internal static int frames;

        /// <summary>
        /// Always exactly 1/60 s, unlike Unity, whose deltaTime follows the real length of each
        /// frame.
        /// </summary>
        public static float deltaTime => step;
        public static float time => (float)now;
        /// <summary>
        /// Counts stepped frames times 1/60 s rather than wall-clock time as Unity does, so it
        /// never moves between Step calls.
        /// </summary>
        public static float realtimeSinceStartup => frames * step;
        public static int frameCount => frames;

        internal static void Reset()
        {
            now = 0;
            frames = 0;
        }
    }

    /// The frame loop of the stand-in: hosts and tests call Step() for each frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly HashSet<GameObject> dontDestroy = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static string pendingScene;

        /// One frame: Start for new components, Update, Invokes, coroutines, 2D triggers, LateUpdate, OnGUI,
        /// then the destroys of the frame and a pending scene load; Input's one-frame values are cleared after it.
        public static void Step()
        {
            Time.frames++;
            Time.now += Time.deltaTime;
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Send(live, "Update");
            RunInvokes();
            RunCoroutines();
            CheckTriggers();
            Send(live, "LateUpdate");
            Send(live, "OnGUI");
            FlushDestroys();
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                foreach (GameObject root in SceneManager.Roots())
                {
                    if (!dontDestroy.Contains(root)) DestroyNow(root);
                }
                FlushDestroys();
                touching.Clear();
                SceneManager.SetActive(sceneName);
            }
            Input.EndFrame();
        }

        /// Drops every object at once (no messages) and clears all stand-in state, for tests.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear();
            pendingDestroy.Clear();
            dontDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            pendingScene = null;
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Handheld.vibrations = 0;
            AndroidJavaObject.calls.Clear();
        }

        static bool IsLive(MonoBehaviour b) => !b.destroyed && b.isOn && !b.go.asset && b.go.activeInHierarchy;

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps)
                {
                    if (c is MonoBehaviour mb && IsLive(mb)) list.Add(mb);
                }
            }
            return list;
        }

        static void Send(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour b in list)
            {
                if (b.started && IsLive(b)) Call(b, message);
            }
        }

        static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            Type argType = args.Length == 0 ? null : args[0].GetType();
            var key = (type, name, argType);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found is null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && Fits(m, args))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return true;
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                if (!ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        /// Calls a message method by name (private ones too, base classes too); a missing one is skipped.
        /// An exception is logged, as Unity does, and the frame goes on.
        internal static void Call(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args);
            if (m is null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        /// The object's activeInHierarchy changed: Awake/OnEnable or OnDisable down its active subtree.
        internal static void ActiveChanged(GameObject g, bool now)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (g.destroyed || g.activeInHierarchy != now) return;
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (now) mb.Activated();
                    else mb.Deactivated();
                }
            }
            foreach (Transform k in g.tr.kids.ToArray())
            {
                if (k.go.self && !k.go.destroyed) ActiveChanged(k.go, now);
            }
        }

        internal static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frames;
            while (c.stack.Count > 0 && !c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    c.stack.Push(inner);
                    continue;
                }
                c.resumeAt = top.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
                return;
            }
            c.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame >= Time.frames || Time.now + 1e-6 < c.resumeAt) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (!e.owner.go.activeInHierarchy)
                {
                    e.due += Time.deltaTime;
                    continue;
                }
                if (Time.now + 1e-6 < e.due) continue;
                if (e.repeat) e.due += e.rate;
                else e.cancelled = true;
                Call(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        /// Boxes (world position + offset, size times lossy scale) of active enabled colliders that start to
        /// overlap: OnTriggerEnter2D(other) to every MonoBehaviour of both objects, once until they part.
        static void CheckTriggers()
        {
            // No isTrigger or Rigidbody2D check is made here, whereas Unity sends OnTriggerEnter2D
            // only when a trigger collider and a Rigidbody2D are involved; OnTriggerStay2D and
            // OnTriggerExit2D are never sent.
            var cols = new List<Collider2D>();
            foreach (GameObject g in objects)
            {
                if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps)
                {
                    if (c is Collider2D col && !col.destroyed && col.enabled) cols.Add(col);
                }
            }
            var boxes = new Rect[cols.Count];
            for (int i = 0; i < cols.Count; i++) boxes[i] = cols[i].WorldBox();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (ReferenceEquals(cols[i].go, cols[j].go)) continue;
                    Rect a = boxes[i], b = boxes[j];
                    // Each box's x and y are read as its centre, unlike Unity's Rect, where x and
                    // y are the minimum corner. Boxes 2 wide at x 0 and x 1.9 overlap, since 1.9 *
                    // 2 < 4, while boxes whose edges just meet count as apart.
                    if (Math.Abs(a.x - b.x) * 2 >= a.width + b.width - 1e-4f || Math.Abs(a.y - b.y) * 2 >= a.height + b.height - 1e-4f) continue;
                    int ia = cols[i].instanceId, ib = cols[j].instanceId;
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add((cols[i], cols[j]));
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                SendAll(a.go, "OnTriggerEnter2D", b);
                SendAll(b.go, "OnTriggerEnter2D", a);
            }
        }

        static void SendAll(GameObject g, string message, object arg)
        {
            if (g.destroyed) return;
            foreach (Component c in g.comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) Call(c, message, arg);
            }
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                Kill(g);
                g.tr.parentT?.kids.Remove(g.tr);
                dontDestroy.Remove(g);
            }
            else if (o is Component c)
            {
                // A Transform is left alone without any message, whereas Unity logs an error when
                // a script destroys a Transform.
                if (c is Transform) return;
                if (c is MonoBehaviour mb) Farewell(mb);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
        }

        static void Farewell(MonoBehaviour mb)
        {
            mb.Deactivated();
            if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) Farewell(mb);
            }
            foreach (Transform k in g.tr.kids.ToArray()) Kill(k.go);
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
        }
    }
}
