// Stand-in for iTween, written for this project: each tween is an iTween component added to the target
// GameObject, running over the engine's simulated time from its first Update (after any "delay"). Argument names
// are case-insensitive; whole numbers are taken as floats. ValueTo tweens a float, Vector2, Vector3, Color or Rect
// from "from" to "to"; ScaleTo, MoveTo and RotateBy tween the transform (a new one replaces a running one of the
// same kind on that object). Callbacks ("onstart", "onupdate", "oncomplete") are a method name, sent as a message
// to the "...target" GameObject (default: the tweened one), or an Action<object>; onupdate of ValueTo gets the
// current value, the others their "...params".
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core.Easing;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
    }
    public enum LoopType { none, loop, pingPong }

    string type, _name;
    float time, delay;
    Ease ease;
    LoopType loopType;
    bool isRunning;
    Hashtable m_Args;
    bool m_Stopped;
    float m_Elapsed;
    object m_From, m_To;

    // ---- launching ----
    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
    public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        Hashtable clean = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString()] = e.Value is int i ? (float)i : e.Value is double d ? (float)d : e.Value;
        iTween tw = target.AddComponent<iTween>();
        tw.type = type;
        tw.m_Args = clean;
        tw._name = clean["name"] as string;
        tw.time = clean["time"] is float t ? t : 1f;
        tw.delay = clean["delay"] is float dl ? dl : 0f;
        EaseType easeType = clean["easetype"] is EaseType et ? et : clean["easetype"] is string es ? (EaseType)Enum.Parse(typeof(EaseType), es, true) : EaseType.easeOutExpo;
        // The standard eases, from the DOTween stand-in's EaseManager (easeOutBack is Ease.OutBack, and so on).
        tw.ease = easeType == EaseType.linear ? Ease.Linear : (Ease)Enum.Parse(typeof(Ease), easeType.ToString().Substring(4));
        tw.loopType = clean["looptype"] is LoopType lt ? lt : clean["looptype"] is string ls ? (LoopType)Enum.Parse(typeof(LoopType), ls, true) : LoopType.none;
    }

    // ---- stopping and counting ----
    public static void Stop(GameObject target)
    {
        foreach (iTween tw in target.GetComponents<iTween>()) tw.Dispose();
    }
    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tw in target.GetComponents<iTween>()) if (tw._name == name) tw.Dispose();
    }
    public static int Count(GameObject target)
    {
        int n = 0;
        foreach (iTween tw in target.GetComponents<iTween>()) if (!tw.m_Stopped) n++;
        return n;
    }
    void Dispose()
    {
        m_Stopped = true;
        isRunning = false;
        Destroy(this);
    }

    // ---- running ----
    void Update()
    {
        if (m_Stopped || m_Args == null) return;
        float dt = m_Args["ignoretimescale"] is bool b && b ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!isRunning)
        {
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            Begin();
            if (m_Stopped) return;
        }
        m_Elapsed += dt;
        bool done = m_Elapsed >= time - 1e-5f;
        float t = done || time <= 0f ? 1f : m_Elapsed / time;
        object value = Lerp(m_From, m_To, EaseManager.Evaluate(ease, t, 1f, 1.70158f, 0f));
        ApplyValue(value);
        Callback("onupdate", type == "value" ? value : m_Args["onupdateparams"]);
        if (!done || m_Stopped) return;
        if (loopType == LoopType.none)
        {
            Dispose();
            Callback("oncomplete", m_Args["oncompleteparams"]);
            return;
        }
        m_Elapsed = 0f;
        if (loopType == LoopType.pingPong) { object f = m_From; m_From = m_To; m_To = f; }
        else ApplyValue(m_From);
    }

    // Reads the start and end values, and stops an older tween of the same kind (not values) on this object.
    void Begin()
    {
        isRunning = true;
        Transform tr = transform;
        bool local = m_Args["islocal"] is bool l && l;
        switch (type)
        {
            case "value":
                m_From = m_Args["from"];
                m_To = m_Args["to"];
                break;
            case "scale":
                m_From = tr.localScale;
                m_To = Target(m_Args["scale"] is Transform st ? st.localScale : m_Args["scale"] is Vector3 sv ? sv : tr.localScale);
                break;
            case "move":
                m_From = local ? tr.localPosition : tr.position;
                m_To = Target(m_Args["position"] is Transform pt ? pt.position : m_Args["position"] is Vector3 pv ? pv : (Vector3)m_From);
                break;
            case "rotate":
                Vector3 start = tr.localEulerAngles;
                m_From = start;
                m_To = start + Target(m_Args["amount"] is Vector3 av ? av : Vector3.zero) * 360f;
                break;
        }
        if (type != "value")
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.type == type && other.isRunning && !other.m_Stopped) other.Dispose();
        Callback("onstart", m_Args["onstartparams"]);
    }

    // The given vector with any "x", "y", "z" arguments put in.
    Vector3 Target(Vector3 v)
    {
        if (m_Args["x"] is float x) v.x = x;
        if (m_Args["y"] is float y) v.y = y;
        if (m_Args["z"] is float z) v.z = z;
        return v;
    }

    void ApplyValue(object value)
    {
        Transform tr = transform;
        switch (type)
        {
            case "scale": tr.localScale = (Vector3)value; break;
            case "move": if (m_Args["islocal"] is bool l && l) tr.localPosition = (Vector3)value; else tr.position = (Vector3)value; break;
            case "rotate": tr.localEulerAngles = (Vector3)value; break;
        }
    }

    static object Lerp(object from, object to, float t)
    {
        if (from is float f && to is float ft) return f + (ft - f) * t;
        if (from is Vector2 a2 && to is Vector2 b2) return a2 + (b2 - a2) * t;
        if (from is Vector3 a3 && to is Vector3 b3) return a3 + (b3 - a3) * t;
        if (from is Color ac && to is Color bc) return Color.LerpUnclamped(ac, bc, t);
        if (from is Rect ar && to is Rect br)
            return new Rect(ar.x + (br.x - ar.x) * t, ar.y + (br.y - ar.y) * t, ar.width + (br.width - ar.width) * t, ar.height + (br.height - ar.height) * t);
        return t >= 1f ? to : from;
    }

    void Callback(string key, object param)
    {
        object cb = m_Args[key];
        if (cb is Action<object> action) action(param);
        else if (cb is string method)
        {
            GameObject receiver = m_Args[key + "target"] as GameObject;
            (receiver != null ? receiver : gameObject).SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
