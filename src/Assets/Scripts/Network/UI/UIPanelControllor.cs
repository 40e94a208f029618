/*
 * Keeps opened UI roots stacked. Each enabled instance lifts all its child UIPanels above the
 * highest depth among the other enabled instances, keeps their relative spacing, and registers in
 * a shared static list that GetTopDepth scans. Awake caches the authored depths once, so every
 * later OnEnable shifts from those originals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面层级管理：UIMgr.CreateUI 打开的界面放到已打开界面的上层
/// </summary>
public class UIPanelControllor : MonoBehaviour
{
    private static List<UIPanelControllor> m_opened = new List<UIPanelControllor>();

    private UIPanel[] m_panels;
    private int[] m_depths;
    private int m_minDepth;
    private int m_topDepth;

    void Awake()
    {
        m_panels = GetComponentsInChildren<UIPanel>(true);
        m_depths = new int[m_panels.Length];
        m_minDepth = int.MaxValue;
        for (int i = 0; i < m_panels.Length; i++)
        {
            m_depths[i] = m_panels[i].depth;
            m_minDepth = Math.Min(m_minDepth, m_depths[i]);
        }
    }

    void OnEnable()
    {
        // Removing itself first keeps its own old m_topDepth out of GetTopDepth when it is enabled
        // again.
        m_opened.Remove(this);
        int baseDepth = GetTopDepth() + 1;
        // This guard skips the int.MaxValue minimum that Awake leaves when there are no panels.
        if (m_panels.Length > 0)
        {
            baseDepth = Math.Max(baseDepth, m_minDepth);
        }
        m_topDepth = baseDepth;
        for (int i = 0; i < m_panels.Length; i++)
        {
            if (m_panels[i] != null)
            {
                // For example, with authored depths 5 and 7 (min 5) and others topping at 20, base
                // is 21 and the depths become 21 and 23, so m_topDepth is 23. With nothing else
                // open, base is max(1, 5) = 5 and the depths stay 5 and 7.
                m_panels[i].depth = baseDepth + m_depths[i] - m_minDepth;
                m_topDepth = Math.Max(m_topDepth, m_panels[i].depth);
            }
        }
        m_opened.Add(this);
    }

    void OnDisable()
    {
        m_opened.Remove(this);
    }

    /// <summary>
    /// 已打开界面的最高层级
    /// </summary>
    public static int GetTopDepth()
    {
        int top = 0;
        foreach (UIPanelControllor ctrl in m_opened)
        {
            if (ctrl != null)
            {
                top = Math.Max(top, ctrl.m_topDepth);
            }
        }
        return top;
    }

    /// <summary>
    /// 切换场景时清空
    /// </summary>
    public static void Clear()
    {
        m_opened.Clear();
    }
}
