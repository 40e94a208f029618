/*
 * Guild entry button. It is visible only while GuildMgr's show condition holds, which is rechecked
 * at startup and on level or VIP changes. A click fetches the player's guild info and opens the
 * guild hall when that reports true, or the guild entry screen otherwise.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 公会系统入口
/// </summary>
public class UIGuildButton : MonoBehaviour
{

    void Awake()
    {
        Utils.OnClick(transform, go =>
        {
            Singleton<GuildMgr>.Instance().GetSelfInfo(res =>
            {
                if (res)
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
                else
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildEntry, true);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        OnChangeState();

        Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnChangeState);
        Utils.Register(UIGameMsgType.UINotify_ChangeVipLevel, this, OnChangeState);
        //红点检查
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMessageNew, this, OnNewMessage);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildApplyNew, this, OnNewMessage);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, OnNewMessage);
    }

    void OnEnable()
    {
        OnNewMessage();
    }

    /// <summary>
    /// 状态改变判断
    /// </summary>
    /// <param name="obj"></param>
    void OnChangeState(object obj = null)
    {
        Utils.SetActive(transform, Singleton<GuildMgr>.Instance().CheckShowCondition());
    }

    void OnNewMessage(object obj = null)
    {
        //红点
        Utils.SetActive(transform.Find("New"), Singleton<GuildMgr>.Instance().HaveNewMessage || Singleton<GuildMgr>.Instance().HaveNewApply || Singleton<GuildMgr>.Instance().CheckHasAward());
    }
}
