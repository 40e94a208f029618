/*
 * Keeps a label showing the player's formatted money, refreshing on each change-money message and
 * whenever the object is enabled.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 刷新金钱
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UIGameMsg_Money : MonoBehaviour {

    private UILabel uilabel;

    void Awake()
    {
        uilabel = GetComponent<UILabel>();
        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, Refresh);
    }

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Updates are skipped while inactive; the call from OnEnable catches up on any change missed
    /// in the meantime.
    /// </summary>
    void Refresh(object o = null)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        uilabel.text = Utils.FormartGoldNum(Singleton<GameMgr>.Instance().Self.Money);
    }
}
