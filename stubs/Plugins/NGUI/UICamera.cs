// Stands in for NGUI's event side: UICamera (the current touch and camera, and the events a tap sends)
// and UIEventListener (per-object delegates).
// A host or a test taps an object with UICamera.Click(go): the object gets OnPress(true), OnPress(false), OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    static List<UICamera> m_list = new List<UICamera>();
    static MouseOrTouch m_touch = new MouseOrTouch();
    static Camera m_currentCamera;

    public static Vector3 lastWorldPosition;

    // The camera of the last event, else the first UI camera.
    public static Camera currentCamera
    {
        get { return m_currentCamera != null ? m_currentCamera : mainCamera; }
    }

    public static Camera mainCamera
    {
        get { return m_list.Count > 0 ? m_list[0].cachedCamera : null; }
    }

    Camera cachedCamera
    {
        get { return NGUITools.Find<Camera>(gameObject); }
    }

    void OnEnable()
    {
        m_list.Add(this);
    }

    void OnDisable()
    {
        m_list.Remove(this);
    }

    public static MouseOrTouch GetTouch(int id)
    {
        return m_touch;
    }

    public static MouseOrTouch GetMouse(int button)
    {
        return m_touch;
    }

    // A tap on go, as the UI camera sends it when the object is hit. Hidden objects cannot be hit.
    public static void Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        m_currentCamera = mainCamera;
        lastWorldPosition = go.transform.position;
        m_touch.pos = m_currentCamera != null ? (Vector2)m_currentCamera.WorldToScreenPoint(lastWorldPosition) : (Vector2)lastWorldPosition;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
    }

    // Sends funcName to every script of go that has it, as Unity's SendMessage does.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public VoidDelegate onClickNoChangeScare;
    public VoidDelegate onDragOver;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = NGUITools.Find<UIEventListener>(go);
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
        if (onClickNoChangeScare != null)
        {
            onClickNoChangeScare(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
