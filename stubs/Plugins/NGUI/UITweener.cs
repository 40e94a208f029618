// Stands in for NGUI's tweens: UITweener and TweenPosition/Scale/Alpha/Rotation/Color/Transform.
// A tween moves its value from `from` to `to` over `duration` seconds after `delay`, in Update on the
// frame loop; when the play ends it stops and runs onFinished. A tween waits until it is played.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    // Kept for the game to set; no curve here has keys (none is built in code and prefabs carry none),
    // so the factor goes straight through.
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool m_started;
    float m_startTime;
    float m_factor;
    float m_direction = 1f;

    protected void Awake()
    {
        enabled = false;
    }

    protected void Update()
    {
        float time = Time.time;
        if (!m_started)
        {
            // played during the frame before: that frame's time counts
            m_started = true;
            m_startTime = time - Time.deltaTime + delay;
        }
        if (time < m_startTime)
        {
            return;
        }
        float delta = Mathf.Min(Time.deltaTime, time - m_startTime);
        m_factor += duration > 0f ? m_direction * delta / duration : m_direction;
        bool finished = m_direction > 0f ? m_factor >= 1f - 1e-4f : m_factor <= 1e-4f;
        if (finished)
        {
            m_factor = m_direction > 0f ? 1f : 0f;
        }
        OnUpdate(m_factor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Back to the start of the current direction, delay included.
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_direction < 0f ? 1f : 0f;
        OnUpdate(m_factor, false);
    }

    public void Replay()
    {
        m_direction = 1f;
        ResetToBeginning();
        PlayForward();
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(from + (to - from) * factor);
    }
}

// Alpha and colour act on the widget (or, for alpha, the panel) of the object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float m_alpha = 1f;

    public float value
    {
        get
        {
            UIRect r = NGUITools.Find<UIRect>(gameObject);
            return r != null ? r.alpha : m_alpha;
        }
        set
        {
            UIRect r = NGUITools.Find<UIRect>(gameObject);
            if (r != null)
            {
                r.alpha = value;
            }
            m_alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    Color m_color = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = NGUITools.Find<UIWidget>(gameObject);
            return w != null ? w.color : m_color;
        }
        set
        {
            UIWidget w = NGUITools.Find<UIWidget>(gameObject);
            if (w != null)
            {
                w.color = value;
            }
            m_color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}

// Moves the object from one transform's place to another's (from the place it had when first sampled if from is not set).
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool m_hasStart;
    Vector3 m_startPos;
    Quaternion m_startRot;
    Vector3 m_startScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null)
        {
            return;
        }
        if (from != null)
        {
            m_startPos = from.position;
            m_startRot = from.rotation;
            m_startScale = from.localScale;
        }
        else if (!m_hasStart)
        {
            m_hasStart = true;
            m_startPos = transform.position;
            m_startRot = transform.rotation;
            m_startScale = transform.localScale;
        }
        transform.position = m_startPos + (to.position - m_startPos) * factor;
        transform.rotation = Quaternion.Slerp(m_startRot, to.rotation, factor);
        transform.localScale = m_startScale + (to.localScale - m_startScale) * factor;
    }
}
