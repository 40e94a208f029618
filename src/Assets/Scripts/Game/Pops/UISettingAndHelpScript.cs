/*
 * Sets up the settings-and-help popup. Awake caches the cancel button, the version label and the
 * contact label, and fills their text from FrameWork.Define. It then wires the cancel click to
 * OnBackEvent and applies the visibility switches. Both labels are hidden while
 * VersionSwitch.OpenAppraisal is set.
 */
using UnityEngine;  

public class UISettingAndHelpScript : UIPopView
{
    private Transform m_cancel;
    private UILabel m_versionNum;
    private UILabel m_contactLabel;

    void Awake()
    {
        m_cancel = this.transform.FindChild("Frame/Cancel");
		m_versionNum = this.transform.FindChild("Frame/versionNum").GetComponent<UILabel>();
        m_contactLabel = this.transform.FindChild("Help/Contact/BaseContact").GetComponent<UILabel>();
        InitContact();
        InitFrame();
        Listener();
        OnChangeStatus();
    }

    private void Listener()
    {
		UIEventListener.Get(m_cancel.gameObject).onClick = OnBackEvent;
    }

    private void InitFrame()
    {
        m_versionNum.text = FrameWork.Define.VERSION;
        Utils.SetActive(m_versionNum, !Singleton<VersionSwitch>.Instance().OpenAppraisal);
    }

    private void InitContact()
    {
        m_contactLabel.text = FrameWork.Define.EXTENDINFO;
    }
    private void OnChangeStatus()
    {
        // The contact label shows only when both conditions hold: appraisal mode is off and the
        // server switch allows the service call.
        m_contactLabel.gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal && Singleton<ServerSwitch>.Instance().ShowServiceCall);
    }
}  
