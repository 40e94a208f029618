/*
 * Left month-card button whose 'new' mark mirrors MonthCardMgr.IsGained. The mark is set on load
 * and refreshed on recharge-success and welfare-status messages while the button is active in the
 * hierarchy.
 */
using UnityEngine;
using FrameWork;
/// <summary>
/// 左侧按钮：月卡
/// 8.	主界面左侧按钮：整体规范为配置按钮+开启和关闭部分
/// </summary>
public class UIMonthCardButton : UIOpenHelper
{
    Transform mNew;

    protected override void Onload()
    {
        mNew = transform.FindChild("new");
        Utils.SetActive(mNew, Singleton<MonthCardMgr>.Instance().IsGained);

        Utils.Register(FrameWork.UIGameMsgType.UINotify_Recharge_Sucess, this, ChangeMontCardInfo);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Welfare_Status, this, ChangeMontCardInfo);
    }

    void ChangeMontCardInfo(object obj)
    {
        // Messages that arrive while the button is hidden are ignored; only load and later
        // messages set the mark.
        if (!this.gameObject.activeInHierarchy)
            return;

        Utils.SetActive(mNew, Singleton<MonthCardMgr>.Instance().IsGained);
    }
}
