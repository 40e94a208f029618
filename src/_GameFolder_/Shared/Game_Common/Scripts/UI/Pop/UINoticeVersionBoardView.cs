/*
 * Board for notices and version updates. Awake caches the frame parts and wires both buttons once.
 * InitView then supplies the text, the download link and an optional continue action. Because the
 * class derives from UIPopView, enabling it counts it as an open pop and registers its back-key
 * handler, and the frame's scale tween replays on every enable. In forced-update mode the continue
 * button is hidden, which leaves download as the only button.
 */
using System;
using UnityEngine;
using FrameWork;

/// <summary>
/// 公告和版本通用弹框.
/// </summary>
public class UINoticeVersionBoardView : UIPopView
{
    private UILabel m_content;
    private Transform m_continueBt;
    private Transform m_downloadBt;
    private TweenScale m_ts;

    private string m_updateLink;
    private Action m_continueGameAction;

    private void Awake()
    {
        m_content = transform.Find("Frame/ScrollView/Content").GetComponent<UILabel>();
        m_continueBt = transform.Find("Frame/ContinueBt");
        m_downloadBt = transform.Find("Frame/DownloadBt");
        m_ts = transform.Find("Frame").GetComponent<TweenScale>();
        UIListener();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_ts.PlayForward();
    }

    void UIListener()
    {
        Utils.OnClick(m_continueBt, (GameObject o) =>
        {
            // The continue action runs before the board hides, so it sees the board still active.
            if (m_continueGameAction != null)
                m_continueGameAction();
            this.gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_downloadBt, (GameObject o) =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Open_Url, m_updateLink);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

    }

    /// <summary>
    /// 初始化更新信息
    /// </summary>
    /// <param name="content">公告正文.</param>
    /// <param name="isForceUpdate">强制更新.</param>
    public void InitView(string content, bool isForceUpdate = false,
        string updataLink = "https://www.baidu.com", System.Action action = null)
    {
        m_content.text = content;
        m_updateLink = updataLink;
        if (isForceUpdate)
        {
            m_continueBt.gameObject.SetActive(false);
            // The download button takes the title's x so it lines up with the title; its y is left
            // as it was.
            Vector3 downPos = m_downloadBt.localPosition;
            downPos.x = transform.Find("Frame/Title").localPosition.x;
            m_downloadBt.localPosition = downPos;
        }
        m_continueGameAction = action;
    }
}
