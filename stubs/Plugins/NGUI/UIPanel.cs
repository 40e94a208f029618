// Stands in for NGUI's UIRoot, UIPanel, UIScrollView, UIGrid and UICenterOnChild:
// panels keep depth, alpha and clipping, grids lay their children out, scroll views move their content.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class UIPanel : UIRect
{
    public delegate void RenderQueueDeleg();

    [SerializeField]
    float m_alpha = 1f;

    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;

    public override float alpha
    {
        get { return m_alpha; }
        set { m_alpha = value; }
    }

    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f && baseClipRegion.w > 0f)
        {
            return new Vector2(baseClipRegion.z, baseClipRegion.w);
        }
        return new Vector2(Screen.width, Screen.height);
    }

    // Called back when the panel's draw calls are sorted; nothing is drawn here, so they never are.
    public void AddToRenderSort(RenderQueueDeleg del)
    {
    }

    public void RemoveRenderSort(RenderQueueDeleg del)
    {
    }
}

public class UIScrollView : MonoBehaviour
{
    UIPanel m_panel;
    Vector3 m_startPos;
    Vector2 m_startOffset;
    bool m_init;

    public UIPanel panel
    {
        get
        {
            Init();
            return m_panel;
        }
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (m_init)
        {
            return;
        }
        m_init = true;
        m_panel = NGUITools.Find<UIPanel>(gameObject);
        if (m_panel == null)
        {
            m_panel = gameObject.AddComponent<UIPanel>();
        }
        m_startPos = transform.localPosition;
        m_startOffset = m_panel.clipOffset;
    }

    // Brings the content back to where the view first showed it.
    public void ResetPosition()
    {
        Init();
        transform.localPosition = m_startPos;
        m_panel.clipOffset = m_startOffset;
    }

    // Moves the content by -offset (panel space), as dragging it would.
    internal void MoveBy(Vector3 offset)
    {
        Init();
        transform.localPosition -= Vector3.Scale(offset, transform.localScale);
        m_panel.clipOffset += new Vector2(offset.x, offset.y);
    }
}

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    // The children in layout order: the active ones, sorted as asked.
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        switch (sorting)
        {
            case Sorting.Alphabetic:
                Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
                break;
            case Sorting.Horizontal:
                Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
                break;
            case Sorting.Vertical:
                Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
                break;
            case Sorting.Custom:
                if (onCustomSort != null)
                {
                    Sort(list, onCustomSort);
                }
                break;
        }
        return list;
    }

    // A stable sort: children that compare equal keep their order.
    static void Sort(List<Transform> list, Comparison<Transform> cmp)
    {
        List<Transform> copy = new List<Transform>(list);
        list.Sort((a, b) =>
        {
            int c = cmp(a, b);
            return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b));
        });
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public int GetIndex(Transform trans)
    {
        return GetChildList().IndexOf(trans);
    }

    // Puts each child in its cell: along a row cellWidth apart, a new row cellHeight below after maxPerLine.
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    GameObject m_centered;

    public GameObject centeredObject
    {
        get { return m_centered; }
    }

    // Moves the scroll view above so that the target sits in the middle of its panel, then reports it.
    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv != null)
        {
            UIPanel p = sv.panel;
            Vector3 pos = NGUITools.LocalPositionIn(target, sv.transform);
            Vector3 center = new Vector3(p.clipOffset.x + p.baseClipRegion.x, p.clipOffset.y + p.baseClipRegion.y, 0f);
            Vector3 offset = pos - center;
            offset.z = 0f;
            sv.MoveBy(offset);
        }
        m_centered = target.gameObject;
        if (onCenter != null)
        {
            onCenter(m_centered);
        }
    }
}
