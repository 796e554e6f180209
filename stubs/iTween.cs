// Stands in for iTween, the tweening plug-in script (a MonoBehaviour with static helpers).
// A plain stand-in written for the game's scripts; not the plug-in's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// A tween is a component on the tweened object: each frame it moves, scales or turns the transform,
/// and at its end sends "oncomplete" to "oncompletetarget" (default: the tweened object) and removes itself.
/// A new tween of the same kind (move, scale, rotate) on an object replaces the running one; other kinds run together.
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo, easeOutQuint }

    /// One entry per running tween: "tween" (the component). Pause()/Resume() reach the tweens listed here.
    public static List<Hashtable> tweens = new List<Hashtable>();

    enum Kind { Move, Scale, Rotate }

    Kind kind;
    bool relative;              // MoveBy / RotateAdd: an amount added; otherwise a value reached
    Vector3 vector;
    float? axisZ;               // a single axis given as "z"
    bool useSpeed;
    float speed;
    float duration = 1f;
    EaseType ease = EaseType.easeOutExpo;
    string onComplete;
    GameObject onCompleteTarget;
    Hashtable entry;

    bool started, paused, done;
    float elapsed;
    Vector3 from, to, appliedAmount;

    public static void MoveTo(GameObject target, Hashtable args) => TweenLaunch(target, args, Kind.Move, false, "position");

    /// Moves by "amount" in the object's own axes.
    public static void MoveBy(GameObject target, Hashtable args) => TweenLaunch(target, args, Kind.Move, true, "amount");

    public static void ScaleTo(GameObject target, Hashtable args) => TweenLaunch(target, args, Kind.Scale, false, "scale");

    /// Turns by "z" degrees.
    public static void RotateAdd(GameObject target, Hashtable args) => TweenLaunch(target, args, Kind.Rotate, true, "amount");

    /// Ends every tween on the object at once, without its oncomplete.
    public static void Stop(GameObject target)
    {
        if (!target) return;
        foreach (iTween t in target.GetComponents<iTween>()) t.TweenHalt();
    }

    public static void Pause() => SetPaused(true);

    public static void Resume() => SetPaused(false);

    static void SetPaused(bool value)
    {
        foreach (Hashtable h in tweens.ToArray())
        {
            if (h["tween"] is iTween t && t && !t.done) t.paused = value;
        }
    }

    static void TweenLaunch(GameObject target, Hashtable args, Kind kind, bool relative, string key)
    {
        if (!target) return;
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (!old.done && old.kind == kind) old.TweenHalt();
        }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.relative = relative;
        // the caller reuses its Hashtable, so every value is read now
        if (args[key] is Vector3 vec) t.vector = vec;
        t.axisZ = Number(args["z"]);
        float? speed = Number(args["speed"]);
        float? time = Number(args["time"]);
        if (speed.HasValue)
        {
            t.useSpeed = true;
            t.speed = speed.Value;
        }
        else if (time.HasValue)
        {
            t.duration = time.Value;
        }
        if (args["easetype"] is EaseType et) t.ease = et;
        t.onComplete = args["oncomplete"] as string;
        t.onCompleteTarget = args["oncompletetarget"] as GameObject;
        t.entry = new Hashtable { { "tween", t } };
        tweens.Add(t.entry);
    }

    static float? Number(object o) => o == null ? (float?)null : Convert.ToSingle(o);

    void TweenBegin()
    {
        started = true;
        from = relative ? Vector3.zero : kind == Kind.Scale ? transform.localScale : transform.position;
        to = vector;
        if (axisZ.HasValue) to.z = axisZ.Value;
        if (useSpeed)
        {
            float distance = Vector3.Distance(from, to);
            duration = speed > 0f ? distance / speed : 0f;
        }
    }

    void TweenApply(float f)
    {
        Vector3 value = from + (to - from) * f;
        switch (kind)
        {
            case Kind.Move:
                if (relative)
                {
                    transform.Translate(value - appliedAmount);
                    appliedAmount = value;
                }
                else transform.position = value;
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
            case Kind.Rotate:
                transform.Rotate(value - appliedAmount);
                appliedAmount = value;
                break;
        }
    }

    static float Eased(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeOutQuint: return 1f - (float)Math.Pow(1 - t, 5);
            default: return t;
        }
    }

    void Update()
    {
        if (done || paused) return;
        if (!started) TweenBegin();
        elapsed += Time.deltaTime;
        float t = duration <= 0f || elapsed >= duration - 1e-4f ? 1f : Mathf.Clamp01(elapsed / duration);
        TweenApply(Eased(ease, t));
        if (t >= 1f) TweenEnd();
    }

    void TweenEnd()
    {
        TweenHalt();
        if (string.IsNullOrEmpty(onComplete)) return;
        GameObject target = ReferenceEquals(onCompleteTarget, null) ? gameObject : onCompleteTarget;
        if (target) target.SendMessage(onComplete);
    }

    void TweenHalt()
    {
        done = true;
        tweens.Remove(entry);
        Destroy(this);
    }

    void OnDestroy()
    {
        done = true;
        tweens.Remove(entry);
    }
}
