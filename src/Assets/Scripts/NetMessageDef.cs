/*
 * Turns JSON server replies into typed message objects, mostly for guilds, the fish king event,
 * invite tables, the exchange shop, month cards, welfare, the prize wheel and login entry. Each
 * constructor passes its message name and the raw JsonObject to the NetMessage base, then reads
 * fields inside a try block. Many replies default result to -1, read it first, and parse the
 * payload only when it is 0. A parse exception either calls DoWhenAnalysisError, sets AnalysisDone
 * to false, or just logs, depending on the class. A few constructors also write into shared state:
 * mall template limits, the MonthCardMgr dictionary and a welfare UI notification.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using FrameWork;

/// <summary>
/// Reads the fish king room state. The remaining time decides whether any of the other fields are
/// parsed.
/// </summary>
public class FishKingRoomInfo : NetMessage
{
    public int leftSecond;
    public ulong goldAward;
    public int selfRank;
    public ulong selfScore;
    public List<ulong> rankList;
    public FishKingRoomInfo(JsonObject js)
        : base("FishKingRoomInfo", js)
    {
        // The list is created before the try block, so it is never null, even when parsing throws.
        rankList = new List<ulong>();
        try
        {
            leftSecond = Utils.GetInt(js, "remainTime", -1);
            // A remaining time of 0 or less skips the rest, including the -1 fallback. For
            // example, remainTime 0 leaves goldAward 0, selfScore 0, an empty rankList and
            // selfRank 0, the field default, not -1.
            if (leftSecond > 0)
            {
                goldAward = Utils.GetULong(js, "awardPool", 0);
                // The selfRank object is looked up twice, once for the rank and once for the
                // score. A missing rank gives the -1 fallback.
                selfRank = Utils.GetInt(Utils.GetJson(js, "selfRank"), "rank", -1);
                selfScore = Utils.GetULong(Utils.GetJson(js, "selfRank"), "score", 0);
                foreach (var item in Utils.GetArray(js, "rankList"))
                {
                    // Entries keep the server's array order. Each one is converted by
                    // Utils.TryParseUlong.
                    rankList.Add(Utils.TryParseUlong(item));
                }
            }
        }
        catch (Exception)
        {
            // Fields assigned before the exception keep their values.
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Reads the seconds until the next fish king and builds one display label from the listed fish
/// types.
/// </summary>
public class FishKingNextTime : NetMessage
{
    public int leftSecond;
    public string name;

    public FishKingNextTime(JsonObject js)
        : base("FishKingNextTime", js)
    {
        // Starting from an empty string makes the first type become the whole name, with no
        // leading slash. An empty fishType array leaves name empty.
        name = string.Empty;
        try
        {
            leftSecond = Utils.GetInt(js, "howLong", -1);
            var fishTypes = Utils.GetArray(js, "fishType");
            foreach (var type in fishTypes)
            {
                // FishKing_Gold is passed to ParseEnum as the fallback type.
                var fType = Utils.ParseEnum(Utils.TryParseInt(type), FrameWork.FishType.FishKing_Gold);
                // The gold text is the default label. Only the diamond, bomb and nuclear cases
                // replace it, so any other value keeps the gold text.
                var fName = Localization.Get("TEXT_FISHKING_GOLD");
                switch (fType)
                {
                    case FishType.FishKing_Diamond:
                        fName = Localization.Get("TEXT_FISHKING_DIAMOND");
                        break;
                    case FishType.FishKing_Bomb:
                        fName = Localization.Get("TEXT_FISHKING_BOMB");
                        break;
                    case FishType.FishKing_Nuclear:
                        fName = Localization.Get("TEXT_FISHKING_NUCLEAR");
                        break;
                    default:
                        break;
                }
                // Labels are joined with "/" in array order. For example, types diamond then bomb
                // give the TEXT_FISHKING_DIAMOND text, then "/", then the TEXT_FISHKING_BOMB text.
                if (string.IsNullOrEmpty(name))
                {
                    name = fName;
                }
                else
                {
                    name += "/" + fName;
                }
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Guild operation reply with only a status and a message text.
/// </summary>
public class GuildPourPacket : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuildPourPacket(JsonObject js)
        : base("GuildPourPacket", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            // The message is built whatever the result is. POPS_GUILD_OPERATE_SUCCESS is passed to
            // GuildRequest.GetMessage as the key for the success case.
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GuildPromoteActive : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuildPromoteActive(JsonObject js)
        : base("GuildPromoteActive", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Guild list reply. The list is filled only when result is 0. message is never assigned here and
/// stays empty.
/// </summary>
public class GuildExtend : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public List<GuildInfo> list = new List<GuildInfo>();
    public GuildExtend(JsonObject js)
        : base("GuildExtend", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                var data = Utils.GetArray(js, "data");
                data.ForEach(item =>
                {
                    // Each array element is turned back into JSON text and deserialized as a
                    // JsonObject, so CreateFromJsonObject always receives a JsonObject whatever
                    // type the element had.
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    list.Add(GuildInfo.CreateFromJsonObject(jsonObj));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Same shape as the other guild operation replies, but passes POPS_GUILD_SENDINVITEMSG_02 as the
/// message key.
/// </summary>
public class GuildInviteMessage : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuildInviteMessage(JsonObject js)
        : base("GuildInviteMessage", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_SENDINVITEMSG_02");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Member ranking reply. It builds GuildMember entries in server order when result is 0.
/// </summary>
public class GuildPacketRankList : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public List<GuildMember> list = new List<GuildMember>();
    public GuildPacketRankList(JsonObject js)
        : base("GuildPacketRankList", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                var data = Utils.GetArray(js, "data");
                data.ForEach(item =>
                {
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    list.Add(GuildMember.CreateFromJsonObject(jsonObj));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Reads the guild packet standings for the current period and for the previous one from two nested
/// objects under data.
/// </summary>
public class GuildPacketInfo : NetMessage
{
    public ulong currentTotal = 0;
    public ulong currentScore = 0;
    /// <summary>
    /// With a non-zero result, currentRank stays at its default of 0, not the -1 fallback, and
    /// previousName stays null.
    /// </summary>
    public int currentRank;
    public ulong previousTotal = 0;
    public string previousName;
    public ulong previousAward = 0;
    public int result = -1;
    public string message = string.Empty;
    public GuildPacketInfo(JsonObject js)
        : base("GuildPacketInfo", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                // Both current and previous are looked up under data. Their fields fall back to 0,
                // -1 or an empty string when a key is absent.
                var data = Utils.GetJson(js, "data");
                var current = Utils.GetJson(data, "current");
                currentTotal = Utils.GetULong(current, "total", 0);
                currentScore = Utils.GetULong(current, "score", 0);
                currentRank = Utils.GetInt(current, "rank", -1);
                var previous = Utils.GetJson(data, "previous");
                previousTotal = Utils.GetULong(previous, "total", 0);
                previousName = Utils.GetString(previous, "nickName", string.Empty);
                previousAward = Utils.GetULong(previous, "award", 0);
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GuilPostChange : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuilPostChange(JsonObject js)
        : base("GuilPostChange", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Pending join applications for a guild. It is parsed only when result is 0.
/// </summary>
public class GetJoinApplyByGuild : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public List<GuildMember> list = new List<GuildMember>();
    public GetJoinApplyByGuild(JsonObject js)
        : base("GetJoinApplyByGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                var data = Utils.GetArray(js, "data");
                data.ForEach(item =>
                {
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    // Each application wraps the applicant under "player", so the member is built
                    // from that nested object and not from the element itself.
                    list.Add(GuildMember.CreateFromJsonObject(Utils.GetJson(jsonObj, "player")));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GuildApplyHandle : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuildApplyHandle(JsonObject js)
        : base("GuildApplyHandle", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class QuitGuild : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public QuitGuild(JsonObject js)
        : base("QuitGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class UpgradeGuild : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public UpgradeGuild(JsonObject js)
        : base("UpgradeGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class UpdateGuild : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public UpdateGuild(JsonObject js)
        : base("UpdateGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// info stays null unless result is 0.
/// </summary>
public class SearchGuild : NetMessage
{
    public GuildInfo info;
    public int result = -1;
    public string message = string.Empty;
    public SearchGuild(JsonObject js)
        : base("SearchGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                info = GuildInfo.CreateFromJsonObject(Utils.GetJson(js, "data"));
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Keeps the raw data array alongside the parsed GuildList. Both stay empty or null when result is
/// not 0.
/// </summary>
public class GuildRecommend : NetMessage
{
    public JsonArray data;
    public int result = -1;
    public string message = string.Empty;
    public List<GuildInfo> GuildList = new List<GuildInfo>();
    public GuildRecommend(JsonObject js)
        : base("GuildRecommend", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                data = Utils.GetArray(js, "data");
                data.ForEach(item =>
                {
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    GuildList.Add(GuildInfo.CreateFromJsonObject(jsonObj));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GuildJoinApply : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuildJoinApply(JsonObject js)
        : base("GuildJoinApply", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Member list reply. It keeps the raw array in data and the parsed members in list.
/// </summary>
public class GetMembersByGuild : NetMessage
{
    public JsonArray data;
    public int result = -1;
    public string message = string.Empty;
    public List<GuildMember> list = new List<GuildMember>();
    public GetMembersByGuild(JsonObject js)
        : base("GetMembersByGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                data = Utils.GetArray(js, "data");
                data.ForEach(item =>
                {
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    list.Add(GuildMember.CreateFromJsonObject(jsonObj));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class CreateGuild : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public CreateGuild(JsonObject js)
        : base("CreateGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_OPERATE_SUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Both the member record and the guild record come from one data object. Both stay null unless
/// result is 0.
/// </summary>
public class GetSelfGuild : NetMessage
{
    public GuildMember SelfMemberInfo;
    public GuildInfo SelfGuildInfo;
    public int result = -1;
    public string message = string.Empty;
    public GetSelfGuild(JsonObject js)
        : base("GetSelfGuild", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                var data = Utils.GetJson(js, "data");
                SelfMemberInfo = GuildMember.CreateFromJsonObject(Utils.GetJson(data, "member"));
                SelfGuildInfo = GuildInfo.CreateFromJsonObject(Utils.GetJson(data, "guild"));
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Any non-zero result gets the same TEXT_INVITEROOM_MESSAGE_06 text. On success the rank array is
/// kept raw.
/// </summary>
public class RequestInviteRankData : NetMessage
{
    public JsonArray rankData;
    public int result = -1;
    public string message = string.Empty;
    public RequestInviteRankData(JsonObject js)
        : base("RequestInviteRankData", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            switch (result)
            {
                case 0:
                    rankData = Utils.GetArray(js, "data");
                    break;
                default:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_06");
                    break;
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Looks up the player's invite table. Only the first table in the array is read.
/// </summary>
public class FindInviteTableByUid : NetMessage
{
    public int leftSecond;
    public int result = -1;
    public string message = string.Empty;
    public string inviteCode = string.Empty;
    public FindInviteTableByUid(JsonObject js)
        : base("FindInviteTableByUid", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                var tables = Utils.GetArray(js, "tables");
                // An empty tables array turns a success into result -1, so callers see "no table"
                // the same way as a failure.
                if (tables.Count > 0)
                {
                    var table = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(tables[0].ToString());
                    inviteCode = Utils.GetString(table, "code");
                    // rtime is divided by 1000 and truncated by integer division. For example,
                    // 90500 gives 90 seconds.
                    leftSecond = (int)(Utils.GetLong(table, "rtime") / 1000);
                }
                else
                {
                    result = -1;
                }
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Reply to creating an invite table. Each known failure code is mapped to its own localized text.
/// </summary>
public class CreateInviteTable : NetMessage
{
    public int leftSecond;
    public JsonObject props;
    public int result = -1;
    public string message = string.Empty;
    public string inviteCode = string.Empty;
    public CreateInviteTable(JsonObject js)
        : base("CreateInviteTable", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            // 0 reads the code, props and expiry. -10, 40 and 105 choose messages 01, 02 and 09.
            // Any other code, including the -1 fallback, chooses 03.
            switch (result)
            {
                case 0:
                    inviteCode = Utils.GetString(js, "code");
                    props = Utils.GetJson(js, "props");
                    // expire is scaled the same way as rtime elsewhere. For example, 120999
                    // becomes 120 seconds.
                    leftSecond = (int)(Utils.GetLong(js, "expire") / 1000);
                    break;
                case -10:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_01");
                    break;
                case 40:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_02");
                    break;
                case 105:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_09");
                    break;
                default:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_03");
                    break;
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Passes POPS_GUILD_PUZZLE_SENDSUCCESS as the message key instead of the generic success key.
/// </summary>
public class GuideLaunchDeal : NetMessage
{
    public int result = -1;
    public string message = string.Empty;
    public GuideLaunchDeal(JsonObject js)
        : base("GuideLaunchDeal", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            message = GuildRequest.GetMessage(js, "POPS_GUILD_PUZZLE_SENDSUCCESS");
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class CheckDealStatus : NetMessage
{
    public int result = -1;
    public int status = -1;
    public string message = string.Empty;
    public CheckDealStatus(JsonObject js)
        : base("CheckDealStatus", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                // status stays -1 unless result is 0 and data carries a status.
                status = Utils.GetInt(Utils.GetJson(js, "data"), "status", -1);
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GuideReceiveDeal : NetMessage
{
    public int result = -1;
    public GuideReceiveDeal(JsonObject js)
        : base("GuideReceiveDeal", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Guild exchange record reply. It keeps the raw data, the deals array and the playerList object,
/// and builds a typed dealList from the deals.
/// </summary>
public class GuideDealRecord : NetMessage
{
    public JsonObject data;
    public JsonObject playerList;
    public JsonArray _dealList;
    public int result = -1;
    public List<GuildExchangeRecord> dealList = new List<GuildExchangeRecord>();
    public GuideDealRecord(JsonObject js)
        : base("GuideDealRecord", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                data = Utils.GetJson(js, "data");
                _dealList = Utils.GetArray(data, "deals");
                playerList = Utils.GetJson(data, "playerList");
                _dealList.ForEach(item =>
                {
                    var jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
                    // Records are added in server order. playerList is kept as it is and not
                    // joined to the records here.
                    dealList.Add(GuildExchangeRecord.ExRecCreateFromJsonObject(jsonObj));
                });
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// GuildMissionlList and boxesList stay null unless result is 0.
/// </summary>
public class GetMissionList : NetMessage
{
    public JsonObject data;
    public List<GuildMissionInfo> GuildMissionlList;
    public JsonArray boxesList;
    public int result = -1;
    public GetMissionList(JsonObject js)
        : base("GetMissionList", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            if (result == 0)
            {
                data = Utils.GetJson(js, "data");
                // tasks is read as an object, not an array, before CreateListFromJsonObject turns
                // it into a list.
                GuildMissionlList = GuildMissionInfo.CreateListFromJsonObject(Utils.GetJson(data, "tasks"));
                boxesList = Utils.GetArray(data, "boxes");
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMissionAward : NetMessage
{
    public int result = -1;
    public GetMissionAward(JsonObject js)
        : base("GetMissionAward", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

public class GetMissionBoxAward : NetMessage
{
    public int result = -1;
    public GetMissionBoxAward(JsonObject js)
        : base("GetMissionBoxAward", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Validates an invite code. On success it reads the target table's id, name, remaining time and
/// game frame.
/// </summary>
public class VerifyInviteCode : NetMessage
{
    public int leftSecond;
    public int result = -1;
    public string message = string.Empty;
    public int tableID = -1;
    public string name = string.Empty;
    public string gameFrameId = string.Empty;
    public VerifyInviteCode(JsonObject js)
        : base("VerifyInviteCode", js)
    {
        try
        {
            result = Utils.GetInt(js, "result", -1);
            switch (result)
            {
                case 0:
                    var table = Utils.GetJson(js, "data");
                    // tableID and name are read with no explicit fallback. Only gameFrameId is
                    // given string.Empty.
                    tableID = Utils.GetInt(table, "tableID");
                    name = Utils.GetString(table, "name");
                    leftSecond = (int)(Utils.GetLong(table, "rtime") / 1000);
                    gameFrameId = Utils.GetString(table, "gameFrameId", string.Empty);
                    break;
                // -40 gets message 04. Every other non-zero result, including the -1 fallback,
                // gets message 05.
                case -40:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_04");
                    break;
                default:
                    message = Localization.Get("TEXT_INVITEROOM_MESSAGE_05");
                    break;
            }
        }
        catch (Exception)
        {
            DoWhenAnalysisError();
        }
    }
}

/// <summary>
/// Applies per-goods purchase counts from the server to the shared mall template table. It reports
/// success through AnalysisDone instead of DoWhenAnalysisError.
/// </summary>
public class GetExchangeGoodsListResp : NetMessage
{
    public int result;

    public GetExchangeGoodsListResp(JsonObject js)
        : base("GetExchangeGoodsListResp", js)
    {
        // 255 is the value left in result when the direct lookup or Convert.ToInt32 throws.
        result = 255;
        try
        {
            result = Convert.ToInt32(js["result"]);

            if( result == 0 )
            {
                ExchangeShop es = ExchangeShop.Instance();

                JsonObject goods = Utils.GetJson( js, "data" );

                // Each key under data is a goods id written as text. Its value object carries
                // times and serverLimit.
                foreach( string key in goods.Keys )
                {
                    JsonObject g = Utils.GetJson( goods, key );

                    int goodsID = Utils.TryParseInt( key );

                    // Ids that have no mall template are skipped silently.
                    if( TemplateMgr<MallTemplateMgr, MallTemplate>.Dic.CheckID( goodsID ) )
                    {
                        MallTemplate goodsTmpl = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[goodsID];

                        // This changes the shared template entry, so the new limit outlasts this
                        // message. For example, Limit 5 with times 2 gives LeftLimit 3.
                        TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[goodsID].LeftLimit = goodsTmpl.Limit - Utils.GetInt( g, "times" );
                        // A missing serverLimit is stored as -1.
                        TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[goodsID].ServerLimit = Utils.GetInt( g, "serverLimit", -1 );
                    }
                }
            }

            // Set for any result that parsed without throwing, including non-zero results where no
            // goods were touched.
            AnalysisDone = true;
        }
        catch (Exception)
        {
            AnalysisDone = false;
            NGUIDebug.Log("@Error GetExchangeGoodsListResp Error" + js.ToString());
        }
    }
}

public class ExchangeGoodsRecordResp : NetMessage
{
    public List<ExchangeRecord> records = new List<ExchangeRecord>();

    public ExchangeGoodsRecordResp(JsonObject js)
        : base( "ExchangeGoodsRecordResp", js)
    {
        // The local result starts at 255. Utils.GetInt is given 1 as its fallback, so a missing
        // result counts as non-zero and no records are read.
        int result = 255;
        try
        {
            result = Utils.GetInt( js, "result", 1 );

            if (result == 0)
            {
                JsonArray array = Utils.GetArray( js, "data" );
              
                for (int i = 0; i < array.Count; i++)
                {
                    ExchangeRecord r = new ExchangeRecord( array[i] as JsonObject );

                    records.Add( r );
                }
                // Records are sorted by time in ascending order, so the oldest comes first
                // whatever order the server sent.
                records.Sort(delegate(ExchangeRecord r1, ExchangeRecord r2)
                    {
                        return r1.time.CompareTo(r2.time);
                    });

            
            }

             AnalysisDone = true;
        }
        catch (Exception)
        {
            AnalysisDone = false;
            NGUIDebug.Log("@Error ExchangeItemResp Error" + js.ToString());
        }
    }
}

/// <summary>
/// Rebuilds the shared month card dictionary from this reply.
/// </summary>
public class GetMonthCard : NetMessage
{
    public GetMonthCard(JsonObject js)
        : base("GetMonthCard", js)
    {
        try
        {
            // Clearing first removes card types that are absent from this reply. An exception
            // partway leaves only the types added before it.
            MonthCardMgr.Instance().MonthDic.Clear();
            foreach (string type in MonthCardType.types)
            {
                // A type is stored only when its key is present and its value is a JsonObject.
                // Other types are left out of the dictionary.
                JsonObject jo = js.ContainsKey(type) ? js[type] as JsonObject : null;
                if (jo != null)
                {
                    MonthCardMgr.Instance().MonthDic[type] = new MonthCardInfo(jo);
                }
            }
            AnalysisDone = true;
        }
        catch
        {
            AnalysisDone = false;
        }
    }
}

/// <summary>
/// Welfare state. The award fields are read only when the panel is meant to be shown.
/// </summary>
public class GetWelFare : NetMessage
{
    public bool IsShow;

    public JsonObject AwardList;

    public WelFareAwardStatus AwardStatus;

    public GetWelFare(JsonObject js)
        : base("GetWelFare", js)
    {
        try
        {
            IsShow = Utils.GetBool(js, "isShow");
            if( IsShow )
            {
                AwardList = Utils.GetJson(js, "awardList");
                AwardStatus = (WelFareAwardStatus)Utils.GetInt(js, "awardStatus");
            }
            else
            {
                // When not shown, the status is forced to HASGET and AwardList stays null.
                AwardStatus = WelFareAwardStatus.HASGET;
            }
           
            // The notification is raised only after the fields are set, and only when parsing got
            // this far.
            Utils.Notify(UIGameMsgType.UINotify_Change_Welfare_Status, null);
            AnalysisDone = true;
        }
        catch
        {
            AnalysisDone = false;
        }
    }
}

/// <summary>
/// Prize wheel result. A missing code becomes -1 cast to TurnTableCode, and a missing index becomes
/// -1. AnalysisDone is not set here.
/// </summary>
public class GainPanReward : NetMessage
{
    public TurnTableCode code;
    public int index;
    public GainPanReward(JsonObject js)
        : base("GainPanReward", js)
    {
        try
        {
            code = (TurnTableCode)Utils.GetInt( js, "code", -1 );
            index = Utils.GetInt(js, "index", -1);
        }
        catch
        {
            Debuger.LogError("@Error Get GainPanReward Error");
        }
    }
}

public class PanRewardBigHistory : NetMessage
{
    public List<PrizeWinnerData> PWDList;
    public PanRewardBigHistory(JsonObject js)
        :base("PanRewardBigHistory",js)
    {
        // Created before the try block, so a failed parse still leaves an empty, non-null list.
        PWDList = new List<PrizeWinnerData>();
        try
        {
            JsonArray his = Utils.GetArray(js, "history");
            // Each element is cast to JsonObject. An element of another type throws, and only the
            // entries added before it are kept.
            foreach ( JsonObject j in his )
            {
                // PrizeWinnerData is a struct. It is usable after its three fields are assigned,
                // and each Add stores a copy.
                PrizeWinnerData pwd;
                pwd.name = Utils.GetString(j, "name");
                pwd.itemID = Utils.GetInt(j, "item", -1);
                pwd.itemNum = Utils.GetInt(j, "count", -1);
                PWDList.Add(pwd);
            }
        }
        catch
        {
            Debuger.LogError("@Error Get PanRewardBigHistory Error");
        }
    }
}

/// <summary>
/// Login entry reply. It reads the login result and the maintenance time, plus player and bag data
/// when the login went through.
/// </summary>
public class requsetEntry : NetMessage
{
    public LoginResult result;

    public long maintainTime;

    public JsonObject playerInfo;

    public JsonObject bagInfo;

    public requsetEntry(JsonObject js)
        : base("requsetEntry", js)
    {
        try
        {
            // result is indexed directly with no fallback, unlike the Utils getters, so a missing
            // key ends in the catch.
            result = (LoginResult)Convert.ToInt32( js["result"] );

            maintainTime = Utils.GetLong(js, "maintainTime");

            // Player and bag data are read only for SUCCESS or DisConnected. For other results
            // they stay null.
            if( result == LoginResult.SUCCESS || result == LoginResult.DisConnected)
            {
                playerInfo = (JsonObject)js["playerInfo"];
                if (js.ContainsKey("newRankAward"))
                {
                    // The top-level newRankAward is copied into playerInfo, so code that receives
                    // only playerInfo still sees it.
                    playerInfo.Add("newRankAward", js["newRankAward"]);
                }
                bagInfo = (JsonObject)js["bagInfo"];
            }

            // Set for every result that parsed, including failed logins, so callers must check
            // result separately.
            AnalysisDone = true;
        }
        catch
        {
            Debuger.LogError("@Error Get Requset Entry Error");
            AnalysisDone = false;
        }
    }
}

public class reconnectEntry : NetMessage
{
    public LoginResult result;
    public reconnectEntry(JsonObject js) :
        base("reconnectEntry", js)
    {
        try
        {
            // A missing result is read as 1 and cast to LoginResult.
            result = (LoginResult)Utils.GetInt(js, "result", 1);
        }
        catch
        {
            Debuger.LogError("@Error Get Requset Entry Error");
        }
    }
}

public class requestPopRank : NetMessage
{
    public List<object> RankList;
    public JsonObject SelfRank;
    public requestPopRank(JsonObject js)
        : base("requestPopRank", js)
    {
        try
        {
            // The array is kept raw and typed as a list of objects. Callers interpret each entry
            // themselves.
            RankList = Utils.GetArray(js, "listRank");
            SelfRank = Utils.GetJson(js, "selfRank");
            AnalysisDone = true;
        }
        catch
        {
            AnalysisDone = false;
        }
    }
}

/// <summary>
/// Entry reply like requsetEntry, but without bag data. It also picks up a daily reward list.
/// AnalysisDone is not set here.
/// </summary>
public class entryFunc : NetMessage
{
    public LoginResult result;

    public JsonObject playerInfo;

    public JsonArray dailyRewardList;

    public entryFunc(JsonObject js) :
        base("entryFunc", js)
    {
        try
        {
            result = (LoginResult)Convert.ToInt32(js["result"]);

            if (result == LoginResult.SUCCESS || result == LoginResult.DisConnected)
            {
                playerInfo = (JsonObject)js["playerInfo"];
                if(js.ContainsKey("newRankAward"))
                {
                    playerInfo.Add("newRankAward", js["newRankAward"]);
                }
            }

            // Read whatever the result is. It is null when the key is missing or its value is not
            // a JsonArray.
            dailyRewardList = js.ContainsKey("dailyRewardList") ? js["dailyRewardList"] as JsonArray : null;
        }
        catch
        {
            Debuger.LogError("@Error Get entryFunc Error");
        }
    }
}

public class ModifyPlayerInfo : NetMessage
{

    public int result = -1;

    public ModifyPlayerInfo(JsonObject js)
        : base("ModifyPlayerInfo", js)
	{
        try
        {
            // The result is parsed from its text form. It stays -1 if the key is missing or the
            // text is not an integer.
            result = int.Parse(js["result"].ToString());
        }
        catch
        {
            Debuger.LogError("@Error Get ModifyPlayerInfo Error");
        }
	}
}
