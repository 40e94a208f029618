/*
 * Wires a popup's buttons so that Cancel hides it, the details link swaps it for a sibling
 * AwardDetail panel, and ensure sends the typed code to NetMgr. Awake caches the child transforms
 * by path before Listener registers the clicks, so every named child must exist when the object
 * wakes.
 */
using UnityEngine;
using FrameWork;

public class UIADFView : MonoBehaviour {

    Transform m_tranform;
    Transform m_cancel;
    Transform m_adAward;
    Transform m_ad;
    Transform m_adTarget;
    Transform m_details;
    Transform m_oneKeyUpload;
    Transform m_adCode;
    Transform m_ensure;

	// Use this for initialization
    void Awake()
    {
        m_tranform = transform;
        m_cancel = m_tranform.FindChild("Cancel");
        m_ensure = m_tranform.FindChild("ensure");
        m_adAward = m_tranform.FindChild("ADaward");
        m_ad = m_tranform.FindChild("AD");
        m_adTarget = m_tranform.FindChild("ADTarget");
        m_details = m_tranform.FindChild("ADaward/details");
        m_adCode = m_ad.FindChild("ADcode");
        m_oneKeyUpload = m_ad.FindChild("one-clickUpload");

        Listener();
    }

    private void Listener()
    {
        UIEventListener.Get(m_cancel.gameObject).onClick = OnCancel;
        UIEventListener.Get(m_ensure.gameObject).onClick = OnEnsure;
        UIEventListener.Get(m_details.gameObject).onClick = OnDetail;
    }
    private void OnDetail(GameObject button)
    {
        // AwardDetail is looked up under this panel's parent, so both panels must share that
        // parent.
        m_tranform.parent.FindChild("AwardDetail").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    private void OnCancel(GameObject button)
    {
        gameObject.SetActive(false);
    }
    private void OnEnsure(GameObject button)
    {
        // The code is read from the ADcode input under ADTarget. The request is skipped when the
        // value is null or still equals the input's default text.
        UIInput ipt = m_adTarget.FindChild("ADcode").GetComponent<UIInput>();
        if (ipt.value != null && ipt.value != ipt.defaultText)
        {
            MonoSingleton<NetMgr>.Instance().RequestExchangeADCode(ipt.value);
        }
    }
}
