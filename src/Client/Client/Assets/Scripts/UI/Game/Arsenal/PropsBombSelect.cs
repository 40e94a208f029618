/*
 * Toggles a position tween on click: forward when the object sits at the tween's start, reverse
 * when at its end; a click mid-tween matches neither and does nothing.
 */
using UnityEngine;

public class PropsBombSelect : MonoBehaviour
{

    [NguiBufField(0)]
    TweenPosition m_tween;


    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(transform, SwitchBombSelect, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void SwitchBombSelect(GameObject go)
    {
        if (m_tween.transform.localPosition == m_tween.from)
        {
            m_tween.PlayForward();
        }
        else if (m_tween.transform.localPosition == m_tween.to)
        {
            m_tween.PlayReverse();
        }
    }
}
