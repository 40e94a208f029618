using UnityEngine;
using FrameWork;
/// <summary>
/// Drives the hall entry button for the prize wheel. The button is hidden when UserPanTimes is 0. A
/// click broadcasts a request to open the wheel view. A "new" marker tracks whether spins remain,
/// and it is rechecked whenever the wheel sends its refresh message.
/// </summary>
public class UITurnTableButton : MonoBehaviour {

    Transform news;

    #region MonoBehaviour
    // Use this for initialization
    void Awake() {
        news = transform.FindChild("New");
        this.gameObject.SetActive(Singleton<GameMgr>.Instance().Self.UserPanTimes != 0);
        Utils.OnClick(this.transform, OpenTurnTableView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        ChangeState(null);
        Utils.Register(UIGameMsgType.UINotify_Refresh_TurnTableButton, this, ChangeState);
    }

    #endregion

    #region Logic
    /// <summary>
    ///开启转盘界面
    /// </summary>
    void OpenTurnTableView(object obj) {
        Utils.Notify(UIGameMsgType.UINotify_Open_TurnTable_View);
    }

    /// <summary>
    /// 转盘可用状态
    /// </summary>
    void ChangeState(object obj) {
        int t = 1;
        if (Singleton<GameMgr>.Instance().Self.VIP > 0) {
            t = 2;
        }
        // Uses the same rule as the wheel: the marker shows while spins used are fewer than the
        // allowance. A non-VIP player with UserPanTimes 1 sees it, because 0 < 1, but not with
        // UserPanTimes 2.
        Utils.SetActive(news, Singleton<GameMgr>.Instance().Self.UserPanTimes > 0 && Singleton<GameMgr>.Instance().Self.UserPanTimes - 1 < t);
        // Passes the change on so the free-icon button can refresh as well.
        Utils.Notify(UIGameMsgType.UINotify_Refresh_FreeIconButton);
    }
    #endregion
}
