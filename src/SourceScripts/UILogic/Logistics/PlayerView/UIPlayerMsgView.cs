/*
 * A player popup whose top toggles switch between the player info and bag tabs; it closes through
 * OnBackEvent, reached either from the cancel button or from the close message.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 玩家信息
/// </summary>
public class UIPlayerMsgView : UIPopView 
{
	private Transform m_cancel;          //离开

    private UIToggle m_togglePlayer;       //玩家信息
    private UIToggle m_toggleBag;          //背包

    private void Awake() 
    {
        m_cancel = transform.FindChild("Top/cancel");

        m_togglePlayer = transform.FindChild("Top/PlayerInfo").GetComponent<UIToggle>() as UIToggle;
        m_toggleBag = transform.FindChild("Top/Bag").GetComponent<UIToggle>() as UIToggle;

        GameMgr.Instance().Register(UIGameMsgType.UINotify_Close_PlayerInfo_View, this, OnBackEvent);
        Utils.OnClick(m_cancel, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void OnOpen(int id) 
    {
        // An id of 0 selects the player tab and 1 the bag tab; any other id turns both toggles
        // off.
        m_togglePlayer.value = (0 == id);
        m_toggleBag.value = (1 == id);
    }
}
