/*
 * Keeps whether the player may draw the lottery and compares exchange points with tier costs. The
 * constructor starts in CanNotGet and loads every lottery template. ReGetLotteryState asks the
 * server, sets CanGet only when the result is 1, and then broadcasts the lottery message. While
 * the state is CanNotGet, CanGet returns false and both tier methods return 0.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

public class LotteryMgr : Singleton<LotteryMgr>
{
    
    /// <summary>
    /// 锁住状态是否可抽
    /// </summary>
    public LotteryState m_State;

    /// <summary>
    /// 抽奖模板数据
    /// </summary>
    public List<LotteryTemplate> m_lottery;
    /// <summary>
    /// 构造函数
    /// </summary>
    public LotteryMgr()
    {
        m_State = LotteryState.CanNotGet;
        m_lottery = TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic.GetTotalDic;
    }

    public bool CanGet
    {
        get
        {
            // Even in the CanGet state, only tier 0's cost is compared with the exchange points.
            if(m_State == LotteryState.CanNotGet)
            {
                return false;
            }
            else if (TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[0].CostItem.Num <= GameMgr.Instance().Self.ExchangePoint)
            {
                return true;
            }
            return false;
        }
    }

    public void ReGetLotteryState()
    {
        SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
        jo["id"] = 0;
        MonoSingleton<Net>.Instance().Request(RequestPro.dealLuckyDraw, jo, 
            (data)=>
            {
                dealLuckyDraw recv = new dealLuckyDraw(data);
                if (recv.result == 1)//可抽
                {
                    LotteryMgr.Instance().m_State = LotteryState.CanGet;
                }
                else
                {
                    LotteryMgr.Instance().m_State = LotteryState.CanNotGet;
                }

                GameMgr.Instance().Notify(UIGameMsgType.UINotify_Lottery_CanGet, null);
            }, false, true, string.Empty, null, 60
        );
    }

    /// <summary>
    /// 获取最近
    /// </summary>
    public int GetNearestLevelOfLottery()
    {
        if(m_State == LotteryState.CanNotGet)
        {
            return 0;
        }
        // The search starts one below the last index in invite rooms and two below it elsewhere;
        // with 5 templates outside invite rooms, it starts at 3.
        int i = m_lottery.Count - (GameMgr.Instance().RoomKindId == GameType.Inivite_Room?1:2);
        for (; i >= 0; i--)
        {
            if (TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[i].CostItem.Num <= GameMgr.Instance().Self.ExchangePoint)
            {
                // Returns the highest affordable tier plus one, unless that tier is the starting
                // index. With 5 templates outside invite rooms, points covering tier 2 return 3,
                // and points covering tier 3 also return 3.
                return i + ((i == ( m_lottery.Count - (GameMgr.Instance().RoomKindId == GameType.Inivite_Room ? 1 : 2))) ? 0 : 1);
            }
        }
        // When no tier is affordable it returns 0, the same as in the CanNotGet state.
        return 0;
    }

    /// <summary>
    /// 获取最高档次
    /// </summary>
    public int GetMaxCanGetLevelOfLottery()
    {
        if (m_State == LotteryState.CanNotGet)
        {
            return 0;
        }
        int i = m_lottery.Count - (GameMgr.Instance().RoomKindId == GameType.Inivite_Room ? 1 : 2);
        for (; i >= 0; i--)
        {
            if (TemplateMgr<LotteryTemplateMgr, LotteryTemplate>.Dic[i].CostItem.Num <= GameMgr.Instance().Self.ExchangePoint)
            {
                // Unlike GetNearestLevelOfLottery, the affordable index is returned as it is.
                return i;
            }
        }
        return 0;
    }
}
