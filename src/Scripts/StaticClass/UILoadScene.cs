/*
 * A loading screen view with a tip label and a progress slider, both found by child name on the
 * first SetPress. Enabling it sends the login-view popup notification with false.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 过度加载场景 
/// </summary>
public class UILoadScene : MonoBehaviour
{
    private Transform m_transform;
    private UILabel m_label;
    private UISlider m_slider;

    public float CurrentValue
    {
        get
        {
            return m_slider.value;
        }
    }

    void OnEnable()
    {
        Utils.Notify(UIGameMsgType.UINotify_Popup_Login_View, false);
    }

    private void Init()
    {
        m_transform = transform;
        m_label = m_transform.FindChild("TipText").GetComponent<UILabel>();
        m_slider = m_transform.FindChild("LoadingPress").GetComponent<UISlider>();
    }

    public void SetPress(float value, string str = null)
    {
        // The children are looked up on first use, so SetPress works without any earlier setup
        // call.
        if (null == m_label || null == m_slider)
        {
            Init();
        }
        // Without a custom string the percentage is truncated. For example, 0.456 becomes
        // (int)45.6 = 45 in the localized text.
        m_label.text = string.IsNullOrEmpty(str) ? string.Format(Localization.Get("TEXT_UILOADSCENE"), ((int)(value * 100)).ToString()) : str;
        m_slider.value = value;
    }
}
