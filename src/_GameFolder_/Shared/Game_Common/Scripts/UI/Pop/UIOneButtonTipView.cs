/*
 * Single-button message pop. Awake caches the title, the message and the ensure button and hooks
 * the button once. InitView fills them from a PopObj and stores its callback. Pressing ensure runs
 * that callback, then UIPopBase.OnClose hides the pop and lets the next queued pop run.
 */
using UnityEngine;

public class UIOneButtonTipView : UIPopBase 
{
    private Transform m_transform;
    private GameObject m_ensure;
    private UILabel m_tipMsg;
    private UILabel m_title;

    private NotifyCallBack m_callBack;
	
	void Awake()
	{
		m_transform = transform;
        m_title = transform.Find("Frame/Sprite/Label").GetComponent<UILabel>();
        m_ensure = m_transform.FindChild("Frame/ensure").gameObject;
        m_tipMsg = m_transform.FindChild("Frame/TipText").GetComponent<UILabel>();

        Utils.OnClick(m_ensure.transform, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnsure(GameObject button)
    {
        if (m_callBack != null)
            m_callBack(this.gameObject);
        OnClose();
    }

    /// <summary>
    /// 初始化弹框信息
    /// </summary>
    public void InitView(PopObj popObj)
    {
        // Only a null args array skips formatting; an empty array still goes through
        // string.Format.
        if (popObj.args == null)
        {
            m_tipMsg.text = Localization.Get(popObj.TextKey);
        }
        else
        {
            m_tipMsg.text = string.Format(Localization.Get(popObj.TextKey), popObj.args);
        }
        // An empty TitleKey shows the text TEXT_TIP as is, without a Localization lookup.
        m_title.text = string.IsNullOrEmpty(popObj.TitleKey) ? "TEXT_TIP" : Localization.Get(popObj.TitleKey);
        m_callBack = popObj.CallBack;
    }
}
