/*
 * Two-button confirm pop configured from a PopObj. The message is localized and formatted with
 * args when present, the button and title labels fall back to literal text, and both callbacks are
 * stored. The three public entry points differ only in where the buttons are placed.
 */
using UnityEngine;

public class UIRoomUnlockPop : UIPopBase
{
    private Transform m_transform;
    private GameObject m_cancel;
    private GameObject m_ensure;
    private UILabel m_tipMsg;

    private NotifyCallBack m_callBack;
    private NotifyCallBack m_callBackOnCancel;
    private UILabel m_okLabel;
    private UILabel m_cancelLabel;
    private UILabel m_titleLabel;

    void Awake()
    {
        m_transform = transform;
        // Cancel and Ensure buttons, the Ensure label and the tip message must exist. The cancel
        // label and the title are optional.
        m_cancel = m_transform.FindChild("TweenRoot/Cancel").gameObject;
        m_ensure = m_transform.FindChild("TweenRoot/Ensure").gameObject;
        if (m_transform.FindChild("TweenRoot/Cancel/Label"))
        {
            m_cancelLabel = m_transform.FindChild("TweenRoot/Cancel/Label").GetComponent<UILabel>();
        }
        m_okLabel = m_transform.FindChild("TweenRoot/Ensure/Label").GetComponent<UILabel>();
        m_tipMsg = m_transform.FindChild("TweenRoot/TipMsg").GetComponent<UILabel>();
        if (m_transform.FindChild("TweenRoot/Sprite/Label"))
        {
            m_titleLabel = m_transform.FindChild("TweenRoot/Sprite/Label").GetComponent<UILabel>();
        }
        
		Utils.OnClick(m_cancel.transform, OnCancel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_ensure.transform, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Hides and closes first, then passes this pop's GameObject to the cancel callback, if any.
    /// </summary>
    private void OnCancel(GameObject button)
    {
        gameObject.SetActive(false);
        OnClose(0f);

        if (m_callBackOnCancel != null)
        {
            m_callBackOnCancel(gameObject);
        }
    }

	/// <summary>
	/// ClearAction runs only when a confirm callback exists, and always before that callback.
	/// </summary>
	private void OnEnsure(GameObject button)
	{
        gameObject.SetActive(false);
        OnClose(0f);
        if (m_callBack != null)
        {
            ClearAction();
            m_callBack(gameObject);
        }
	}

    public void InitView(PopObj popObj)
    {
        // Cancel on the left, Ensure on the right, both at y -90. InitSpecialView swaps the two
        // sides.
        m_cancel.transform.localPosition = new Vector3(-120f, -90f, 0f);
        m_ensure.transform.localPosition = new Vector3(120f, -90f, 0f);
        Init(popObj);
    }

    public void InitSpecialView(PopObj popObj)
    {
        m_cancel.transform.localPosition = new Vector3(120f, -90f, 0f);
        m_ensure.transform.localPosition = new Vector3(-120f, -90f, 0f);
        Init(popObj);
    }

    /// <summary>
    /// Keeps whatever button positions are already set.
    /// </summary>
    public void InitViewInpop(PopObj popObj)
    {
        Init(popObj);
    }

    private void Init(PopObj popObj)
    {
        if (popObj.args == null)
        {
            m_tipMsg.text = Localization.Get(popObj.TextKey);
        }
        else
        {
            m_tipMsg.text = string.Format(Localization.Get(popObj.TextKey), popObj.args);
        }
        // Empty keys show the literals "Ensure", "Cancel" and "TEXT_TIP" as they are, without
        // localization.
        m_okLabel.text = string.IsNullOrEmpty(popObj.okKey) ? "Ensure" : Localization.Get(popObj.okKey);
        if (m_cancelLabel != null)
        {
            m_cancelLabel.text = string.IsNullOrEmpty(popObj.cancelKey) ? "Cancel" : Localization.Get(popObj.cancelKey);
        }
        if (m_titleLabel != null)
        {
            m_titleLabel.text = string.IsNullOrEmpty(popObj.TitleKey) ? "TEXT_TIP" : Localization.Get(popObj.TitleKey);
        }
        // Both callbacks are overwritten on every Init, so a reused pop never keeps an earlier
        // callback.
        m_callBack = popObj.CallBack;
        m_callBackOnCancel = popObj.CallBackOnCancel;
    }
}
