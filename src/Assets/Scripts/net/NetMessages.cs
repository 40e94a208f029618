/*
 * Each class here turns one decoded server reply, a SimpleJson JsonObject, into typed public
 * fields. The message classes pass their name, the JSON and a shared log format string to the
 * NetMessage base constructor, then read keys inside a try block. On any exception that block logs
 * or quietly gives up, and fields keep whatever values they held at that point. Some classes set
 * AnalysisDone to true on success and false on failure; the others never touch it.
 * waterMarginStart, getWaterMarginRecord and getPlayerBagInfo write their results into the
 * MajorGameMgr, MaryGameMgr or NetMgr singletons instead of, or as well as, their own fields.
 * ON_ADDFISH and ON_OTHERSHOOT do not derive from NetMessage and parse without the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FrameWork;
using UnityEngine;
using SimpleJson;

#region ===Mary
public class GetPagePermission : NetMessage
{
    public string token;
    public GetPagePermission(SimpleJson.JsonObject js)
        : base("GetPagePermission", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // The "permission" key is optional: when it is absent, token stays null and the reply
            // still counts as parsed.
            if (js.ContainsKey("permission"))
            {
                this.token = js["permission"].ToString();
            }
            // This is reached whenever nothing above throws, including the case where "permission"
            // was missing.
            this.AnalysisDone = true;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get GetPagePermission Error");
            this.AnalysisDone = false;
        }
    }
}

public class UseProp : NetMessage
{
    public int result = -1;

    public UseProp(SimpleJson.JsonObject js)
        : base("UseProp", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // The value is turned into text and parsed back. A missing key or non-numeric text
            // throws, and the catch leaves result at its initial -1.
            this.result = int.Parse(js["result"].ToString());
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get UseProp Error");
        }
    }
}

public class buyBattery : NetMessage
{
    public JsonObject eqs;
    public int result = -1;

    public buyBattery(JsonObject js)
        : base("buyBattery", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = int.Parse(js["result"].ToString());
            // eqs is null when "equipment" is absent or is not a JSON object. If the result parse
            // above throws, this line never runs and eqs stays null as well.
            this.eqs = (js.ContainsKey("equipment")) ? (js["equipment"] as JsonObject) : null;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get buyBattery Error");
        }
    }
}

public class changeEquipment : NetMessage
{
    public int result = -1;

    public changeEquipment(SimpleJson.JsonObject js)
        : base("changeEquipment", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = int.Parse(js["result"].ToString());
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get changeEquipment Error");
        }
    }
}

public class buyGunSkill : NetMessage
{
    public bool isRelease = false;
    public int result = -1;
    public int skillID = -1;

    public buyGunSkill(SimpleJson.JsonObject js)
        : base("buyGunSkill", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = int.Parse(js["result"].ToString());
            // Only a result of -9 carries the nested "info" object. For every other result,
            // skillID and isRelease keep -1 and false.
            if (result == -9)
            {
                var info = Utils.GetJson(js, "info");
                this.skillID = Utils.GetInt(info, "skillID", -1);
                this.isRelease = Utils.GetBool(info, "isRelease", false);
            }
            this.AnalysisDone = true;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get buyGunSkill Error");
            this.AnalysisDone = false;
        }
    }
}

public class RequirLuckyPackets : NetMessage
{
    public JsonObject packets;
    public long nextOpenTime = -1;
    public long nextCloseTime = -1;

    public RequirLuckyPackets(SimpleJson.JsonObject js)
        : base("RequirLuckyPackets", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // Each of the three keys is optional and absence leaves the -1 sentinels. A parse
            // failure on nextOpenTime skips the remaining two reads, because they share one try
            // block.
            if (js.ContainsKey("nextOpenTime")) { nextOpenTime = long.Parse(js["nextOpenTime"].ToString()); }
            if (js.ContainsKey("nextCloseTime")) { nextCloseTime = long.Parse(js["nextCloseTime"].ToString()); }
            if (js.ContainsKey("info")) { this.packets = (js["info"] as JsonObject); }
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get RequirLuckyPackets Error");
        }
    }
}

public class getAllChargeStatus : NetMessage
{
    public JsonObject goodsJson;

    public getAllChargeStatus(SimpleJson.JsonObject js)
        : base("getAllChargeStatus", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // The as cast gives null when "result" is not an object, and AnalysisDone is still set
            // to true. Only a missing key throws, which sets it to false.
            this.goodsJson = js["result"] as JsonObject;
            this.AnalysisDone = true;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get getAllChargeStatus Error");
            this.AnalysisDone = false;
        }
    }
}

public class share : NetMessage
{
    public int result = -1;

    public share(SimpleJson.JsonObject js)
        : base("share", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = int.Parse(js["result"].ToString());
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get share Error");
        }
    }
}

#region ===getRoomList
public class getRoomList : NetMessage
{
    public JsonArray roomList;

    public getRoomList(SimpleJson.JsonObject js)
        : base("getRoomList", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // roomList is null when "infoArray" is absent or is not an array. An absent key can
            // throw here, and the catch then only logs.
            this.roomList = js["infoArray"] as JsonArray;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error GetRoomList Error");
        }
    }
}
#endregion

#region ===entryRoom
public class entryRoom : NetMessage
{
    public int kindId = -1;
    public int roomId = -1;
    public int tableId = -1;
    public int chairId = -1;
    public EnterRoomResult result;
    public int rank;
    public int score;
    public int remainCount;
    public string gameFrameId = string.Empty;
    public int zoneId = -1;

    public entryRoom(SimpleJson.JsonObject js)
        : base("entryRoom", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // "result" is required: if it is missing, the throw skips every line below, leaving
            // the IDs at -1, rank and score at 0, and gameFrameId empty. The optional keys fall
            // back to -1 for IDs and 0 for lastRank and mostScore.
            this.result = (EnterRoomResult)System.Convert.ToInt32(js["result"]);
            this.kindId = js.ContainsKey("kindID") ? System.Convert.ToInt32(js["kindID"]) : -1;
            this.roomId = js.ContainsKey("roomID") ? System.Convert.ToInt32(js["roomID"]) : -1;
            this.tableId = js.ContainsKey("tableID") ? System.Convert.ToInt32(js["tableID"]) : -1;
            this.chairId = js.ContainsKey("chairID") ? System.Convert.ToInt32(js["chairID"]) : -1;
            this.rank = js.ContainsKey("lastRank") ? System.Convert.ToInt32(js["lastRank"]) : 0;
            this.score = js.ContainsKey("mostScore") ? System.Convert.ToInt32(js["mostScore"]) : 0;
            this.gameFrameId = Utils.GetString(js, "gameFrameId", string.Empty);
            this.zoneId = Utils.GetInt(js, "zoneID", -1);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error entryRoom Error");
        }
    }
}
#endregion

#region ===entry
public class entry : NetMessage
{
    public int result = -1;
    public string host;
    public int port = -1;

    public entry(SimpleJson.JsonObject js)
        : base("entry", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // A missing "result" throws here, so host stays null rather than empty and port stays
            // -1.
            this.result = System.Convert.ToInt32(js["result"]);
            // host becomes an empty string, not null, when the reply has no "host" key.
            this.host = js.ContainsKey("host") ? System.Convert.ToString(js["host"]) : string.Empty;
            this.port = js.ContainsKey("port") ? System.Convert.ToInt32(js["port"]) : -1;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error entry Error");
        }
    }
}
#endregion

#region ===packageCode
public class packageCode : NetMessage
{
    public int result = -1;

    public packageCode(SimpleJson.JsonObject js)
        : base("packageCode", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = int.Parse(js["result"].ToString());
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get packageCode Error");
        }
    }
}
#endregion

#region ===getRoomDetail
public class getRoomDetail : NetMessage
{
    public int token = 0;
    public JsonObject awardList;

    public getRoomDetail(JsonObject js)
        : base("getRoomDetail", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // Both values are nested in an inner "result" object. If that is not an object, the
            // cast yields null, result["token"] throws, and token stays 0.
            JsonObject result = js["result"] as JsonObject;
            this.token = System.Convert.ToInt32(result["token"]);
            this.awardList = result["awardList"] as JsonObject;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get getRoomDetail Error");
        }
    }
}
#endregion

#region ===cancelRegistration
public class cancelRegistration : NetMessage
{
    public bool result;

    public cancelRegistration(SimpleJson.JsonObject js)
        : base("cancelRegistration", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // A JSON true boxed as bool prints as "True", which bool.Parse accepts because it
            // ignores case. A missing key throws and result stays false.
            this.result = bool.Parse(js["result"].ToString());
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get cancelRegistration Error");
        }
    }
}
#endregion

#region ===recommendHomePage
public class recommendHomePage : NetMessage
{
    public string inviteCode;
    public int inviteNum = -1;
    public int isGainRecommedAward = -1;
    public JsonObject boxStatus;

    public recommendHomePage(JsonObject js)
        : base("recommendHomePage", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.inviteCode = js["inviteCode"].ToString();
            this.inviteNum = int.Parse(js["recommendNum"].ToString());
            this.isGainRecommedAward = int.Parse(js["isGainRecommedAward"].ToString());
            this.boxStatus = js["awardJson"] as JsonObject;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get recommendHomePage Error");
        }
    }
}
#endregion

#region ===changeAchievement
public class changeAchievement : NetMessage
{
    public bool result;

    public changeAchievement(SimpleJson.JsonObject js)
        : base("changeAchievement", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // A missing "result" key gives false without throwing; only a present but unparseable
            // value reaches the catch.
            this.result = js.ContainsKey("result") ? bool.Parse(js["result"].ToString()) : false;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get changeAchievement Error");
        }
    }
}
#endregion

#region ===achievementPlayed
public class achievementPlayed : NetMessage
{
    public bool result;

    public achievementPlayed(SimpleJson.JsonObject js)
        : base("achievementPlayed", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = js.ContainsKey("result") ? bool.Parse(js["result"].ToString()) : false;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get achievementPlayed Error");
        }
    }
}
#endregion

#region ===recommendToFriends
public class recommendToFriends : NetMessage
{
    public bool result;
    public string tip;

    public recommendToFriends(JsonObject js)
        : base("recommendToFriends", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // Both keys are required. If "message" is missing, result has already been set, so the
            // object can hold result true with tip still null.
            this.result = bool.Parse(js["result"].ToString());
            this.tip = js["message"].ToString();
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get recommendToFriends Error");
        }
    }
}
#endregion

#region ===beRecommend
public class beRecommend : NetMessage
{
    public bool result;
    public string tip;

    public beRecommend(JsonObject js)
        : base("beRecommend", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = bool.Parse(js["result"].ToString());
            this.tip = js["message"].ToString();
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get beRecommend Error");
        }
    }
}
#endregion

#region ===getGunOrForgeAward
public class getGunOrForgeAward : NetMessage
{
    public int result;
    public List<Item> awards = new List<Item>();

    public getGunOrForgeAward(JsonObject js)
        : base("getGunOrForgeAward", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            result = Utils.TryParseInt(js["status"]);
            // The award object is optional. Each of its key/value pairs is parsed to two ints and
            // becomes one Item in awards, in the order Utils.ForEach visits them.
            var award = js.ContainsKey("award") ? js["award"] as JsonObject : null;
            if (award != null)
            {
                Utils.ForEach(award, (k, v) =>
                {
                    awards.Add(new Item(Utils.TryParseInt(k), Utils.TryParseInt(v)));
                });
            }
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get beRecommend Error");
        }
    }
}
#endregion

#region ===requestSitDown
public class requestSitDown : NetMessage
{
    public int result = -1;

    public requestSitDown(SimpleJson.JsonObject js)
        : base("requestSitDown", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToInt32(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get requestSitDown Error");
        }
    }
}
#endregion

#region ===requestRank
public class requestRank : NetMessage
{
    public bool result = false;
    public JsonObject message;
    public int remainTime = 1000;
    public ulong awardPoolValue = 1000;
    public ulong lastWeekPoolValue = 1000;
    public int selfRank = -1;

    private JsonObject self;
    public JsonObject LastWeekDeatil;
    public JsonObject LastWeekRank;
    public List<object> rankList;
    public ulong selfValue;

    public requestRank(JsonObject js)
        : base("requestRank", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // This is a direct unbox, so it throws when "result" holds anything but a boxed bool,
            // for example a number. That throw sets AnalysisDone to false and skips the rest.
            result = (bool)js["result"];
            message = Utils.GetJson(js, "message");
            self = Utils.GetJson(message, "selfRank");
            LastWeekDeatil = Utils.GetJson(message, "lastWeekDetails");
            LastWeekRank = Utils.GetJson(message, "lastWeekRank");
            // A SimpleJson JsonArray derives from List<object>, so a JSON array passes this cast.
            // Any other value yields null.
            rankList = message["rankList"] as List<object>;
            // The fallbacks of 1000 match the field initializers, so a missing key and an unparsed
            // reply look the same to callers.
            remainTime = Utils.GetInt(message, "remainTime", 1000);
            awardPoolValue = Utils.GetULong(message, "awardPoolValue", 1000);
            lastWeekPoolValue = Utils.GetULong(message, "lastWeekPoolValue", 1000);
            // selfRank and selfValue come from the nested "selfRank" object, not from "message"
            // directly.
            selfRank = Utils.GetInt(self, "rank", -1);
            selfValue = Utils.GetULong(self, "value", 0);
            AnalysisDone = true;
        }
        catch (System.Exception)
        {
            this.AnalysisDone = false;
            Debuger.LogError("@Error Get requestRank Error");
        }
    }
}
#endregion

#region ===gainAlms
public class gainAlms : NetMessage
{
    public int result = -1;

    public gainAlms(SimpleJson.JsonObject js)
        : base("gainAlms", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToInt32(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get gainAlms Error");
        }
    }
}
#endregion

#region ===gainDailyReward
public class gainDailyReward : NetMessage
{
    public int result = -1;

    public gainDailyReward(SimpleJson.JsonObject js)
        : base("gainDailyReward", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToInt32(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get gainDailyReward Error");
        }
    }
}
#endregion

#region ===gainBoxReward
public class gainBoxReward : NetMessage
{
    public int result = 100;
    public int boxRewardId = -1;
    public List<Item> AwardList = new List<Item>();

    public gainBoxReward(SimpleJson.JsonObject js)
        : base("gainBoxReward", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // result starts at 100 rather than -1 and keeps that value when "status" cannot be
            // read.
            this.result = System.Convert.ToInt32(js["status"]);
            this.boxRewardId = Utils.GetInt(js, "boxRewardId", -1);
            var data = Utils.GetJson(js, "data");
            // Each key of "data" is parsed as an item id and paired with its parsed value. Items
            // added before an exception stay in AwardList.
            foreach (var key in data.Keys)
            {
                AwardList.Add(new Item(Utils.TryParseInt(key), Utils.TryParseInt(data[key])));
            }
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get gainBoxReward Error");
        }
    }
}
#endregion

#region ===buyGoodsFromShop
public class buyGoodsFromShop : NetMessage
{
    public bool result;
    public string message;
    public int times = 0;
    public int serverLimit = 0;

    public buyGoodsFromShop(SimpleJson.JsonObject js)
        : base("buyGoodsFromShop", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToBoolean(js["result"]);
            // On success "message" is an object of objects, while on failure it is a plain string
            // that is stored as text.
            if (this.result)
            {
                var json = Utils.GetJson(js, "message");
                // Every entry overwrites times and serverLimit, so only the last entry visited
                // counts. With entries {"a":{"times":1},"b":{"times":3}}, times ends as 3 and
                // serverLimit as -1, since "b" has no "serverLimit".
                Utils.ForEach(json, (s, o) =>
                {
                    JsonObject o1 = o as JsonObject;
                    times = Utils.GetInt(o1, "times", -1);
                    serverLimit = Utils.GetInt(o1, "serverLimit", -1);
                });
            }
            else
            {
                this.message = Utils.GetString(js, "message", string.Empty);
            }
            this.AnalysisDone = true;
        }
        catch (System.Exception)
        {
            this.AnalysisDone = false;
            // Unlike the other messages, this failure path logs through NGUIDebug and appends the
            // raw JSON text.
            NGUIDebug.Log(new object[]
            {
                "@Error Get buyGoodsFromShop Error"+js.ToString()
            });
        }
    }
}
#endregion

#region ===useMultiProps
public class useMultiProps : NetMessage
{
    public EN_USEMULTIPROPS_RESULT result;

    public useMultiProps(SimpleJson.JsonObject js)
        : base("useMultiProps", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // The number is read as a 64-bit value and then cast to the enum, so no range check is
            // applied.
            this.result = (EN_USEMULTIPROPS_RESULT)System.Convert.ToInt64(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get useMultiProps Error");
        }
    }
}
#endregion

#region ===donateByNickName
public class donateByNickName : NetMessage
{
    public int result = -1;

    public donateByNickName(SimpleJson.JsonObject js)
        : base("donateByNickName", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToInt32(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get donateByNickName Error");
        }
    }
}
#endregion

#region ===registration
public class registration : NetMessage
{
    public int result = -1;

    public registration(SimpleJson.JsonObject js)
        : base("registration", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = System.Convert.ToInt32(js["result"]);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get registration Error");
        }
    }
}
#endregion

#region ===openLuckyAward
public class openLuckyAward : NetMessage
{
    public bool result;
    public int code;
    public List<Item> awards = new List<Item>();

    public openLuckyAward(SimpleJson.JsonObject js)
        : base("openLuckyAward", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = js.ContainsKey("result") ? bool.Parse(js["result"].ToString()) : false;
            this.code = Utils.GetInt(js, "code", 0);
            this.awards = Item.CreateItemListFromJson(Utils.GetJson(js, "award"));
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get openLuckyAward Error");
        }
    }
}

#endregion

#region ===getGroundInfo
public class getGroundInfo : NetMessage
{
    public string name;
    public string id;
    public string data;

    public getGroundInfo(SimpleJson.JsonObject js)
        : base("getGroundInfo", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            name = Utils.GetString(js, "name", string.Empty);
            id = Utils.GetString(js, "id", string.Empty);
            var encode = System.Text.Encoding.Default;
            // data is name followed by id, encoded with the platform default encoding and decoded
            // as UTF-8. For ASCII text the result equals the plain concatenation.
            var bytes = encode.GetBytes(name + id);
            data = Encoding.UTF8.GetString(bytes);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get getGroundInfo Error");
        }
    }
}
#endregion

#region ===dealLuckyDraw
public class dealLuckyDraw : NetMessage
{
    public int result;

    public dealLuckyDraw(SimpleJson.JsonObject js)
        : base("dealLuckyDraw", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // A missing "result" key gives 0 without throwing.
            this.result = js.ContainsKey("result") ? System.Convert.ToInt32(js["result"]) : 0;
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get dealLuckyDraw Error");
        }
    }
}

#endregion

#region ===waterMarginStart

public class waterMarginStart : NetMessage
{
    public bool result;
    public List<int> maryAward;

    public waterMarginStart(SimpleJson.JsonObject js)
        : base("waterMarginStart", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // "isValid" gates all further parsing: when it is false, none of the MajorGameMgr or
            // MaryGameMgr state below is changed.
            this.result = System.Convert.ToBoolean(js["isValid"]);
            if (this.result)
            {
                // The grid is fixed at 3 rows by 5 columns. Missing cells stay 0, and extra rows
                // or columns throw before EndCells is assigned.
                int[,] endCells = new int[3, 5];
                JsonArray jsonList = js["patternList"] as JsonArray;
                for (int i = 0; i < jsonList.Count; i++)
                {
                    JsonArray temp = jsonList[i] as JsonArray;
                    for (int j = 0; j < temp.Count; j++)
                    {
                        endCells[i, j] = System.Convert.ToInt32(temp[j]);
                    }
                }
                MajorGameMgr.Instance().EndCells = endCells;

                MajorGameMgr.Instance().FullAwardType = (EN_AWARD_TYPE)System.Convert.ToInt32(js["fullAwardType"]);
                // maxType starts from the full award type and is then raised by every winning
                // round's left and right types.
                EN_AWARD_TYPE maxType = MajorGameMgr.Instance().FullAwardType;

                // ShowList is cleared before the loop, so rounds from an earlier reply do not
                // remain.
                MajorGameMgr.Instance().ShowList.Clear();
                JsonArray normalListJson = js["normalAwardArray"] as JsonArray;
                for (int i = 0; i < normalListJson.Count; i++)
                {
                    JsonArray singleRoundJson = normalListJson[i] as JsonArray;
                    LineAward singleRound = new LineAward
                    {
                        fromLeft = (EN_AWARD_TYPE)System.Convert.ToInt32(singleRoundJson[0]),
                        fromRight = (EN_AWARD_TYPE)System.Convert.ToInt32(singleRoundJson[1]),
                        isWin = !(System.Convert.ToInt32(singleRoundJson[0]) == 38 && System.Convert.ToInt32(singleRoundJson[1]) == 38),
                    };
                    // A round counts as not won only when both of its entries equal 38; any other
                    // pair is treated as a win.
                    if (singleRound.isWin)
                    {
                        if (singleRound.fromLeft != EN_AWARD_TYPE.Award_NULL)
                        {
                            // An Award_NULL maxType is replaced outright; otherwise the larger
                            // enum value is kept. For example, if maxType is 5 and fromLeft is 7,
                            // maxType becomes 7.
                            maxType = maxType == EN_AWARD_TYPE.Award_NULL ? singleRound.fromLeft : (EN_AWARD_TYPE)Mathf.Max((int)maxType, (int)singleRound.fromLeft);
                        }
                        if (singleRound.fromRight != EN_AWARD_TYPE.Award_NULL)
                        {
                            maxType = maxType == EN_AWARD_TYPE.Award_NULL ? singleRound.fromRight : (EN_AWARD_TYPE)Mathf.Max((int)maxType, (int)singleRound.fromRight);
                        }
                    }
                    MajorGameMgr.Instance().ShowList[i] = singleRound;
                }

                // MaxAwardType is written only after every round has been scanned, so it reflects
                // the whole normalAwardArray.
                MajorGameMgr.Instance().MaxAwardType = maxType;

                // "maryResultArray" is required. An empty array sets EnterMaryGame to false and
                // leaves MaryGameMgr's previous round list untouched.
                MajorGameMgr.Instance().EnterMaryGame = (js["maryResultArray"] as JsonArray).Count > 0;
                if (MajorGameMgr.Instance().EnterMaryGame)
                {
                    JsonArray maryResultArray = js["maryResultArray"] as JsonArray;
                    List<MarySingleRound> roundlistTemp = new List<MarySingleRound>();
                    for (int i = 0; i < maryResultArray.Count; i++)
                    {
                        // Each element's text form is handed to the MarySingleRound constructor,
                        // which parses it.
                        roundlistTemp.Add(new MarySingleRound(maryResultArray[i].ToString()));
                    }
                    MaryGameMgr.Instance().mMarySingleRound = roundlistTemp;
                }
                // The gold values are written last. An exception earlier in the block leaves
                // EndCells and the award fields already updated but LastGold and WinGold
                // unchanged.
                MajorGameMgr.Instance().LastGold = System.Convert.ToInt64(js["curGold"]);
                MajorGameMgr.Instance().WinGold = System.Convert.ToUInt64(js["marginGold"]);
            }
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get waterMarginStart Error");
        }
    }
}
#endregion

public class getWaterMarginRecord : NetMessage
{
    public int code;

    public getWaterMarginRecord(SimpleJson.JsonObject js)
        : base("getWaterMarginRecord", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.code = System.Convert.ToInt32(js["code"]);
            // Only code 0 carries records. The list is replaced with a new one, not appended to,
            // and LastRecordTime is set before it.
            if (this.code == 0)
            {
                MajorGameMgr.Instance().LastRecordTime = js["time"].ToString();

                MajorGameMgr.Instance().RecordMessageList = new List<RecordMessage>();

                JsonArray tempList = js["recordList"] as JsonArray;
                for (int i = 0; i < tempList.Count; i++)
                {
                    MajorGameMgr.Instance().RecordMessageList.Add(new RecordMessage(tempList[i].ToString()));
                }
            }
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get getWaterMarginRecord Error");
        }
    }
}


public class getPlayerBagInfo : NetMessage
{
    public getPlayerBagInfo(JsonObject js)
        : base("getPlayerBagInfo", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // All parsing happens in NetMgr.OnInitBag; this class stores no fields of its own.
            NetMgr.Instance().OnInitBag(js);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get getPlayerBagInfo Error");
        }
    }
}

public class checkPlayerNickName:NetMessage
{
    public bool needCost;

    public checkPlayerNickName(JsonObject js)
        : base("checkPlayerNickName", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            needCost = Utils.GetBool(js, "needCost", false);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get checkPlayerNickName Error");
        }
    }
}

public class queryDailyChargeInfo : NetMessage
{
    public bool needShow;
    public string showString;

    public queryDailyChargeInfo(JsonObject js)
        : base("queryDailyChargeInfo", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            // Both totals default to 0. before is the earlier total and now the current one, and
            // each threshold fires only when now has reached it while the increase since before is
            // smaller than that threshold.
            int before = Utils.GetInt(js, "lastChargePrice", 0);
            int now = Utils.GetInt(js, "totalPrice", 0);
            // Example: before 2500 and now 3200 gives an increase of 700 < 3000 with now ≥ 3000,
            // so the prompt shows. With before 0 and now 3200, the increase of 3200 fails the
            // first test, and now is below 5000 and 7000, so needShow is false.
            if((now-before)<3000 && now >= 3000)
            {
                needShow = true;
                showString = string.Format( Localization.Get("TEXT_CHARGE_TOOMUCH"), now);
            }
            else if ((now - before) < 5000 && now >= 5000)
            {
                needShow = true;
                showString = string.Format(Localization.Get("TEXT_CHARGE_TOOMUCH"), now);
            }
            else if ((now - before) < 7000 && now >= 7000)
            {
                needShow = true;
                showString = string.Format(Localization.Get("TEXT_CHARGE_TOOMUCH"), now);
            }
            else
            {
                // If the try block throws, needShow keeps its default false and showString stays
                // null.
                needShow = false;
            }
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get queryDailyChargeInfo Error");
        }
    }
}

public class getMotnthCardAward : NetMessage
{
    public JsonObject Awards;
    public int result = -1;
    public getMotnthCardAward(JsonObject js)
        : base("getMotnthCardAward", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = Utils.TryParseInt(js["status"]);
            // Awards are read only when status is 1; for any other status they stay null.
            if (result == 1)
            {
                Awards = js["awards"] as JsonObject;
            }
            AnalysisDone = true;
        }
        catch (System.Exception)
        {
            AnalysisDone = false;
        }
    }
}

public class SendChatMsgNew : NetMessage
{
    public int result = -1;
    /// <summary>
    /// This default text remains for negative results that the switch does not list, such as -1 or
    /// -7, unless the "msg" object overrides it.
    /// </summary>
    public string message = Localization.Get("TEXT_ITEM_ERROR_01");

    public SendChatMsgNew(JsonObject js)
        : base("SendChatMsgNew", js, "{0}:<color=darkblue>{1}</color>")
    {
        try
        {
            this.result = Utils.GetInt(js, "result", -1);
            // Any non-negative result clears the message, so an empty string means success.
            if (this.result >= 0)
            {
                this.message = string.Empty;
            }
            else
            {
                switch (this.result)
                {
                    case -2:
                        this.message = Localization.Get("TEXT_ITEM_ERROR_02");
                        break;
                    case -3:
                        this.message = Localization.Get("TEXT_ITEM_ERROR_03");
                        break;
                    case -4:
                        this.message = Localization.Get("TEXT_ITEM_ERROR_04");
                        break;
                    case -5:
                        this.message = Localization.Get("TEXT_ITEM_ERROR_05");
                        break;
                    case -6:
                        this.message = Localization.Get("TEXT_ITEM_ERROR_06");
                        break;
                }
                // A non-empty "msg" object overrides the code-based text. A temporary entry
                // changes the text only when "endTime" is non-empty.
                JsonObject json = Utils.GetJson(js, "msg");
                if (json.Count > 0)
                {
                    int isForever = Utils.GetInt(json, "isForever", -1);
                    if (isForever == 1) // 永久禁言
                    {
                        this.message = Localization.Get("TEXT_ITEM_ERROR_07");
                    }
                    else if (isForever == 0) // 临时禁言
                    {
                        string endTime = Utils.GetString(json, "endTime", string.Empty);
                        if (!string.IsNullOrEmpty(endTime))
                        {
                            this.message = string.Format(Localization.Get("TEXT_ITEM_ERROR_08"), endTime);
                        }
                    }
                }
            }
            this.AnalysisDone = true;
        }
        catch (Exception)
        {
            this.AnalysisDone = false;
        }
    }
}
#endregion

public class ON_ADDFISH
{
    public List<object> fishIdList;
    public int count = 0;
    public FishType FishType;
    public int PthType = -1;
    public int FishTime = -1;

    public ON_ADDFISH(SimpleJson.JsonObject js)
    {
        // The list is created before the try block, so it is never null even when parsing fails.
        this.fishIdList = new List<object>();
        Debuger.Log("ON_ADDFISH:<color=purple>" + js.ToString() + "</color>");
        try
        {
            JsonArray ja = Utils.GetArray(js, "fishIDs");
            foreach (var obj in ja)
            {
                // Null entries are skipped, so count, taken after the loop, can be smaller than
                // the length of the "fishIDs" array.
                if (obj != null)
                {
                    this.fishIdList.Add(obj);
                }
            }
            // fishType is cast to the enum as it arrives; the -1 fallback is not checked against
            // FishType's defined values.
            this.FishType = (FishType)Utils.GetInt(js, "fishType", -1);
            this.count = fishIdList.Count;
            this.PthType = Utils.GetInt(js, "fishPath", -1);
            this.FishTime = Utils.GetInt(js, "runTime", -1);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get ON_ADDFISH Error");
        }
    }
}

public class ON_OTHERSHOOT
{
    public int ChairId;
    public float Angle;
    public int EquipmentId;
    public int Id;
    public int rate;
    public ulong money;
    public int rageSkillId;
    public int token;
    public ulong nuclear;

    public ON_OTHERSHOOT(SimpleJson.JsonObject js)
    {
        try
        {
            this.ChairId = Utils.GetInt(js, "chairID", -1);
            this.Angle = Utils.GetFloat(js, "gunAngleValue", 0f);
            this.EquipmentId = Utils.GetInt(js, "gunTypeValue", -1);
            // Convert.ToSByte throws OverflowException outside -128..127. For example, a gunID of
            // 200 keeps the three values already read, while Id, rate, money, rageSkillId, token
            // and nuclear stay at 0.
            this.Id = System.Convert.ToSByte(js["gunID"]);
            this.rate = Utils.GetInt(js, "gunValue", -1);
            this.money = Utils.GetULong(js, "gold", 0);
            this.rageSkillId = Utils.GetInt(js, "rageSkillId", -1);
            this.token = Utils.GetInt(js, "token", -1);
            this.nuclear = Utils.GetULong(js, "nuclear", 0);
        }
        catch (System.Exception)
        {
            Debuger.LogError("@Error Get ON_OTHERSHOOT Error");
        }
    }
}
