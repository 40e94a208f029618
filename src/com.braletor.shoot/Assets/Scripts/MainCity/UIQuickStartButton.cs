/*
 * Quick-start button that attaches NGUI's click listener directly and broadcasts the room
 * quick-start message with true.
 */
using FrameWork;
using UnityEngine;


/// <summary>
/// 快速体验按钮
/// </summary>
public class UIQuickStartButton : MonoBehaviour {

    void Awake()
    {
        UIEventListener.Get(transform.gameObject).onClick = OnQuickStart;
    }

    void OnQuickStart(GameObject button)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Room_Quickstart, true);
    }
}
