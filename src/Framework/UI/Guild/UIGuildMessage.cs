/*
 * Collapsible guild message panel: a TweenPosition slides it between its from and to positions.
 * Messages from GuildMgr.MessageQueue are cloned from template objects into the scroll view and
 * stacked by hand from the top. OnEnable clears everything and replays the whole queue, and while
 * the panel is active new messages arrive through the UINotify_Update_GuildMessage notification. A
 * time header goes before a message when it is the first one or when the gap from the previous
 * message is more than 900 by Utils.DataDiff. m_count tracks shown messages, so the oldest entry
 * is removed once the queue holds fewer.
 */
using System;
using FrameWork;
using UnityEngine;

public class UIGuildMessage : MonoBehaviour {
    [NguiBufField(0)]private Transform m_btnShow;
    [NguiBufField(1)]private TweenPosition m_tween;
    [NguiBufField(2)]private Transform m_btnHide;
    [NguiBufField(3)]private UIScrollView m_scrollview;
    [NguiBufField(4)]private Transform m_new;
    [NguiBufField(5)]private Transform m_tfSystemTime;
    [NguiBufField(6)]private Transform m_tfInviteMessage;
    [NguiBufField(7)]private Transform m_tfSystemMessage;
    [NguiBufField(8)]private Transform m_tfExchangeMessage;

    /// <summary>
    /// Visible height of the scroll view's panel, read in InitViewAndParams.
    /// </summary>
    float m_heightScrollView;
    /// <summary>
    /// Summed height of every item placed so far, used as the next item's offset from the top.
    /// </summary>
    float m_heightTotal;
    int m_count;//防止断线重连后重复刷数据
    /// <summary>
    /// DateTime.MinValue means no message has been shown yet, which forces a time header.
    /// </summary>
    DateTime m_lastMessageTime;

    void Awake () {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_btnShow, SwitchMessage, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnHide, SwitchMessage, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMessageNew, this, OnUpdateMessageNew);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMessage,this , OnNewMessage);
    }

    void OnEnable() {
        InitViewAndParams();
        if (m_tween.transform.localPosition == m_tween.to)
            m_tween.PlayReverse();
        // Iterates the array that ToArray returns rather than the queue itself.
        foreach (var message in GuildMgr.Instance().MessageQueue.ToArray()) {
            AddMessageItem(message);
        }
    }

    void InitViewAndParams() {
        m_count = 0;
        m_heightTotal = 0;
        Utils.DestoryAllChild(m_scrollview.transform);
        m_lastMessageTime = DateTime.MinValue;
        m_heightScrollView = m_scrollview.GetComponent<UIPanel>().GetViewSize().y;
        // Starts the panel at the tween's from position, where a click in SwitchMessage plays the
        // tween forward.
        m_tween.transform.localPosition = m_tween.from;
        OnUpdateMessageNew();
    }

    void SwitchMessage(GameObject go) {
        Utils.SetActive(m_new, false);
        GuildMgr.Instance().HaveNewMessage = false;
        // The tween only toggles when it rests at one of its ends; a click during the animation
        // just clears the new marker.
        if (m_tween.transform.localPosition == m_tween.from)
            m_tween.PlayForward();
        else if(m_tween.transform.localPosition == m_tween.to)
            m_tween.PlayReverse();
    }

    void OnUpdateMessageNew(object obj = null) {
        Utils.SetActive(m_new, GuildMgr.Instance().HaveNewMessage);
    }

    void OnNewMessage(object obj) {
        if (!gameObject.activeInHierarchy) return;  // OnEnable lists the queue again
        // When the panel sits at the to position the message is in view, so the unread flag is
        // cleared.
        if (m_tween.transform.localPosition == m_tween.to)
            GuildMgr.Instance().HaveNewMessage = false;
        AddMessageItem((GuildMessage)obj);
    }

    void AddMessageItem(GuildMessage msg) {
        AddSystemTime(msg);
        // A category other than these three gets only the time-header check and is not counted in
        // m_count.
        switch (msg.Category) {
            case GuildMessage.Categorys.InviteRoom:
                AddInivteMessage(msg);
                break;
            case GuildMessage.Categorys.SystemMsg:
                AddSystemMessage(msg);
                break;
            case GuildMessage.Categorys.Exchange:
                AddExchangeMessage(msg);
                break;
        }
        // Each added message raises m_count. If the manager's queue now holds fewer, the first
        // child is destroyed, plus the one after it when the first is a time header. Example: with
        // 20 shown and a queue that stays at 20 after a new message, m_count reaches 21, drops
        // back to 20, and the oldest row goes.
        if (GuildMgr.Instance().MessageQueue.Count < m_count) {
            m_count=GuildMgr.Instance().MessageQueue.Count;
            GameObject Item=m_scrollview.transform.GetChild(0).gameObject;
            bool isTime=Item.name.Equals("SystemTime");
            if(isTime){
                GameObject Child=m_scrollview.transform.GetChild(1).gameObject;
                GameObject.Destroy(Item);
                GameObject.Destroy(Child);
            }else{
                GameObject.Destroy(Item);
            }
        }
    }

    void AddSystemTime(GuildMessage msg) {
        if (m_lastMessageTime == DateTime.MinValue 
            || Utils.DataDiff(m_lastMessageTime, msg.SystemTime) > 900) {
            Transform tf = Utils.Clone(m_tfSystemTime, m_scrollview.transform, Vector3.zero);
            // The fixed name lets AddMessageItem recognise a header when trimming.
            tf.name = "SystemTime";
            tf.FindChild("Content").GetComponent<UILabel>().text = Utils.FormatSystemTime(msg.SystemTime);
            ResetMessagePosition(tf);
        }
        m_lastMessageTime = msg.SystemTime;
    }

    void AddSystemMessage(GuildMessage msg) {
        Transform tfItem = Utils.Clone(m_tfSystemMessage, m_scrollview.transform, Vector3.zero);
        tfItem.FindChild("Content").GetComponent<UILabel>().text = msg.Content;
        ResetMessagePosition(tfItem);
        m_count+=1;
    }

    void AddInivteMessage(GuildMessage msg) {    
            
        Transform tf = Utils.Clone(m_tfInviteMessage, m_scrollview.transform, Vector3.zero);
        tf.GetComponent<UIGuildInviteMessage>().InitView(msg);
        ResetMessagePosition(tf);
        m_count+=1;
    }

    void AddExchangeMessage(GuildMessage msg){
        Transform tf=Utils.Clone(m_tfExchangeMessage, m_scrollview.transform, Vector3.zero);
        tf.GetComponent<UIGuildExchangeMessage>().InitView(msg);
        ResetMessagePosition(tf);
        m_count+=1;
    }

    void ResetMessagePosition(Transform item) {
        int height = item.GetComponent<UIWidget>().height;
        // Centres each item below the ones already placed. Example: with a view height of 400, a
        // first item 60 tall gets y = 200 - (30 + 0) = 170, and a second item 40 tall gets y = 200
        // - (20 + 60) = 120; height/2 is integer division.
        item.localPosition = new Vector3(0, m_heightScrollView/2 - (height/2+m_heightTotal), 0);
        m_heightTotal += height;
        // Once the content is taller than the view, the scroll view is reset to its start.
        if (m_heightTotal > m_heightScrollView) 
            m_scrollview.ResetPosition();
    }


}
