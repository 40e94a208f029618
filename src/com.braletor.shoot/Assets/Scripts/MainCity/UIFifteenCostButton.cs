/*
 * Bottom 15-cost draw button: a click broadcasts the switch message that opens the draw view, but
 * Awake hides the button itself, so it only shows if something else activates it.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 主界面下方15鲜血抽取按钮
/// </summary>
public class UIFifteenCostButton : MonoBehaviour {

    UIEventListener.VoidDelegate m_eventHandler = (go) =>
    {
        //打开15鲜血抽取界面
        Utils.Notify(UIGameMsgType.UINotify_Switch_FifteenFreeCost, true);
    }; 
    #region mono
    void Awake()
    {
         Utils.OnClick(this.transform, m_eventHandler, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
         Utils.SetActive(this.transform, false);
         
    }
    #endregion
}
