/*
 * Guide arrow that sits beside a target transform and points at it. SetInfo places it at an offset
 * on one side and rotates the Arrow child. LateUpdate follows the target every frame, and Close
 * hides the object when the target is gone or inactive or the time runs out.
 */
using UnityEngine;

/// <summary>
/// 引导箭头：放在目标旁边指向目标，目标隐藏或时间到后关闭
/// </summary>
public class UIGuideOnlyArrow : MonoBehaviour
{
    private Transform m_arrow;
    private Transform m_target;
    private Vector3 m_offset;

    protected virtual void Awake()
    {
        m_arrow = transform.FindChild("Arrow");
    }

    /// <param name="tf">指向的目标</param>
    /// <param name="moveSpace">与目标的距离</param>
    /// <param name="pos">在目标的哪一边，NONE时按目标在屏幕的上下半边决定</param>
    /// <param name="times">显示秒数</param>
    public void SetInfo(Transform tf, float moveSpace, EN_POS pos, float times)
    {
        m_target = tf;
        transform.position = tf.position;
        if (pos == EN_POS.NONE)
        {
            // With NONE, a local y below 0 puts the arrow above the target, and any other y puts
            // it below.
            pos = transform.localPosition.y < 0 ? EN_POS.TOP : EN_POS.BOTTOM;
        }
        switch (pos)
        {
            case EN_POS.TOP:
                m_offset = Vector3.up * moveSpace;
                m_arrow.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case EN_POS.BOTTOM:
                m_offset = Vector3.down * moveSpace;
                m_arrow.localEulerAngles = Vector3.zero;
                break;
            case EN_POS.LEFT:
                m_offset = Vector3.left * moveSpace;
                m_arrow.localEulerAngles = new Vector3(0, 0, -90);
                break;
            default:
                m_offset = Vector3.right * moveSpace;
                m_arrow.localEulerAngles = new Vector3(0, 0, 90);
                break;
        }
        // The offset is added in local space, so moveSpace is measured in the parent's units.
        transform.localPosition += m_offset;

        CancelInvoke("Close");
        Invoke("Close", times);
    }

    void LateUpdate()
    {
        if (m_target == null || !m_target.gameObject.activeInHierarchy)
        {
            Close();
            return;
        }
        transform.position = m_target.position;
        // Re-applies the same offset each frame so the arrow stays on its side as the target
        // moves.
        transform.localPosition += m_offset;
    }

    private void Close()
    {
        CancelInvoke("Close");
        m_target = null;
        gameObject.SetActive(false);
    }
}
