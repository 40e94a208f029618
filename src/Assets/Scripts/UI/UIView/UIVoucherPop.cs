/*
 * Popup that shows a localized voucher message chosen by OpenType and runs an optional caller
 * action from its confirm button. Awake binds the fields and the click handler, and InitView sets
 * the text and the action. OnCloseView runs the action, hides the popup and calls the base
 * OnClose.
 */
using System;
using UnityEngine;

public class UIVoucherPop : UIPopBase 
{
    public enum OpenType
    {
        NOVICE_AWARD,
        NOVICE_LOGIN,
        OPEN_LOTTERY,
        GRADE_AWARD,
    }

    [NguiBufField(0)]private UILabel m_SpecialInfo;
    [NguiBufField(1)]private Transform m_Confirm;
    private UILabel m_ConfirmLabel;

    private OpenType m_OpenType;

    private Action m_action;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_ConfirmLabel = m_Confirm.Find("Label").GetComponent<UILabel>();

        Utils.OnClick(m_Confirm, OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Only NOVICE_AWARD uses voucherNum, to fill its format string. The other types ignore it.
    /// </summary>
    public void InitView(OpenType openType, int voucherNum = 0, Action action = null)
    {
        m_OpenType = openType;
        // Every call replaces the action, so passing null clears an action left by an earlier
        // call.
        m_action = action;

        switch (m_OpenType)
        {
            case OpenType.NOVICE_AWARD:
                m_SpecialInfo.text = string.Format(Localization.Get("TEXT_VOUCHERPOP_005"), voucherNum);
                break;
            case OpenType.NOVICE_LOGIN:
                m_SpecialInfo.text = Localization.Get("TEXT_VOUCHERPOP_006");
                break;
            case OpenType.OPEN_LOTTERY:
                m_SpecialInfo.text = Localization.Get("TEXT_VOUCHERPOP_007");
                break;
            case OpenType.GRADE_AWARD:
                m_SpecialInfo.text = Localization.Get("TEXT_VOUCHERPOP_009");
                break;
            default:
                break;
        }
    }

    private void OnCloseView(GameObject go)
    {
        if (m_action != null)
            m_action();

        gameObject.SetActive(false);
        OnClose(0);
    }
}
