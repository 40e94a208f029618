// Stands in for NGUI's event side: UICamera (the current touch and camera, and the events a tap sends)
// and UIEventListener (per-object delegates).
// A host or a test taps an object with UICamera.Click(go): the object gets OnPress(true), OnPress(false), OnClick;
// or touches a screen point with Press(pos) ... Release(): the UI object under it gets the same, the touch stays
// at pos while held, and Move(pos) drags it on (OnDragOver to what it comes onto).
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

    static GameObject m_pressed;
    static GameObject m_hovered;
    static bool m_dragged;

    // A touch held down at a screen point (pixels): the object it hits gets OnPress(true); false when none is hit.
    public static bool Press(Vector2 pos)
    {
        m_currentCamera = mainCamera;
        m_pressed = m_currentCamera != null ? Hit(m_currentCamera, pos) : null;
        m_dragged = false;
        if (m_pressed == null)
        {
            return false;
        }
        m_touch.pos = pos;
        UnityStandIn.Engine.Point(pos);
        lastWorldPosition = m_currentCamera.ScreenToWorldPoint(pos);
        Notify(m_pressed, "OnPress", true);
        return true;
    }

    // A touch held down on go, where the UI camera sees it, until Release.
    public static void Press(GameObject go)
    {
        m_currentCamera = mainCamera;
        m_pressed = go;
        m_dragged = false;
        lastWorldPosition = go.transform.position;
        m_touch.pos = m_currentCamera != null ? (Vector2)m_currentCamera.WorldToScreenPoint(lastWorldPosition) : (Vector2)lastWorldPosition;
        Notify(go, "OnPress", true);
    }

    // The held touch moves to a screen point: the first move starts a drag, and the pressed object gets OnDragOver;
    // then each object the touch comes onto gets OnDragOver. False when no touch is held.
    public static bool Move(Vector2 pos)
    {
        if (m_pressed == null)
        {
            return false;
        }
        if (!m_dragged)
        {
            m_dragged = true;
            m_hovered = m_pressed;
            Notify(m_pressed, "OnDragOver", m_pressed);
        }
        m_touch.pos = pos;
        lastWorldPosition = m_currentCamera.ScreenToWorldPoint(pos);
        GameObject go = Hit(m_currentCamera, pos);
        if (go != m_hovered)
        {
            m_hovered = go;
            Notify(go, "OnDragOver", m_pressed);
        }
        return true;
    }

    // The held touch lifts: the object it pressed gets OnPress(false), and OnClick unless the touch was dragged.
    public static void Release()
    {
        GameObject go = m_pressed;
        m_pressed = null;
        Notify(go, "OnPress", false);
        if (!m_dragged)
        {
            Notify(go, "OnClick", null);
        }
    }

    // The UI object whose box collider holds the point: of several, the last in the UI's order (drawn on top).
    static GameObject Hit(Camera cam, Vector2 pos)
    {
        Vector3 world = cam.ScreenToWorldPoint(pos);
        GameObject hit = null;
        foreach (BoxCollider box in cam.transform.root.GetComponentsInChildren<BoxCollider>())
        {
            Vector3 local = box.transform.InverseTransformPoint(world) - box.center;
            if (box.enabled && Mathf.Abs(local.x) <= box.size.x / 2f && Mathf.Abs(local.y) <= box.size.y / 2f)
            {
                hit = box.gameObject;
            }
        }
        return hit;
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

    void OnDragOver(GameObject draggedObject)
    {
        if (onDragOver != null)
        {
            onDragOver(gameObject);
        }
    }
}
