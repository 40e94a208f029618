/*
 * Holds the month-card state sent by the server, one MonthCardInfo per card type key, and reports
 * whether any card's award is already taken. MonthCardMgr keeps the dictionary, which is filled
 * from outside through MonthDic and read by card index through the indexer; GainAward sends the
 * claim request and hands the raw response to the caller.
 */
using System;
using System.Collections.Generic;
using FrameWork;
/// <summary>
/// 客户端月卡数据结构
/// </summary>
public class MonthCardInfo
{
    public MonthCardInfo(SimpleJson.JsonObject js)
    {
        // A missing isGainAward key counts as already claimed (true), and a missing remainDays as
        // 0 days left.
        this.isGainAward = js.ContainsKey("isGainAward") ? Convert.ToBoolean(js["isGainAward"]) : true;
        this.reMainDays = js.ContainsKey("remainDays") ? Utils.TryParseInt(js["remainDays"]) : 0;

    }

    public bool isGainAward;
    public int reMainDays;
}
public class MonthCardMgr : Singleton<MonthCardMgr>
{
    public Dictionary<string, MonthCardInfo> MonthDic
    {
        get { return mDic; }
        set { mDic = value; }
    }

    private bool mIsGainAward;
    private Dictionary<string, MonthCardInfo> mDic = new Dictionary<string, MonthCardInfo>();

    private bool isGainAward = false;
    public bool IsGained
    {
        get
        {
            // True as soon as any card type present in the dictionary has its award taken; types
            // with no entry are skipped, so an empty dictionary gives false.
            bool isGained = false;
            foreach (string type in MonthCardType.types)
            {
                if (MonthCardMgr.Instance().mDic.ContainsKey(type))
                {
                    if (MonthCardMgr.Instance().MonthDic[type].isGainAward)
                    {
                        isGained = true;
                        break;
                    }
                }
            }
            // The computed value is also stored in the backing field, overwriting whatever the
            // setter last stored.
            return isGainAward = isGained;
        }
        set
        {
            isGainAward = value;
            // Setting the value also raises the welfare-status notice so that screens showing it
            // can refresh.
            Utils.Notify(UIGameMsgType.UINotify_Change_Welfare_Status, null);
        }
    }
    public MonthCardInfo this[int type]
    {
        get
        {
            // type is a position in MonthCardType.types, not a key; a card type with no entry
            // gives null.
            return mDic.ContainsKey(MonthCardType.types[type]) ? mDic[MonthCardType.types[type]] : null;
        }
    }

    /// <summary>
    /// 领取月卡奖励
    /// </summary>
    /// <param name="cardType">月卡类型</param>
    /// <param name="deleg"></param>
    public void GainAward(int cardType, UIRequestDeleg deleg = null)
    {
        Debuger.Log("cardType==="+cardType);
        SimpleJson.JsonObject json = new SimpleJson.JsonObject();
        json["cardType"] = cardType;
        MonoSingleton<Net>.Instance().Request(RequestPro.getMonthCardAward, json,
                           (data) =>
                           {
                               if (deleg != null)
                                   deleg(data);
                           });
    }
}
