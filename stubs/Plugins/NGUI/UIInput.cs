// Stands in for NGUI's input controls: UIInput, UIToggle, UIToggledObjects, UIProgressBar, UISlider, UIScrollBar.
// Each keeps its value; a toggle runs its onChange list when its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string defaultText = "";
    public GameObject selectOnTab;
    // There is no keyboard here: nothing is ever submitted.
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField]
    string m_value = "";

    public string value
    {
        get { return m_value; }
        set { m_value = value ?? ""; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static List<UIToggle> m_list = new List<UIToggle>();

    // Toggles sharing a group other than 0 are exclusive: one on at a time.
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    bool m_isActive;

    public bool value
    {
        get { return m_isActive; }
        set { Set(value); }
    }

    void OnEnable()
    {
        m_list.Add(this);
    }

    void OnDisable()
    {
        m_list.Remove(this);
    }

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        if (group != 0 && m_isActive)
        {
            return;
        }
        Set(!m_isActive);
    }

    void Set(bool state)
    {
        if (state == m_isActive)
        {
            return;
        }
        if (state && group != 0)
        {
            foreach (UIToggle t in m_list.ToArray())
            {
                if (t != this && t.group == group)
                {
                    t.Set(false);
                }
            }
        }
        m_isActive = state;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

public class UIToggledObjects : MonoBehaviour
{
    /// <summary>
    /// NGUI's UIToggledObjects also has a deactivate list that it sets to the opposite state. Here
    /// only these objects follow the toggle.
    /// </summary>
    public List<GameObject> activate = new List<GameObject>();

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, Toggle);
    }

    void Toggle()
    {
        bool val = UIToggle.current.value;
        if (!enabled)
        {
            return;
        }
        foreach (GameObject go in activate)
        {
            if (go != null)
            {
                go.SetActive(val);
            }
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField]
    float m_value = 1f;

    public float value
    {
        get { return m_value; }
        // This only stores the clamped value. NGUI's bar also runs its onChange list and redraws
        // when the value changes.
        set { m_value = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
