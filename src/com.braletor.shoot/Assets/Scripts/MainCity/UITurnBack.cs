/*
 * Back button that returns to the main view. A click or a back-to-main message tweens the main
 * view, requests the return from the server, closes whichever room list is showing, and then hides
 * the button. The message path reactivates the button first so that the same handler runs even
 * from a hidden state.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 返回
/// </summary>
[AddComponentMenu("Game/UITurnBack")]
public class UITurnBack : MonoBehaviour 
{

    #region mono
    void Awake()
    {
        Utils.OnClick(transform, OnTurnBack, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Back_To_Main, this, OnBack);
    }

    void OnBack(object obj)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }
            OnTurnBack(null);
    }

    void OnTurnBack(GameObject button)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen,false);
        MonoSingleton<NetMgr>.Instance().RequestBackToMain();

        // Only the first list found showing, in this order, is closed: prize rooms, then regular
        // rooms, then boss rooms.
        if (MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.AWARDSELECTROOM))
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_PrizeRoomList, null);
        }
        else if (MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.REGULARROOMLIST))
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_RegularRoomList, null);
        }
        else if (MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.BOSSSELECTROOM))
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_BossRoomList, null);
        }
        // The button hides itself after each return, including on the message path that just
        // activated it.
        this.gameObject.SetActive(false);
        
    }

	#endregion
}
