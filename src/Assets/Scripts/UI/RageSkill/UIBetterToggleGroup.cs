/*
 * Collects every UIBetterToggle below it, inactive ones included, and sets itself as their group,
 * so selecting one toggle clears the rest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIBetterToggle 的组：子节点中的Toggle同时只有一个选中
/// </summary>
public class UIBetterToggleGroup : MonoBehaviour
{
    private List<UIBetterToggle> m_toggles = new List<UIBetterToggle>();

    void Awake()
    {
        RefreshToggle();
    }

    /// <summary>
    /// 重新收集子节点中的Toggle(子节点增减后调用)
    /// </summary>
    public void RefreshToggle()
    {
        m_toggles.Clear();
        m_toggles.AddRange(GetComponentsInChildren<UIBetterToggle>(true));
        // Toggles added after this call get no group until RefreshToggle runs again, so selecting
        // them leaves the others as they are.
        m_toggles.ForEach(t => t.m_group = this);
    }

    internal void OnSelect(UIBetterToggle toggle)
    {
        m_toggles.ForEach(t =>
        {
            // Skips the caller and any toggle already unselected. Setting UNSELECT does not call
            // OnSelect, so there is no recursion.
            if (t != toggle && t.state == EN_BETTER_TOGGLE_STATE.SELECT)
                t.state = EN_BETTER_TOGGLE_STATE.UNSELECT;
        });
    }

    public void UnSelectAll()
    {
        // Every toggle goes through the setter, so each Sprite child is hidden as well.
        m_toggles.ForEach(t => t.state = EN_BETTER_TOGGLE_STATE.UNSELECT);
    }

    /// <summary>
    /// 选中的Toggle的序号，没有选中时返回int.MaxValue
    /// </summary>
    public int GetSelectIndex()
    {
        // Gives the first selected index in the list that RefreshToggle built.
        int index = m_toggles.FindIndex(t => t.state == EN_BETTER_TOGGLE_STATE.SELECT);
        return index < 0 ? int.MaxValue : index;
    }
}
