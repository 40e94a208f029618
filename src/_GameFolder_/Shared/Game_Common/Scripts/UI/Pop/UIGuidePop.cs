/*
 * Guide arrow with a text box. Awake also finds the Info/Label child, and SetInfo localizes the
 * text key before placing the arrow as the base class does.
 */
using UnityEngine;

/// <summary>
/// 带文字说明的引导箭头
/// </summary>
public class UIGuidePop : UIGuideOnlyArrow
{
    private UILabel m_info;

    protected override void Awake()
    {
        base.Awake();
        m_info = transform.FindChild("Info/Label").GetComponent<UILabel>();
    }

    public void SetInfo(Transform tf, string info, float moveSpace, EN_POS pos, float times)
    {
        m_info.text = Localization.Get(info);
        SetInfo(tf, moveSpace, pos, times);
    }
}
