/*
 * One-shot tween component set up through chained setters. Build adds a new FlyTween to the
 * object, the setters record its settings, and Run arms it. Update then waits out the delay, takes
 * the current value as the start if none was set, calls onStart once and applies the eased
 * progress each frame. At full progress it calls onComplete and destroys itself. Stop destroys
 * every tween on an object without calling back, and several tweens can share one object.
 */
using System;
using UnityEngine;

/// <summary>
/// 补间：Build 在物体上新建一个补间，设置类型、终点、时间、回调后 Run，由 Update 推进，结束时回调 OnComplete 并移除
/// </summary>
public class FlyTween : MonoBehaviour
{
    /// <summary>
    /// Selects which Transform property GetCurrent reads and Apply writes; VALUE writes none.
    /// </summary>
    private FlyTweenType m_type = FlyTweenType.WORLDPOSITON;
    private bool m_hasStartPos;
    private Vector3 m_startPos;
    private bool m_hasEndPos;
    private Vector3 m_endPos;
    private float m_totalTime;
    /// <summary>
    /// Counts down in Update before the tween starts; the overshoot of the last delay frame is not
    /// carried into m_passTime.
    /// </summary>
    private float m_delay;
    private float m_passTime;
    private bool m_hasValue;
    private float m_fromValue;
    private float m_toValue;
    private Action<float> m_onValueChange;
    private Action<GameObject> m_onStart;
    private Action<GameObject> m_onComplete;
    private Func<float, float, float, float> m_percentToValue;
    private Func<Vector3, Vector3, float, Vector3> m_percentToVec3;
    private bool m_running;
    private bool m_started;

    public static FlyTween Build(GameObject go)
    {
        // Nothing moves until Run is called; an unrun tween stays on the object, idle.
        return go.AddComponent<FlyTween>();
    }

    /// <summary>
    /// 终止物体上所有的补间（不回调）
    /// </summary>
    public static void Stop(GameObject go)
    {
        foreach (FlyTween tween in go.GetComponents<FlyTween>())
        {
            // Cleared before Destroy because Destroy takes effect only at the end of the frame,
            // and an Update in between must not complete the tween.
            tween.m_running = false;
            Destroy(tween);
        }
    }

    public FlyTween FlyTweenSetType(FlyTweenType type)
    {
        m_type = type;
        return this;
    }

    public FlyTween SetStartPos(Vector3 pos)
    {
        m_hasStartPos = true;
        m_startPos = pos;
        return this;
    }

    public FlyTween SetEndPos(Vector3 pos)
    {
        m_hasEndPos = true;
        m_endPos = pos;
        return this;
    }

    public FlyTween SetTotalTime(float time)
    {
        m_totalTime = time;
        return this;
    }

    public FlyTween SetDelay(float delay)
    {
        m_delay = delay;
        return this;
    }

    public FlyTween SetOnValueChange(float from, float to, Action<float> onValueChange)
    {
        m_hasValue = true;
        m_fromValue = from;
        m_toValue = to;
        m_onValueChange = onValueChange;
        return this;
    }

    public FlyTween SetOnStart(Action<GameObject> onStart)
    {
        m_onStart = onStart;
        return this;
    }

    public FlyTween SetOnComplete(Action<GameObject> onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// 进度到数值的曲线（start, end, percent），默认线性
    /// </summary>
    public FlyTween SetPercentToValue(Func<float, float, float, float> percentToValue)
    {
        m_percentToValue = percentToValue;
        return this;
    }

    public FlyTween SetPercentToVec3(Func<Vector3, Vector3, float, Vector3> percentToVec3)
    {
        m_percentToVec3 = percentToVec3;
        return this;
    }

    public void Run()
    {
        m_running = true;
        // Calling Run again restarts progress from zero and fires onStart again, but a delay
        // already used up is not restored.
        m_started = false;
        m_passTime = 0;
    }

    void Update()
    {
        if (!m_running)
        {
            return;
        }
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        if (!m_started)
        {
            m_started = true;
            if (!m_hasStartPos)
            {
                // The start is read when the delay ends, not at Run, so any movement during the
                // delay is included.
                m_startPos = GetCurrent();
            }
            if (m_onStart != null)
            {
                m_onStart(gameObject);
            }
        }

        m_passTime += Time.deltaTime;
        // A duration of 0 or less jumps to the end in the first frame; for example, 0.3 s passed
        // of 1.2 s gives 0.25.
        float percent = m_totalTime <= 0 ? 1f : Mathf.Clamp01(m_passTime / m_totalTime);
        Apply(percent);

        // m_running is checked again because onValueChange inside Apply may have called Stop.
        if (percent >= 1f && m_running)
        {
            m_running = false;
            if (m_onComplete != null)
            {
                m_onComplete(gameObject);
            }
            Destroy(this);
        }
    }

    private float Value(float start, float end, float percent)
    {
        // Linear by default: start 10 and end 20 at 0.3 give 13.
        return m_percentToValue != null ? m_percentToValue(start, end, percent) : start + (end - start) * percent;
    }

    private Vector3 GetCurrent()
    {
        switch (m_type)
        {
            case FlyTweenType.WORLDPOSITON: return transform.position;
            case FlyTweenType.LOCALPOSITON: return transform.localPosition;
            case FlyTweenType.LOCALROTATION: return transform.localEulerAngles;
            case FlyTweenType.SCALE: return transform.localScale;
        }
        return Vector3.zero;
    }

    private void Apply(float percent)
    {
        if (m_hasValue && m_onValueChange != null)
        {
            m_onValueChange(Value(m_fromValue, m_toValue, percent));
        }
        // a tween of a value alone moves nothing
        if (m_type == FlyTweenType.VALUE || !m_hasEndPos)
        {
            return;
        }

        // Without a Vector3 curve, each axis goes through Value, so a float curve applies to each
        // component.
        Vector3 v = m_percentToVec3 != null ? m_percentToVec3(m_startPos, m_endPos, percent)
            : new Vector3(Value(m_startPos.x, m_endPos.x, percent), Value(m_startPos.y, m_endPos.y, percent), Value(m_startPos.z, m_endPos.z, percent));
        switch (m_type)
        {
            case FlyTweenType.WORLDPOSITON: transform.position = v; break;
            case FlyTweenType.LOCALPOSITON: transform.localPosition = v; break;
            case FlyTweenType.LOCALROTATION: transform.localEulerAngles = v; break;
            case FlyTweenType.SCALE: transform.localScale = v; break;
        }
    }

    public static float EaseInQuad(float start, float end, float percent)
    {
        return start + (end - start) * percent * percent;
    }

    public static float EaseOutQuad(float start, float end, float percent)
    {
        // At 0.5 this covers 75% of the way: 0.5 * 1.5.
        return start + (end - start) * percent * (2f - percent);
    }

    public static float EaseInOutQuad(float start, float end, float percent)
    {
        // The two halves meet at 0.5. For example, 0.25 gives 0.125, and 0.75 gives 1 - 0.5*0.5/2
        // = 0.875.
        float p = percent < 0.5f ? 2f * percent * percent : 1f - (2f - 2f * percent) * (2f - 2f * percent) / 2f;
        return start + (end - start) * p;
    }

    public static float EaseOutCubic(float start, float end, float percent)
    {
        // At 0.5, p is 0.5 and the result covers 87.5% of the way.
        float p = 1f - percent;
        return start + (end - start) * (1f - p * p * p);
    }
}
