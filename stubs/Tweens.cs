// Replacement for iTween and LeanTween: move or scale an object to a target over time in the frame loop.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One running tween on its object; the static calls add it.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo, easeInOutExpo }
    public enum LoopType { none, loop, pingPong }

    public string type;
    public Vector3 from;
    public Vector3 to;
    public float time = 1f;
    public float delay;
    public EaseType easeType = EaseType.easeOutExpo;
    public LoopType loopType = LoopType.none;
    public bool ignoreTimeScale;

    private Vector3 amount;
    private bool relative;
    private bool running;
    private bool forward = true;
    private float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, "move", time).to = position;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, "scale", time).to = scale;
    }

    /// <summary>Moves by "amount" (or "x"/"y"/"z") along the object's own axes; keys "time", "delay", "easetype", "looptype", "ignoretimescale" in any case.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        // Any other key, such as iTween's space or oncomplete, is ignored here. So the move always
        // follows the object's own axes, and nothing is called when it ends.
        var a = new Hashtable();
        foreach (DictionaryEntry e in args)
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;

        iTween tween = Launch(target, "move", a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f);
        Vector3 amount = a.ContainsKey("amount") ? (Vector3)a["amount"] : Vector3.zero;
        if (a.ContainsKey("x")) amount.x = Convert.ToSingle(a["x"]);
        if (a.ContainsKey("y")) amount.y = Convert.ToSingle(a["y"]);
        if (a.ContainsKey("z")) amount.z = Convert.ToSingle(a["z"]);
        tween.amount = amount;
        tween.relative = true;
        if (a.ContainsKey("delay")) tween.delay = Convert.ToSingle(a["delay"]);
        if (a.ContainsKey("easetype")) tween.easeType = (EaseType)a["easetype"];
        if (a.ContainsKey("looptype")) tween.loopType = (LoopType)a["looptype"];
        if (a.ContainsKey("ignoretimescale")) tween.ignoreTimeScale = (bool)a["ignoretimescale"];
    }

    /// <summary>A new tween replaces a running one of the same type on the object, as iTween does.</summary>
    internal static iTween Launch(GameObject target, string type, float time)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.type == type)
            {
                old.enabled = false;
                Destroy(old);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.time = time;
        return tween;
    }

    private Vector3 Current
    {
        get { return type == "scale" ? transform.localScale : transform.position; }
        set
        {
            if (type == "scale") transform.localScale = value;
            else transform.position = value;
        }
    }

    private void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            if (elapsed < delay)
                return;
            elapsed -= delay;
            running = true;
            from = Current;
            if (relative)
                to = from + transform.rotation * amount;
        }

        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Current = Vector3.Lerp(from, to, Ease(forward ? t : 1f - t));
        if (t < 1f)
            return;

        if (loopType == LoopType.none)
        {
            enabled = false;
            Destroy(this);
            return;
        }
        elapsed -= time;
        if (loopType == LoopType.pingPong)
            forward = !forward;
    }

    private static float Pow(float a, float b) { return (float)Math.Pow(a, b); }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
            default:
                return t;
        }
    }
}

/// <summary>Handle of a LeanTween tween.</summary>
public class LTDescr
{
    /// <summary>
    /// Only holds the tween. LeanTween's LTDescr also has chained setters such as setEase and
    /// setDelay, which this stub lacks.
    /// </summary>
    internal iTween tween;
}

public static class LeanTween
{
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        // The tween goes through iTween.Launch, so an iTween component is added to the object. It
        // also replaces any running scale tween on that object, whether iTween or LeanTween
        // started it. LeanTween itself adds no component to the target.
        iTween tween = iTween.Launch(gameObject, "scale", time);
        tween.to = to;
        tween.easeType = iTween.EaseType.linear;
        return new LTDescr { tween = tween };
    }
}
