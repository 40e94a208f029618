/*
 * Shows a bomb-prop warning. InitView restarts the slide and flash tweens from their beginnings
 * and sets the name label to localized text chosen by prop type.
 */
using UnityEngine;
using FrameWork;

public class PropsHeDan : MonoBehaviour
{
    [NguiBufField(0)]
    TweenPosition m_tpWarn;
    [NguiBufField(1)]
    TweenAlpha m_taFlash;

    [NguiBufField(2)]
    UILabel m_labName;
    void Awake()
    {
        // The NguiBufField-tagged fields are assigned only through this call, so InitView must
        // follow Awake.
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }
    public void InitView(PropType propType)
    {
        m_tpWarn.ResetToBeginning();
        m_tpWarn.PlayForward();

        m_taFlash.ResetToBeginning();
        m_taFlash.PlayForward();

        // This key is used for every prop type except Torpedo and Nuclear_Bomb.
        string strName = "TEXT_BOMB_02";
        switch (propType)
        {
            case PropType.Torpedo:
                strName = "TEXT_BOMB_05";
                break;
            case PropType.Nuclear_Bomb:
                strName = "TEXT_BOMB_06";
                break;
        }
        m_labName.text = Localization.Get(strName);
    }
}
