/*
 * Turns match room replies into NetMessage objects: room status, daily and weekly rankings, the
 * award list and an award claim. Each constructor passes its name and JSON to the base class, then
 * reads fields in a try block, and any exception goes to DoWhenAnalysisError, keeping whatever was
 * set before the throw. Only GetMatchRoomStatus changes shared state, replacing the RoomInfo on
 * the MatchRoomMgr singleton.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

public class GetMatchRoomStatus : NetMessage
{
    public bool result;
    /// <summary>
    /// Fallback text kept when entry is refused for any status other than the two handled below.
    /// </summary>
    public string message = "当前核弹赛不可进入，请稍后重试";

    public GetMatchRoomStatus(SimpleJson.JsonObject js)
        : base("GetMatchRoomStatus", js)
    {
        try
        {
            MatchRoomInfo roomInfo = MatchRoomInfo.CreateFromJsonObject(js);
            // Stored on the singleton before IsAllow is checked, so the room info changes even
            // when entry is refused; a throw in CreateFromJsonObject leaves the old RoomInfo in
            // place.
            Singleton<MatchRoomMgr>.Instance().RoomInfo = roomInfo;
            result = roomInfo.IsAllow;
            if (!result)
            {
                if (roomInfo.Status == MatchRoomStatus.Close)
                {
                    message = "核弹赛已关闭，不可进入";
                }
                else if (roomInfo.Status == MatchRoomStatus.Maintain && roomInfo.CurrentBullet == 0)
                {
                    // Reached only for Maintain with CurrentBullet at zero; Maintain with bullets
                    // left keeps the fallback message.
                    message = "今日核弹赛已结束，请明日再来";
                }
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMatchRoomRankDaily : NetMessage
{
    public MatchRoomSelfInfo matchRankSelfInfo;
    public string matchRoomRankDayDate;
    public List<MatchRankPlayerInfo> matchRoomRankDayFrontList = new List<MatchRankPlayerInfo>();
    public List<MatchRankPlayerInfo> matchRoomRankDayBehindList = new List<MatchRankPlayerInfo>();

    public GetMatchRoomRankDaily(SimpleJson.JsonObject js)
        : base("GetMatchRoomRankDaily", js)
    {
        try
        {
            matchRoomRankDayFrontList = MatchRankPlayerInfo.CreateListFromJsonObject(Utils.GetArray(js, "frontList"));
            matchRoomRankDayBehindList = MatchRankPlayerInfo.CreateListFromJsonObject(Utils.GetArray(js, "behindList"));
            // The field has no initializer, so this check always creates a new object.
            if (matchRankSelfInfo == null)
            {
                matchRankSelfInfo = new MatchRoomSelfInfo();
            }
            // A missing selfRank object or rank key yields -1, and a missing score yields 0; only
            // the day pair of this object is set here.
            matchRankSelfInfo.DayRank = Utils.GetInt(Utils.GetJson(js, "selfRank"), "rank", -1);
            matchRankSelfInfo.DayScore = Utils.GetULong(Utils.GetJson(js, "selfRank"), "score", 0ul);

            matchRoomRankDayDate = Utils.GetString(js, "date", string.Empty);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMatchRoomRankWeekly : NetMessage
{
    public MatchRoomSelfInfo matchRankSelfInfo;
    public List<MatchRankPlayerInfo> matchRoomRankWeekList = new List<MatchRankPlayerInfo>();

    public GetMatchRoomRankWeekly(SimpleJson.JsonObject js)
        : base("GetMatchRoomRankWeekly", js)
    {
        try
        {
            matchRoomRankWeekList = MatchRankPlayerInfo.CreateListFromJsonObject(Utils.GetArray(js, "frontList"));
            if (matchRankSelfInfo == null)
            {
                matchRankSelfInfo = new MatchRoomSelfInfo();
            }
            // Only the week pair is set, and the list above is read from the same frontList key as
            // the daily reply uses.
            matchRankSelfInfo.WeekRank = Utils.GetInt(Utils.GetJson(js, "selfRank"), "rank", -1);
            matchRankSelfInfo.WeekScore = Utils.GetULong(Utils.GetJson(js, "selfRank"), "score", 0ul);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMatchRoomAwardList : NetMessage
{
    public int result = -1;
    public List<MatchRoomAward> matchRoomAwardList= new List<MatchRoomAward>();

    public GetMatchRoomAwardList(SimpleJson.JsonObject js)
        : base("GetMatchRoomAwardList", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            // Any nonzero result leaves the empty list from the field initializer, not null.
            if (result == 0)
            {
                matchRoomAwardList = MatchRoomAward.CreateListFromJsonObject(Utils.GetArray(js, "list"));
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMatchRoomAward : NetMessage
{
    public Item award;
    public int result = -1;
    public string message = string.Empty;

    public GetMatchRoomAward(SimpleJson.JsonObject js)
        : base("GetMatchRoomAward", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = Utils.GetString(js, "message", string.Empty);
            // Unlike the award list, award is parsed whatever result is, so a failed claim still
            // runs CreateItemFromJson.
            award = Item.CreateItemFromJson(Utils.GetJson(js, "award"));
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}
