/*
 * Red dot for the offers button. CheckState reports a pending offer in this priority order: the
 * sign-up activity rounds, a message flag or lucky packet, a puzzle award not yet viewed, then
 * finished achievement or daily missions. ChangeState applies the result on enable, on refresh
 * messages, and when the puzzle view reports opening. The puzzle message latches HasOpenUIPuzzle,
 * so from then on a puzzle award alone no longer lights the dot.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 优惠活动
/// </summary>
public class UIFreeCoin : MonoBehaviour 
{
    Transform news;

    bool HasPoint;//是否有红点

    bool HasOpenUIPuzzle;  //是否打开了UIPuzzle界面

    void Awake()
    {
        HasOpenUIPuzzle = false;
        news = transform.FindChild("Button/new");
        Utils.Register(UIGameMsgType.UINotify_Refresh_FreeIconButton, this, ChangeState);

        Utils.Register(UIGameMsgType.UINotify_IsOpenUIPuzzle, this, (go) =>
        {
            HasOpenUIPuzzle = true;
            ChangeState();
        });
    }

    void ChangeState(object obj = null)
    {
        Utils.SetActive(news, CheckState(obj));
    }

    bool CheckState(object obj = null)
    {
        // Round allowance: 2 for any VIP above 0, otherwise 1. E.g. VIP 0 with UserPanTimes 1
        // gives 0 < 1, so the dot shows; UserPanTimes 2 does not.
        int vip = Singleton<GameMgr>.Instance().Self.VIP > 0 ? 2 : 1;

        //封测活动
        if (Singleton<GameMgr>.Instance().Self.UserPanTimes > 0 && Singleton<GameMgr>.Instance().Self.UserPanTimes - 1 < vip)
        {
            return true;
        }
        else
        {
            // A non-null payload is cast to bool and replaces the lucky packet check: true lights
            // the dot, and false falls through to the puzzle and mission checks.
            if (obj != null)
            {
                if ((bool)obj)
                {
                    return true;
                }
            }
            else if (Singleton<LuckyPaketMgr>.Instance().HasPacket)
            {
                return true;
            }
        }
        
        //拼图
        if (Singleton<GameMgr>.Instance().Self.Level > 4 && Singleton<PuzzleMgr>.Instance().CheckCanGetAwardID() > 0 && !HasOpenUIPuzzle)
        {
            return true;
        }
        //任务
        if (Singleton<MissionMgr>.Instance().GetFinishedMissionNum(MissionType.ACHIEVE_MISSION, MissionType.DAILY_MISSION) > 0)
        {
            return true;
        }
        return false;
    }

    void OnEnable()
    {
        HasPoint = false;
        ChangeState();
    }
}
