/*
 * Drives the invite room flow on the client: checking for or buying a voucher, creating or finding
 * the player's room, joining by code, tracking the room's remaining time, and turning the fish
 * score and server ranking into level and prize shares. Requests go through Net.Request, and the
 * callbacks store results on this singleton (InviteCode, TabelId, GameFrameId) and switch the
 * create page via UI notifications. CheckRoomVoucher leads either to ExchangeVoucher, which
 * creates the room after a successful purchase, or to the confirmation in AskForCreateRoom; both
 * end in OnRequestCreateRoom. TotalFishScore feeds OnCalculation, and OnRequestRankData splits the
 * TotalAwardAmount it computes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ranking row: percentage is a share out of 100 and awardAmount that share of
/// TotalAwardAmount, both filled by OnRequestRankData.
/// </summary>
public class InviteRoomRankingData
{
    public string nickName;
    public ulong score;
    public float percentage;
    public ulong awardAmount;
}

public class InviteRoomMgr : Singleton<InviteRoomMgr>
{
    private ulong m_totalfishScore;
    public const int VOUCHER_MALL_TEMPLATE_ID = 30072;
    public const int INVITE_ROOM_ID = 1050;

    private MallTemplate m_voucherMallTemplate;
    public MallTemplate VoucherMallTemplate
    {
        get
        {
            // Looked up lazily from mall template 30072; while that id is absent the property
            // returns null and retries the lookup on the next read.
            if (m_voucherMallTemplate == null && FrameWork.TemplateMgr<MallTemplateMgr, MallTemplate>.Dic.CheckID(VOUCHER_MALL_TEMPLATE_ID))
            {
                m_voucherMallTemplate = FrameWork.TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[VOUCHER_MALL_TEMPLATE_ID];
            }
            return m_voucherMallTemplate;
        }
    }

    public string InviteCode { get; set; }

    public int TabelId { get; set; }

    public string GameFrameId { get; set; }

    public ulong CurrentLevelScore { get; set; }

    public ulong TotalAwardAmount { get; set; }

    public int OwnerUid { get; set; }

    /// <summary>
    /// 总捕获金币分数
    /// </summary>
    public ulong TotalFishScore 
    {
        get 
        {
            return m_totalfishScore;
        }
        set 
        {
            // Zero is ignored, so the stored score and level values never go back to zero through
            // this setter; nonzero values are stored by OnCalculation, not here.
            if (value == 0)
            {
                return;
            }
            OnCalculation(value);
            // The refresh is only sent while a game is in progress.
            if (Singleton<GameMgr>.Instance().IsPlaying)
            {
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Refresh_FishScore, null);
            }
        }
    }

    /// <summary>
    /// 等级计算
    /// </summary>
    /// <param name="totalFishScore"></param>
    public void OnCalculation(ulong totalFishScore)
    {
        m_totalfishScore = totalFishScore;

        // Levels are read by key from 1 to Count−1, so the table needs consecutive keys with level
        // 1 as the first threshold.
        int maxLevel = FrameWork.TemplateMgr<InviteRoomScoreLevelTemplateMgr, InviteRoomScoreLevelTemplate>.Dic.Count - 1;
        ulong remainScore = m_totalfishScore;
        CurrentLevelScore = 0;
        TotalAwardAmount = 0;
        // Finds the first level whose threshold the score has not reached: CurrentLevelScore
        // becomes that threshold and TotalAwardAmount the award of the level before it. With
        // thresholds 100/500/1000 and awards 10/50/100, a score of 300 gives 500 and 10; a score
        // of 50 gives 100 and 0.
        for (int i = 1; i <= maxLevel; ++i)
        {
            InviteRoomScoreLevelTemplate tempData = FrameWork.TemplateMgr<InviteRoomScoreLevelTemplateMgr, InviteRoomScoreLevelTemplate>.Dic[i];
            if (remainScore < tempData.FishScore)
            {
                CurrentLevelScore = tempData.FishScore;

                if (i - 1 > 0)
                {
                    TotalAwardAmount = FrameWork.TemplateMgr<InviteRoomScoreLevelTemplateMgr, InviteRoomScoreLevelTemplate>.Dic[i-1].CoinAward;
                }
                break;
            }
        }

        // Still zero means every threshold was reached, so the top level's threshold and award
        // apply: a score of 1200 in the example gives 1000 and 100.
        if (CurrentLevelScore == 0)
        {
            InviteRoomScoreLevelTemplate tempData = FrameWork.TemplateMgr<InviteRoomScoreLevelTemplateMgr, InviteRoomScoreLevelTemplate>.Dic[maxLevel];
            CurrentLevelScore = tempData.FishScore;
            TotalAwardAmount = tempData.CoinAward;
        }
    }

    /// <summary>
    /// 检查令牌
    /// </summary>
    public void CheckRoomVoucher()
    {
        // is lack of Voucher
        if (Singleton<Bag>.Instance().GetItemNum(4601) <= 0)
        {
            // The message argument joins the voucher's cost amount with the cost item's name;
            // confirming runs ExchangeVoucher, which creates the room on success without the
            // AskForCreateRoom confirmation.
            var popobj = new PopObj
            {
                Type = FrameWork.PopType.Button2PopView,
                TextKey = "TEXT_INVITEROOM_POP",
                args = new string[] { VoucherMallTemplate.CostItemNums + FrameWork.TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[VoucherMallTemplate.CostItemId].Name },
                okKey = "TEXT_INVITEROOM_POP_01",
                cancelKey = "TEXT_INVITEROOM_POP_02",
                CallBack = (o) => { ExchangeVoucher(); },
            };
            Singleton<UIPopsMgr>.Instance().CreatePop(popobj);
        }
        else
        {
            AskForCreateRoom();
        }
    }

    private void AskForCreateRoom()
    {
        var popobj = new PopObj
        {
            Type = FrameWork.PopType.Button2PopView,
            TextKey = "TEXT_INVITEROOM_POP_03",
            CallBack = (o) => { OnRequestCreateRoom(); },
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(popobj);
    }

    /// <summary>
    /// 兑换令牌
    /// </summary>
    private void ExchangeVoucher()
    {
        // The purchase request is handed to StartExchange as a callback and sends the player's uid
        // and the voucher goods id.
        Singleton<ExchangeShop>.Instance().StartExchange(VoucherMallTemplate,
            delegate()
            {
                SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
                jo["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
                jo["goodsId"] = VoucherMallTemplate.ID;

                MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, jo, (SimpleJson.JsonObject js) =>
                {
                    buyGoodsFromShop buyobj = new buyGoodsFromShop(js);
                    // The room is created only when the response parsed and reports success;
                    // otherwise the localised server message is shown.
                    if (buyobj.AnalysisDone && buyobj.result)
                    {
                        OnRequestCreateRoom();
                    }
                    else
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_LACK_OF_ITEM", Localization.Get(buyobj.message));
                    }
                }, true);
            });
    }

    /// <summary>
    /// 创建房间
    /// </summary>
    private void OnRequestCreateRoom()
    {
        SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
        MonoSingleton<Net>.Instance().Request(RequestPro.CreateInviteTable, jo, (SimpleJson.JsonObject js) =>
        {
            CreateInviteTable ctObj = new CreateInviteTable(js);
            // A result of 0 is success: the code is kept for joining, the room clock restarts from
            // leftSecond and the create page switches to its already-created view; returned props
            // also refresh the bag.
            if (ctObj.result == 0)
            {
                InviteCode = ctObj.inviteCode;
                ResetInviteRoomClock(ctObj.leftSecond);
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Switch_InviteRoomCreate, UIInviteRoomCreate.PageType.ALREADY_CREATED);

                if (ctObj.props != null)
                {
                    Singleton<Bag>.Instance().Refresh(ctObj.props);
                    Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Response_Success, null);
                }
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(ctObj.message);
            }
        }, true);
    }

    /// <summary>
    /// 判断用户是否已经创建过房间
    /// </summary>
    public void CheckRoomExist(bool isUseVoucher = false)
    {
        SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
        MonoSingleton<Net>.Instance().Request(RequestPro.FindInviteTableByUid, jo, (SimpleJson.JsonObject js) =>
        {
            FindInviteTableByUid ctObj = new FindInviteTableByUid(js);
            // A found room is handled like a fresh creation, without the bag refresh. Otherwise
            // isUseVoucher decides between offering to create a room and showing the
            // create-or-join page.
            if (ctObj.result == 0)
            {
                InviteCode = ctObj.inviteCode;
                ResetInviteRoomClock(ctObj.leftSecond);
                Utils.Notify(FrameWork.UIGameMsgType.UINotify_Switch_InviteRoomCreate, UIInviteRoomCreate.PageType.ALREADY_CREATED);
            }
            else
            {
                if (isUseVoucher)
                {
                    AskForCreateRoom();
                }
                else
                {
                    Utils.Notify(FrameWork.UIGameMsgType.UINotify_Switch_InviteRoomCreate, UIInviteRoomCreate.PageType.CREATE_OR_JOIN);
                }
            }
        }, true);
    }
    
    /// <summary>
    /// 创建房间时长时钟
    /// </summary>
    /// <param name="leftSecond"></param>
    private void ResetInviteRoomClock(int leftSecond)
    {
        // A positive time starts the invite room clock; when it runs out CheckRoomExist runs
        // without the voucher flag, so the page shows either the room still found or
        // create-or-join. Zero or less stops the clock.
        if (leftSecond > 0)
        {
            Clock.CreateClock(EN_CLOCK_TYPE.INVITEROOM, leftSecond, null,
            (Clock onOver) => 
            {
                CheckRoomExist();
            }, null);
        }
        else
        {
            Clock.StopClock(EN_CLOCK_TYPE.INVITEROOM);
        }
    }

    public void OnRequestJoinRoom()
    {
        SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
        // Whatever InviteCode holds is sent, so it must be set before calling; the create and find
        // responses set it.
        jo["code"] = InviteCode;
        MonoSingleton<Net>.Instance().Request(RequestPro.VerifyInviteCode, jo, (SimpleJson.JsonObject js) =>
        {
            VerifyInviteCode viObj = new VerifyInviteCode(js);
            if (viObj.result == 0)
            {
                GameFrameId = viObj.gameFrameId;
                TabelId = viObj.tableID;
                // The verified table and game frame are stored and used to sit down in room 1050
                // at that table.
                MonoSingleton<NetMgr>.Instance().RequestSitdown(INVITE_ROOM_ID, null, TabelId, GameFrameId, -1);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(viObj.message);
            }
        }, true);
    }

    /// <summary>
    /// Ranking rows keyed by player uid.
    /// </summary>
    public Dictionary<int, InviteRoomRankingData> RankingDataDic = new Dictionary<int, InviteRoomRankingData>();

    public void OnRequestRankData(Action action = null)
    {
        // Cleared before sending, so the dictionary stays empty until a successful response
        // arrives.
        RankingDataDic.Clear();
        SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
        jo["roomID"] = INVITE_ROOM_ID;
        jo["tableID"] = Singleton<GameMgr>.Instance().TableId;

        MonoSingleton<Net>.Instance().Request(RequestPro.RequestInviteRankData, jo, (SimpleJson.JsonObject js) =>
        {
            RequestInviteRankData objData = new RequestInviteRankData(js);
            if (objData.result == 0)
            {

                ulong totalScore = 0;
                int index = 0;

                ((List<System.Object>)objData.rankData).ForEach(s => 
                {
                    SimpleJson.JsonObject resp = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(s.ToString());

                    // Rows with zero score are skipped and do not advance index.
                    if (Utils.GetULong(resp, "score") <= 0)
                    {
                        return;
                    }
                    int ownUid = Utils.GetInt(resp, "uid", -1);
                    InviteRoomRankingData data = new InviteRoomRankingData();
                    data.nickName = Utils.GetString(resp, "nickName");
                    data.score = Utils.GetULong(resp, "score");
                    // The room owner starts with a 10 point bonus share; everyone else starts at
                    // 0.
                    data.percentage = ((InviteRoomMgr.Instance().OwnerUid == ownUid) ? 10 : 0);
                    data.awardAmount = 0;

                    // Uids must be distinct, since Dictionary.Add throws on a repeated key.
                    RankingDataDic.Add(Utils.GetInt(resp, "uid", -1), data);
                    
                    // Only the first four kept rows add to totalScore, the base for the 90 percent
                    // shared among them.
                    if (index++ < 4)
                    {
                        totalScore += Utils.GetULong(resp, "score");
                    }
                });

                if (totalScore > 0)
                {
                    index = 0;
                    float percentageTotal = 100;
                    ulong awardAmountTotal = TotalAwardAmount;
                    // Rows are visited in the dictionary's enumeration order and the loop stops
                    // after four.
                    foreach (int key in RankingDataDic.Keys)
                    {
                        if (++index > 4)
                        {
                            break;
                        }

                        // Rows 1 to 3, and row 4 when more than four rows exist, get their bonus
                        // plus 90 percent times their share of totalScore, rounded to two
                        // decimals, and that percentage of TotalAwardAmount rounded to a whole
                        // number. Only the fourth of exactly four rows takes the remainder
                        // instead.
                        if (index < RankingDataDic.Count || index < 4)
                        {
                            RankingDataDic[key].percentage +=
                                Utils.TryParseFloat(string.Format("{0:F}", (RankingDataDic[key].score / (float)totalScore) * 100 * 0.9));
                            RankingDataDic[key].awardAmount = Utils.TryParseUlong(string.Format("{0:0}", (TotalAwardAmount * RankingDataDic[key].percentage * 0.01)));

                            percentageTotal -= RankingDataDic[key].percentage;
                            awardAmountTotal -= RankingDataDic[key].awardAmount;
                        }
                        else
                        {
                            // With scores 400/300/200/100, the first as owner and TotalAwardAmount
                            // 1000, the first three get 46, 27 and 18 percent (460, 270, 180),
                            // leaving the fourth 9 percent and 90. Rows after the fourth keep
                            // their starting percentage and a zero award.
                            RankingDataDic[key].percentage = percentageTotal;
                            RankingDataDic[key].awardAmount = awardAmountTotal;
                        }
                    }         
                }

                // The callback runs only after a successful response.
                if (action != null)
                {
                    action();
                }
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(objData.message);
            }
        }, true);
    }
}
