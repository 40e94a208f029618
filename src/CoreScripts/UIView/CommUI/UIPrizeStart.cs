/*
 * Shows a popup saying a room is open, with the room name formatted into the localized
 * TEXT_ROOM_OPEN text. Awake wires the Ensure and Cancel buttons, which both just hide the popup.
 * InitMsg relies on the TipMsg label cached in Awake, so it must be called after Awake has run.
 */
using System;

using Holoville.HOTween;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 开始匹配界面
/// </summary>
[AddComponentMenu("AwardRoom/UITipMatchStart")]
public class UITipMatchStart : UIPopView
{
    #region 成员变量

    private Transform m_transform;
    private Transform m_content;
    
    public Transform m_reStarGame;

    int m_roomID;

    #endregion

    private void Awake()
    {
        this.m_transform = this.transform;
        Transform ensure = m_transform.FindChild("bg/Ensure");
        UIEventListener.Get(ensure.gameObject).onClick = OnYes;
        Transform cancel = m_transform.FindChild("bg/Cancel");
        UIEventListener.Get(cancel.gameObject).onClick = OnClose;
        this.m_content = this.m_transform.FindChild("bg/TipMsg");
    }

    void Start()
    {
        
    }

    public void InitMsg(int roomId, string RoomName)
    {
        m_roomID = roomId;
        m_content.GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_ROOM_OPEN"), RoomName);
    }

    private void OnYes(GameObject obj)
    {
        m_transform.gameObject.SetActive(false);
    }

    private void OnClose(GameObject button)
    {
        m_transform.gameObject.SetActive(false);
    }
}
