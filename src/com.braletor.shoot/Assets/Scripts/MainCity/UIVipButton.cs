/*
 * VIP button whose click opens the VIP show view and then asks RechargeCommonApi to check the VIP
 * state.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// VIP按钮
/// </summary>
public class UIVipButton : MonoBehaviour 
{
    Transform m_transform;

    Transform m_label;

    bool  m_isMainView;

    #region mono
    void Awake()
    {
        m_transform = transform;
        OnListener();
        m_isMainView = true;
    }

    #endregion
    /// <summary>
    /// 监听
    /// </summary>
    void OnListener()
    {
        Utils.OnClick(m_transform, OnOpenVipView,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
    /// <summary>
    /// 点击VIP事件
    /// </summary>
    void OnOpenVipView(GameObject obj)
    {
        // The view is created before the VIP check runs.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIVIPSHOWVIEW);
        MonoSingleton<RechargeCommonApi>.Instance().CheckVip();
    }
}
