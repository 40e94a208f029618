// Stands in for iTween: each call adds an iTween component to the object that, after its delay,
// moves / scales / rotates / shakes the object or runs a value over "time" on the frame loop,
// sends "onupdate" every frame and "oncomplete" at the end (SendMessage to the target object),
// then removes itself. Hash keys are read without regard to case.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens are MonoBehaviours added by the static calls and driven by Update after their delay; keys
/// other than the ones read here (speed, looptype, onstart, ignoretimescale) change nothing, unlike
/// iTween, where speed can set the duration, looptype repeats the tween and onstart sends a message
/// when it starts.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub has only seven ease types, unlike iTween, which also has spring, bounce, elastic,
    /// back and more.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInSine,
        easeOutExpo,
    }

    enum Kind { Move, Scale, Rotate, Value, Shake }

    Kind m_kind;
    Hashtable m_args;
    float m_time;
    float m_delay;
    float m_elapsed;
    bool m_local;
    bool m_running;
    bool m_stopped;
    EaseType m_ease;
    Vector3 m_from;
    Vector3 m_to;
    Transform m_tr;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Shake, Hash("amount", amount, "time", time));
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Shake, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Kill();
        }
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        if (!includechildren)
        {
            Stop(target);
            return;
        }
        foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
        {
            tween.Kill();
        }
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.m_tr = target.transform;
        tween.m_time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.m_local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.m_ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    void Kill()
    {
        m_stopped = true;
        Destroy(this);
    }

    void Update()
    {
        // one no tween launched (a placeholder's, made when the game looked for a running tween) goes again
        if (m_stopped || m_args == null)
        {
            if (m_args == null) Destroy(this);
            return;
        }
        if (!m_running)
        {
            m_delay -= Time.deltaTime;
            if (m_delay > 0f)
            {
                return;
            }
            Begin();
        }
        m_elapsed += Time.deltaTime;
        float percent = m_time <= 0f ? 1f : Mathf.Clamp01(m_elapsed / m_time);
        float value = Apply(percent);
        if (m_args.ContainsKey("onupdate"))
        {
            Send("onupdate", m_kind == Kind.Value ? (object)value : null);
        }
        if (percent >= 1f)
        {
            m_stopped = true;
            Send("oncomplete", null);
            Destroy(this);
        }
    }

    // the tween takes its start values when its delay is over; a running tween of the same kind on the object gives way
    void Begin()
    {
        m_running = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.m_running && !other.m_stopped && other.m_kind == m_kind)
            {
                other.Kill();
            }
        }
        switch (m_kind)
        {
            case Kind.Move:
            case Kind.Shake:
                m_from = m_local ? m_tr.localPosition : m_tr.position;
                m_to = Target("position");
                if (m_kind == Kind.Shake)
                {
                    m_to = (Vector3)m_args["amount"];
                }
                break;
            case Kind.Scale:
                m_from = m_tr.localScale;
                m_to = Target("scale");
                break;
            case Kind.Rotate:
                m_from = m_local ? m_tr.localEulerAngles : m_tr.eulerAngles;
                m_to = Target("rotation");
                // by the shortest way round on each axis
                m_to = new Vector3(m_from.x + Turn(m_from.x, m_to.x), m_from.y + Turn(m_from.y, m_to.y), m_from.z + Turn(m_from.z, m_to.z));
                break;
            case Kind.Value:
                // Only numbers are read for "from" and "to" here, unlike iTween's ValueTo, which
                // also runs Vector2, Vector3, Color and Rect values.
                m_from = new Vector3(Convert.ToSingle(m_args["from"]), 0f, 0f);
                m_to = new Vector3(Convert.ToSingle(m_args["to"]), 0f, 0f);
                break;
        }
    }

    // the end value given whole, or the start value with the axes given one by one ("x", "z")
    Vector3 Target(string key)
    {
        if (m_args.ContainsKey(key))
        {
            // A Transform given as the end value fails this cast in the stub, unlike iTween, which
            // accepts a Transform as well as a Vector3 for position, scale and rotation.
            return (Vector3)m_args[key];
        }
        Vector3 to = m_from;
        // Only "x" and "z" are read here, so a "y" key is ignored, unlike iTween, which reads all
        // three axes.
        if (m_args.ContainsKey("x")) to.x = Convert.ToSingle(m_args["x"]);
        if (m_args.ContainsKey("z")) to.z = Convert.ToSingle(m_args["z"]);
        return to;
    }

    static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    float Apply(float percent)
    {
        float e = Ease(m_ease, percent);
        Vector3 v = m_from + (m_to - m_from) * e;
        switch (m_kind)
        {
            case Kind.Move:
                if (m_local) m_tr.localPosition = v; else m_tr.position = v;
                break;
            case Kind.Scale:
                m_tr.localScale = v;
                break;
            case Kind.Rotate:
                if (m_local) m_tr.localEulerAngles = v; else m_tr.eulerAngles = v;
                break;
            case Kind.Shake:
                float left = 1f - percent;
                Vector3 shake = percent >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-m_to.x, m_to.x) * left, UnityEngine.Random.Range(-m_to.y, m_to.y) * left, UnityEngine.Random.Range(-m_to.z, m_to.z) * left);
                if (m_local) m_tr.localPosition = m_from + shake; else m_tr.position = m_from + shake;
                break;
        }
        return v.x;
    }

    internal static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }

    // "<name>" names the method, "<name>target" the object (this one by default), "<name>params" what it gets
    void Send(string name, object value)
    {
        string method = m_args[name] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = m_args.ContainsKey(name + "target") ? (GameObject)m_args[name + "target"] : gameObject;
        if (m_args.ContainsKey(name + "params"))
        {
            value = m_args[name + "params"];
        }
        if (target != null)
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
