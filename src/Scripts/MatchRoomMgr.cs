/*
 * Client state and requests for the nuclear challenge match in room 1060: entry status, daily and
 * weekly rankings, the award list, claiming an award and nuclear compose. Each method sends one
 * request through Net.Request and, in its callback, writes the parsed response into the public
 * fields or hands it to the caller's action. CheckRoomStatus reads RoomInfo, which is not assigned
 * here, so it must be set before the response arrives. The daily and weekly ranking calls share
 * one MatchRankSelfInfo, created on first use, and each fills only its own day or week fields.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;

public class MatchRoomMgr : Singleton<MatchRoomMgr>
{
    public MatchRoomMgr()
    {
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => { });
    }

    // 比赛区信息
    public MatchRoomInfo RoomInfo;
    public JsonObject NuclearRankDailyData;

    // 奖励列表信息
    public List<MatchRoomAward> MatchRoomAwardList;

    // 比赛挑战状态
    public MatchChallengeStatus ChallengeStatus;

    // 排行榜相关

    // 个人信息
    public MatchRoomSelfInfo MatchRankSelfInfo;
    // 当周排行
    public List<MatchRankPlayerInfo> MatchRoomRankWeekList;
    // 当日前50排行
    public List<MatchRankPlayerInfo> MatchRoomRankDayFrontList;
    // 当日前50-100排行
    public List<MatchRankPlayerInfo> MatchRoomRankDayBehindList;
    // 当日排行刷新时间
    public string MatchRoomRankDayDate;

    // 核弹挑战赛房间
    private const int NUCLEAR_MATCH_RTID = 1060;

    /// <summary>
    /// 检查状态
    /// </summary>
    public void CheckRoomStatus()
    {
        JsonObject jo = new JsonObject();
        jo["roomID"] = NUCLEAR_MATCH_RTID;
        MonoSingleton<Net>.Instance().Request(RequestPro.GetMatchRoomStatus, jo,
            (JsonObject jo2) =>
            {
                GetMatchRoomStatus roomStatus = new GetMatchRoomStatus(jo2);
                if (roomStatus.result)
                {
                    // 无免费次数，但有挑战次数且有子弹 则在较赛中
                    if (RoomInfo.ChallengeTimes > 0 && RoomInfo.CurrentBullet > 0)
                    {
                        ChallengeStatus = MatchChallengeStatus.OnRacing;
                    }
                    // 有参赛消耗
                    else if (RoomInfo.JoinCost != null)
                    {
                        ChallengeStatus = MatchChallengeStatus.Diamond;
                    }
                    // 免费参赛
                    else
                    {
                        ChallengeStatus = MatchChallengeStatus.Free;
                    }

                    // 较赛中的挑战，则进入比赛房间
                    if (ChallengeStatus == MatchChallengeStatus.OnRacing)
                    {
                        // For a challenge under way: already in room 1060 only reopens the entry
                        // view; in another room the player leaves and sits down in 1060 once the
                        // quit completes; outside any game the player sits down directly.
                        if (Singleton<GameMgr>.Instance().IsPlaying == true)
                        {
                            if (Singleton<GameMgr>.Instance().RoomId == NUCLEAR_MATCH_RTID)
                            {
                                Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearRaceEntry, true);
                            }
                            else
                            {
                                MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(() =>
                                {
                                    MonoSingleton<NetMgr>.Instance().RequestSitdown(NUCLEAR_MATCH_RTID);
                                });
                            }
                        }
                        else
                        {
                            MonoSingleton<NetMgr>.Instance().RequestSitdown(NUCLEAR_MATCH_RTID);
                        }
                    }
                    else
                    {
                        Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearRaceEntry, true);
                    }
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(roomStatus.message);
                }


            });
    }

    public void GetRoomStatus(Action<bool> action = null)
    {
        JsonObject jo = new JsonObject();
        jo["roomID"] = NUCLEAR_MATCH_RTID;
        MonoSingleton<Net>.Instance().Request(RequestPro.GetMatchRoomStatus, jo,
            (JsonObject jo2) =>
            {
                GetMatchRoomStatus roomStatus = new GetMatchRoomStatus(jo2);
                // The action only ever receives true; a failed response shows its message instead.
                if (roomStatus.result == true && action != null)
                {
                    action(true);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(roomStatus.message);
                }
            });
    }

    /// <summary>
    /// 获取日排行信息
    /// </summary>
    public void GetNuclearRankDaily(Action<bool> action = null)
    {
        JsonObject jo = new JsonObject();
        // If Request returns false the action is still called with true right away, so the caller
        // is notified either way.
        if (!MonoSingleton<Net>.Instance().Request(RequestPro.NuclearMatchRankDaily, new JsonObject(),
            jo2 =>
            {
                // Lists and day fields are copied from the parsed response without checking its
                // result.
                if (MatchRankSelfInfo == null)
                {
                    MatchRankSelfInfo = new MatchRoomSelfInfo();
                }
                GetMatchRoomRankDaily rankDaily = new GetMatchRoomRankDaily(jo2);
                MatchRoomRankDayFrontList = rankDaily.matchRoomRankDayFrontList;
                MatchRoomRankDayBehindList = rankDaily.matchRoomRankDayBehindList;
                MatchRankSelfInfo.DayRank = rankDaily.matchRankSelfInfo.DayRank;
                MatchRankSelfInfo.DayScore = rankDaily.matchRankSelfInfo.DayScore;
                MatchRoomRankDayDate = rankDaily.matchRoomRankDayDate;
                if (action != null)
                {
                    action(true);
                }
            }, true, false, string.Empty, null, 15f))
        {
            if (action != null)
            {
                action(true);
            }
        }
    }

    /// <summary>
    /// 获取周排行信息
    /// </summary>
    public void GetNuclearRankWeekly(Action<bool> action = null)
    {
        if (!MonoSingleton<Net>.Instance().Request(RequestPro.NuclearMatchRankWeekly, new JsonObject(),
            (jo2) =>
            {
                if (MatchRankSelfInfo == null)
                {
                    MatchRankSelfInfo = new MatchRoomSelfInfo();
                }
                GetMatchRoomRankWeekly rankWeekly = new GetMatchRoomRankWeekly(jo2);
                MatchRoomRankWeekList = rankWeekly.matchRoomRankWeekList;
                // Only week fields are written, leaving the day fields from GetNuclearRankDaily
                // intact.
                MatchRankSelfInfo.WeekRank = rankWeekly.matchRankSelfInfo.WeekRank;
                MatchRankSelfInfo.WeekScore = rankWeekly.matchRankSelfInfo.WeekScore;
                if (action != null)
                {
                    action(true);
                }
            }, true, false, string.Empty, null, 5f))
        {
            if (action != null)
            {
                action(true);
            }
        }
    }

    /// <summary>
    /// 获取排行奖励列表
    /// </summary>
    public void GetNuclearRankAwardList(Action<bool> action = null)
    {
        if (!MonoSingleton<Net>.Instance().Request(RequestPro.NuclearMatchRankAwardList, new JsonObject(),
            (jo2) =>
            {
                GetMatchRoomAwardList roomAwardList = new GetMatchRoomAwardList(jo2);
                // The stored list is replaced only on result 0, but the action is called with true
                // in every case.
                if (roomAwardList.result == 0)
                {
                    MatchRoomAwardList = roomAwardList.matchRoomAwardList;
                }
                if (action != null)
                {
                    action(true);
                }
            }, true, false, string.Empty, null, 15f))
        {
            if (action != null)
            {
                action(true);
            }
        }

    }


    /// <summary>
    /// 根据奖励ID获取相应排行奖励
    /// </summary>
    /// <param name="awardId"></param>
    public void GetNuclearRankAward(int awardId, Action<bool, Item> action = null)
    {
        JsonObject jo = new JsonObject();
        jo["id"] = awardId;
        MonoSingleton<Net>.Instance().Request(RequestPro.NuclearMatchGetRankAward, jo,
            jo2 =>
            {
                // The parsed award is passed on with true whatever the response result.
                GetMatchRoomAward award = new GetMatchRoomAward(jo2);
                if (action != null)
                {
                    action(true, award.award);
                }
            });
    }

    /// <summary>
    /// 合成核弹
    /// </summary>
    /// <param name="amount"></param>
    public void NuclearCompose(int amount)
    {
        JsonObject jo = new JsonObject();
        jo["amount"] = amount;

        MonoSingleton<Net>.Instance().Request(RequestPro.NuclearCompose, jo,
            jo2 =>
            {
                NuclearCompose compose = new NuclearCompose(jo2);

                // The server's message is shown for success and failure alike; no local state
                // changes here.
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(compose.message);
            });
    }
}
