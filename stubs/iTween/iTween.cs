// Stand-in for iTween: value, scale and punch-scale tweens; each tween is an iTween component on the tweened object.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens advance in Update by Time.deltaTime (Time.unscaledDeltaTime with "ignoretimescale"), so they pause
/// while the object is inactive and end with it. Every ease type runs linear. Callbacks ("onupdate" with the
/// value, "oncomplete") are sent by name to "onupdatetarget"/"oncompletetarget", else to the tweened object.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        /// <summary>
        /// The only ease type defined here; iTween itself defines many, with easeOutExpo as its
        /// default.
        /// </summary>
        linear
    }

    private enum Kind
    {
        Value,
        Scale,
        Punch
    }

    private Kind kind;
    private float from;
    private float to;
    private Vector3 startScale;
    private Vector3 endScale;
    private Vector3 amount;
    private float time;
    private float delay;
    private float elapsed;
    private bool ignoreTimeScale;
    private string onUpdate;
    private string onComplete;
    private GameObject onUpdateTarget;
    private GameObject onCompleteTarget;
    private bool stopped;

    /// <summary>Pairs of key and value; keys are lower-cased.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd last argument is dropped without a message, whereas iTween.Hash logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString().ToLower()] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        iTween tween = Create(target, Kind.Value, args);
        tween.from = GetFloat(args, "from", 0f);
        tween.to = GetFloat(args, "to", 0f);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        iTween tween = Create(target, Kind.Scale, args);
        tween.startScale = target.transform.localScale;
        // Only a Vector3 under "scale" is read; iTween also takes a Transform there, or separate
        // "x", "y" and "z" keys.
        tween.endScale = (Vector3)args["scale"];
    }

    /// <summary>The scale wobbles by amount and ends exactly at the scale it had before any running punch.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 start = target.transform.localScale;
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == Kind.Punch && !running.stopped)
            {
                start = running.startScale;
                running.Kill();
            }
        }

        iTween tween = Create(target, Kind.Punch, args);
        tween.startScale = start;
        // Only a Vector3 under "amount" is read; iTween also takes separate "x", "y" and "z" keys.
        tween.amount = (Vector3)args["amount"];
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Kill();
    }

    private static iTween Create(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.time = GetFloat(args, "time", 1f);
        tween.delay = GetFloat(args, "delay", 0f);
        tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.onUpdate = args["onupdate"] as string;
        tween.onComplete = args["oncomplete"] as string;
        tween.onUpdateTarget = args["onupdatetarget"] as GameObject;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject;
        return tween;
    }

    private static Hashtable Clean(Hashtable args)
    {
        var table = new Hashtable();
        foreach (DictionaryEntry entry in args)
            table[entry.Key.ToString().ToLower()] = entry.Value;
        return table;
    }

    /// <summary>int, double and float values alike.</summary>
    private static float GetFloat(Hashtable args, string key, float fallback)
    {
        object value = args[key];
        return value != null ? Convert.ToSingle(value) : fallback;
    }

    private void Update()
    {
        if (stopped)
            return;

        float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= step;
            return;
        }

        elapsed += step;
        float t = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
        switch (kind)
        {
            case Kind.Value:
                Send(onUpdate, onUpdateTarget, from + (to - from) * t);
                break;
            case Kind.Scale:
                transform.localScale = startScale + (endScale - startScale) * t;
                break;
            case Kind.Punch:
                transform.localScale = t < 1f ? startScale + amount * (float)(Math.Sin(t * Math.PI * 5) * (1 - t)) : startScale;
                break;
        }

        if (t >= 1f && !stopped)
        {
            Kill();
            Send(onComplete, onCompleteTarget, null);
        }
    }

    private void Send(string method, GameObject target, object value)
    {
        if (string.IsNullOrEmpty(method))
            return;

        GameObject receiver = target != null ? target : gameObject;
        if (value == null)
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    private void Kill()
    {
        stopped = true;
        enabled = false;
        Destroy(this);
    }
}
