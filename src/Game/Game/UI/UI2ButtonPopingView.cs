/*
 * Drives a two-button confirm popup. Awake looks up the cancel and ensure buttons, the message
 * label and the optional title and cancel labels under TweenRoot, and hooks both clicks with a
 * button sound. A caller picks one of the three public init methods to place the buttons, and each
 * then hands off to the shared Init. Init fills the texts from localization keys and stores both
 * callbacks. Either click hides the popup and then calls its stored callback with the popup's own
 * GameObject. Until Init has run, both callbacks are null and a click only hides the popup.
 */
using UnityEngine;
using FrameWork;

[AddComponentMenu("Game/UI2ButtonPopingView")]
public class UI2ButtonPopingView : MonoBehaviour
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

    private void Awake()
	{
		m_transform = transform;
        m_cancel = m_transform.FindChild("TweenRoot/Cancel").gameObject;
        m_ensure = m_transform.FindChild("TweenRoot/Ensure").gameObject;
        // The cancel label and title label are optional children; when they are absent, their
        // fields stay null and Init skips them.
        if (m_transform.FindChild("TweenRoot/Cancel/Label")) {
            m_cancelLabel = m_transform.FindChild("TweenRoot/Cancel/Label").GetComponent<UILabel>();
        }
        m_okLabel = m_transform.FindChild("TweenRoot/Ensure/Label").GetComponent<UILabel>();
        m_tipMsg = m_transform.FindChild("TweenRoot/TipMsg").GetComponent<UILabel>();
        if (m_transform.FindChild("TweenRoot/Sprite/Label")) {
            m_titleLabel = m_transform.FindChild("TweenRoot/Sprite/Label").GetComponent<UILabel>();
        }
		Utils.OnClick(m_cancel.transform, OnCancel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_ensure.transform, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}
    /// <summary>
    /// 一般的popingview,取消在左，确定在右
    /// </summary>
    private void OnCancel(GameObject button)
    {
        // The popup is hidden before the callback runs, so anything the callback does to this
        // GameObject happens after the hide.
        gameObject.SetActive(false);
        if (m_callBackOnCancel!=null)
        {
            m_callBackOnCancel(gameObject);
        }
    }
    /// <summary>
    /// 一般的pingview，取消在左，确定在右
    /// </summary>
    private void OnEnsure(GameObject button)
    {
        gameObject.SetActive(false);
        if (m_callBack!=null)
        {
            m_callBack(gameObject);
        }
    }

    /// <summary>
    ///取消在左，确定在右
    /// </summary>
    public void InitView(PopObj popObj)
    {
        m_cancel.transform.localPosition = new Vector3(-120, -90, 0);
        m_ensure.transform.localPosition = new Vector3(120, -90, 0);
        Init(popObj);
    }
    /// <summary>
    /// 跟客户端一般情况相反，取消按钮在右边，确定在左边
    /// </summary>
    /// <param name="popObj"></param>
    public void InitSpecialView(PopObj popObj)
    {
        m_cancel.transform.localPosition = new Vector3(120, -90, 0);
        m_ensure.transform.localPosition = new Vector3(-120, -90, 0);
        Init(popObj);
    }
    /// <summary>
    /// 说明可以只有确定按钮
    /// </summary>
    public void InitViewInpop(PopObj popObj)
    {
        // Leaves the button positions as laid out in the prefab, or as an earlier init call placed
        // them.
        Init(popObj);
    }
    private void Init(PopObj popObj)
    {
        // With no args the localized text is shown as-is; with args it is used as a format string,
        // e.g. "{0} coins" with args {50} gives "50 coins".
        if (popObj.args == null)
        {
            m_tipMsg.text = Localization.Get(popObj.TextKey);
        }
        else
        {
            m_tipMsg.text = string.Format(Localization.Get(popObj.TextKey), popObj.args);
        }
        // Empty or null button keys fall back to the literal English words rather than localized
        // text, while an empty title key falls back to the TEXT_TIP entry.
        m_okLabel.text = string.IsNullOrEmpty(popObj.okKey) ? "Ensure" : Localization.Get(popObj.okKey);
        if (m_cancelLabel != null)
        {
            m_cancelLabel.text = string.IsNullOrEmpty(popObj.cancelKey) ? "Cancel" : Localization.Get(popObj.cancelKey);
        }
        if (m_titleLabel != null)
        {
            m_titleLabel.text = string.IsNullOrEmpty(popObj.TitleKey) ? Localization.Get("TEXT_TIP") : Localization.Get(popObj.TitleKey);
        }
        m_callBack = popObj.CallBack;
        m_callBackOnCancel = popObj.CallBackOnCancel;
    }
}
