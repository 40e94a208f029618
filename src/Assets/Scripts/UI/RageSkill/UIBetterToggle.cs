/*
 * The state setter does the work. Selecting asks the group to clear the other toggles, and then
 * the child named Sprite is shown or hidden. Unselecting never notifies the group, so the group's
 * own unselect calls do not loop back.
 */
using UnityEngine;

/// <summary>
/// 可由代码设置状态的Toggle：点击选中自己，同组(UIBetterToggleGroup)的其他Toggle取消选中，
/// 选中时显示子节点Sprite
/// </summary>
public class UIBetterToggle : MonoBehaviour
{
    internal UIBetterToggleGroup m_group;

    private EN_BETTER_TOGGLE_STATE m_state = EN_BETTER_TOGGLE_STATE.UNSELECT;

    public EN_BETTER_TOGGLE_STATE state
    {
        get { return m_state; }
        set
        {
            m_state = value;
            if (m_state == EN_BETTER_TOGGLE_STATE.SELECT && m_group != null)
                m_group.OnSelect(this);
            Transform select = transform.FindChild("Sprite");
            if (select != null)
                select.gameObject.SetActive(m_state == EN_BETTER_TOGGLE_STATE.SELECT);
        }
    }

    void OnClick()
    {
        state = EN_BETTER_TOGGLE_STATE.SELECT;
    }
}
