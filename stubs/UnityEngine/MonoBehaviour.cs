// Stands in for the Unity engine's MonoBehaviour: messages, coroutines, Invoke.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Sends Awake once and OnEnable/OnDisable per change through the awoken and isOn flags, ends
    /// an owner's coroutines when its object is deactivated, and queues coroutines and Invoke calls
    /// as Coroutine and InvokeEntry records in Engine's shared lists, where CancelInvoke only marks
    /// entries cancelled.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    internal sealed class InvokeEntry
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float rate;
        internal bool repeat;
        internal bool cancelled;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool isOn;
        [NonSerialized] internal bool started;

        public static void print(object message) => Debug.Log(message);

        /// Its object became active in the scene: Awake the first time, then OnEnable when enabled.
        internal void Activated()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            if (enabled && !isOn && !destroyed && go.activeInHierarchy)
            {
                isOn = true;
                Engine.Call(this, "OnEnable");
            }
        }

        internal void Deactivated()
        {
            if (isOn)
            {
                isOn = false;
                Engine.Call(this, "OnDisable");
            }
            foreach (Coroutine c in Engine.coroutines)
            {
                if (ReferenceEquals(c.owner, this)) c.done = true;
            }
        }

        internal void EnabledChanged()
        {
            if (!awoken || destroyed || go.asset || !go.activeInHierarchy) return;
            if (enabled && !isOn)
            {
                isOn = true;
                Engine.Call(this, "OnEnable");
            }
            else if (!enabled && isOn)
            {
                isOn = false;
                Engine.Call(this, "OnDisable");
            }
        }

        /// Runs at once up to its first yield; then on later frames (null: next frame, after WaitForSeconds, or a
        /// nested IEnumerator run to its end first).
        /// It ends when its object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || go.asset || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new InvokeEntry { owner = this, method = methodName, due = Time.now + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new InvokeEntry { owner = this, method = methodName, due = Time.now + time, rate = repeatRate, repeat = true });
        }

        public void CancelInvoke()
        {
            foreach (InvokeEntry e in Engine.invokes)
            {
                if (ReferenceEquals(e.owner, this)) e.cancelled = true;
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in Engine.invokes)
            {
                if (ReferenceEquals(e.owner, this) && e.method == methodName) e.cancelled = true;
            }
        }
    }
}
