/*
 * Lets the user pick a channel before entering a server. Each button writes a channel ID into
 * SDKManager, runs the callback given to Init, and hides the popup. Fields are filled by NguiBuf
 * from their index attributes in Awake. A toggle saves the debug setting, and that setting is
 * reset to off each time the popup is shown.
 */
using System;
using UnityEngine;
using FrameWork;

public class UIChannelInput : UIPopView
{
    [NguiBufField((int)(0))] Transform   m_btnEnterDev;
    [NguiBufField((int)(1))] Transform   m_btnEnterQA;
    [NguiBufField((int)(2))] UIToggle    m_toggleOpenNguiDebug;            //开启NGUI控制台


    //=================================================================================================================
    private Action m_action;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // The dev button writes ChannelID 1 and the QA button writes ChannelID 0.
        Utils.OnClick(m_btnEnterDev, go =>
        {
            OnEnterServer(1);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_btnEnterQA, go =>
        {
            OnEnterServer(0);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(this.m_toggleOpenNguiDebug.transform, this.OpenNguiDebug, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OpenNguiDebug(GameObject go = null)
    {
        Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.debug, this.m_toggleOpenNguiDebug.value);
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        // Resetting both the toggle and the saved value keeps them in step, so each showing starts
        // with debug off.
        m_toggleOpenNguiDebug.value = false;
        Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.debug, false);

    }

    /// <summary>
    /// 设置回调
    /// </summary>
    public void Init(Action action)
    {
        m_action = action;
    }

    private void OnEnterServer(int id)
    {
        MonoSingleton<SDKManager>.Instance().ChannelID = id;

        // Init may never have been called; with no callback the popup still stores the ID and
        // hides.
        if (m_action != null) 
            m_action();
        
        gameObject.SetActive(false);
    }
}
