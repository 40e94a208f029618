/*
 * Turns JSON messages from the game server into plain client-side objects, one class per message,
 * each filled in by a constructor that takes a JsonObject. Required keys are indexed directly and
 * converted with Convert or Parse. Optional keys are guarded by ContainsKey or read through Utils
 * helpers that take a default value. Every constructor wraps its parsing in try/catch, so an
 * exception never leaves the constructor: fields assigned before the failing key keep their
 * values, and later ones stay at their initial values. Many constructors first log the raw
 * message; the two that derive from NetMessage pass a name, the message and a format string to the
 * base constructor instead.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class ON_DELETEFISH
{
    public List<object> list;
    public int chairId;
    /// <summary>
    /// Created at declaration, so the list is empty rather than null even when parsing fails before
    /// the actions are read.
    /// </summary>
    public List<EN_FISH_DEAD_ACTION> actionList = new List<EN_FISH_DEAD_ACTION>();
    public int totleRate;
    public ulong money;
    public ulong score;
    public int chips;
    public ulong exp;
    public ulong nuclear;
    public int skillID;
    public int skillRate;
    public bool isSkill;
    public int skillGold;
    public float rageSkillValue;
    public ulong totalFishScore;
    /// <summary>
    /// 杀死鱼的json格式
    /// </summary>
    public ON_DELETEFISH(JsonObject js)
    {
        // Order matters here: if FishList or chairID throws, every later field keeps its type
        // default, so skillID ends up 0 rather than the -1 it gets when the key is simply absent.
        try
        {
            // The fish entries are kept as raw objects for later code to read; "as" leaves the
            // field null if the value is not a list.
            list = js["FishList"] as List<object>;
            chairId = Convert.ToInt32(js["chairID"]);
            // Absent currency-like keys fall back to 0 rather than throwing.
            money = js.ContainsKey("gold") ? Convert.ToUInt64(js["gold"]) : 0;
            score = js.ContainsKey("score") ? Convert.ToUInt64(js["score"]) : 0;
            chips = js.ContainsKey("token") ? Convert.ToInt32(js["token"]) : 0;
            exp = js.ContainsKey("exp") ? Convert.ToUInt64(js["exp"]) : 0;
            totleRate = js.ContainsKey("totalBet") ? Convert.ToInt32(js["totalBet"]) : 0;
            skillID = Utils.GetInt(js, "skillID", -1);
            skillRate = Utils.GetInt(js, "skillValue", -1);
            // Only the key's presence counts, so a message carrying skillGold with any value, even
            // -1, sets isSkill to true.
            isSkill = js.ContainsKey("skillGold");
            skillGold = Utils.GetInt(js, "skillGold", -1);
            Utils.GetArray(js, "actions").ForEach(k =>
            {
                // The enum cast does not check the value, so a number with no matching
                // EN_FISH_DEAD_ACTION member is stored as an unnamed enum value.
                actionList.Add((EN_FISH_DEAD_ACTION)Utils.TryParseInt(k));
            });
            rageSkillValue = Utils.GetFloat(js, "rageSkillValue", 0);
            totalFishScore = Utils.GetULong(js, "totalFishScore", 0);
            nuclear = Utils.GetULong(js, "nuclear", 0);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_DELETEFISH Error");
        }
    }
}

public class ON_ClearFISH
{
    public int senceId;
    public int fishArry;
    public ON_ClearFISH(JsonObject js)
    {
        try
        {
            // Both keys are required, so a conversion failure on sceneID also leaves fishArry at
            // 0.
            senceId = Convert.ToInt32(js["sceneID"]);
            fishArry = Convert.ToInt32(js["fishArrayID"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_ClearFISH Error");
        }
    }

}
public class ON_UserLeaveRoom
{
    public int chairId;

    public ON_UserLeaveRoom(JsonObject js)
    {
        Debuger.Log("ON_UserLeaveRoom:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // chairID is the only data this message carries.
            chairId = Convert.ToInt32(js["chairID"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_UserLeaveRoom Error");
        }
    }
}

public class ON_SitDown
{
    public int tableId;
    public int chairID;
    public int senceID;
    public int roomID;
    public int popGameLevelId;
    public int popGameRewardLevelId;
    public int skillID;
    public bool isBuy;
    public List<object> playerlist_msg;
    public ulong totalFishScore;
    public int ownerUid;
    public ON_SitDown(JsonObject js)
    {
        Debuger.Log("ON_SitDown:<color=purple>" + js.ToString() + "</color>");

        try
        {
            tableId = Convert.ToInt32(js["tableID"]);
            chairID = Convert.ToInt32(js["chairID"]);
            senceID = Convert.ToInt32(js["sceneID"]);
            // Optional ids default to -1 when absent, while the required ids above fall into the
            // catch instead.
            roomID = Utils.GetInt(js, "roomID", -1);
            skillID = Utils.GetInt(js, "skillID", -1);
            // isBuy is read only when a skill is present; for example, with skillID absent it
            // becomes -1 and isBuy stays false even if the message has isBuy true.
            isBuy = skillID > 0 ? Utils.GetBool(js, "isBuy", false) : false;
            // Both checkpoint ids default to 1, not -1, when the key is absent.
            popGameLevelId = Utils.GetInt(js, "upperCheckpointID", 1);
            popGameRewardLevelId = Utils.GetInt(js, "checkpointRewardID", 1);
            // Null when the key is missing or its value is not a list.
            playerlist_msg = js.ContainsKey("list") ? js["list"] as List<object> : null;
            totalFishScore = Utils.GetULong(js, "totalFishScore", 0);
            ownerUid = Utils.GetInt(js, "ownerUid", -1);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_SitDown Error");
        }
    }

}

public class ON_AdminRobot
{
    public int chairId;
    public List<object> robotlist;
    public ON_AdminRobot(JsonObject js)
    {
        Debuger.Log("ON_AdminRobot:<color=purple>" + js.ToString() + "</color>");

        try
        {
            // chairID is optional here (-1 when absent), but robotChairIDs is indexed directly.
            chairId = js.ContainsKey("chairID") ? Convert.ToInt32(js["chairID"]) : -1;
            robotlist = js["robotChairIDs"] as List<object>;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_AdminRobot Error");
        }
    }

}
public class ON_CreateBoss
{
    public int bossId;
    public int leftTime;
    public int partNum;
    public List<object> boss;
    public List<object> parts;
    public ON_CreateBoss(JsonObject js)
    {
        Debuger.Log("ON_CreateBoss:<color=purple>" + js.ToString() + "</color>");
        try
        {
            bossId = Convert.ToInt32(js["bossID"]);
            // Integer division truncates, so a restTime of 2500 ms becomes 2 seconds and anything
            // under 1000 ms becomes 0.
            leftTime = Convert.ToInt32(js["restTime"]) / 1000; //服务器传时候是毫秒
            partNum = Convert.ToInt32(js["partNum"]);
            boss = js.ContainsKey("bossPosition") ? js["bossPosition"] as List<object> : null;
            // Either position list may be null, so consumers need to check before iterating.
            parts = js.ContainsKey("partsPosition") ? js["partsPosition"] as List<object> : null;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_CreateBoss Error");
        }
    }
}

/// <summary>
/// boss部件被击落
/// </summary>
public class ON_ShootDownBossPart
{
    public int chairId;
    public int award;
    public int partId;
    public ON_ShootDownBossPart(JsonObject js)
    {
        Debuger.Log("ON_ShootDownBossPart:<color=purple>" + js.ToString() + "</color>");
        try 
        {
            // bossPartID and chairID are required; award falls back to -1 when absent.
            partId = Convert.ToInt32(js["bossPartID"]);
            chairId = Convert.ToInt32(js["chairID"]);
            award = js.ContainsKey("award") ? Convert.ToInt32(js["award"]) : -1;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_ShootDownBossPart Error");
        }
    }
}

public class ON_CatchBossPart
{
    public int FishId;
    public int ChairId;
    public ulong money;  // 抓到的金钱
    public ulong score;
    public int award;
    public ulong exp;
    public JsonObject item; // null 表示没有抓到道具
    public ON_CatchBossPart(JsonObject js)
    {
        Debuger.Log("ON_CatchBossPart:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // FishId holds the boss part id, taken from the same key that ON_ShootDownBossPart
            // stores as partId.
            FishId = Convert.ToInt32(js["bossPartID"]);
            ChairId = Convert.ToInt32(js["chairID"]);
            money = Convert.ToUInt64(js["gold"]);
            score = Convert.ToUInt64(js["score"]);
            award = Convert.ToInt32(js["award"]);
            exp = Convert.ToUInt64(js["exp"]);
            // This is a direct cast rather than "as", so a non-object item value throws and is
            // caught; the fields above are already set, and item stays null.
            item = js.ContainsKey("item") ? (JsonObject)js["item"] : null;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_CatchBossPart Error");
        }
    }
}

public class ON_CatchBoss
{
    public int ChairId;
    public ulong money;  // 抓到的金钱
    public ulong score;
    public int award;
    public ulong exp;
    public JsonObject item; // null 表示没有抓到道具
    public ON_CatchBoss(JsonObject js)
    {
        Debuger.Log("ON_CatchBoss:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // Every key except item is required; a failure partway leaves the later fields at 0.
            ChairId = Convert.ToInt32(js["chairID"]);
            money = Convert.ToUInt64(js["gold"]);
            score = Convert.ToUInt64(js["score"]);
            award = Convert.ToInt32(js["award"]);
            exp = Convert.ToUInt64(js["exp"]);
            item = js.ContainsKey("item") ? (JsonObject)js["item"] : null;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_CatchBoss Error");
        }
    }
}

public class ON_Skill
{
    public int ChairId; // 发动技能的玩家
    public int SkillId;

    public ON_Skill(JsonObject js)
    {
        Debuger.Log("ON_Skill:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // The chair comes from the AttackedChairID key, not from chairID as in the other
            // messages.
            ChairId = Convert.ToInt32(js["AttackedChairID"]);
            // For example, a server skillID of 2003 gives SkillId 3.
            SkillId = Convert.ToInt32(js["skillID"]) - 2000; // 获得技能的编号，要减去服务器偏移值。
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_Skill Error");
        }
    }
}

public class ON_ChangeBossRoomState
{
    public int RoomID;
    public bool IsOpen;

    public ON_ChangeBossRoomState(JsonObject js)
    {
        try
        {
            RoomID = Convert.ToInt32(js["roomID"]);
            // Only exactly 1 counts as open, so values such as 2 or 0 both give false.
            IsOpen = Convert.ToInt32(js["isOpen"]) == 1 ? true : false;
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_ChangeBossRoomState Error");
        }
    }
}

public class ON_ChangePrizeRoomStatus
{
    public int RoomID;
    public int Status;
    public ON_ChangePrizeRoomStatus(JsonObject js)
    {
        try
        {
            RoomID = Convert.ToInt32(js["roomID"]);
            // Status is kept as the raw integer from the server, with no mapping here.
            Status = Convert.ToInt32(js["status"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_ChangePrizeRoomStatus Error");
        }
    }
}

public class ON_ChangePrizeRoomPeople
{
    public int RoomID;
    public int RestrationNum;
    public ON_ChangePrizeRoomPeople(JsonObject js)
    {
        try
        {
            RoomID = Convert.ToInt32(js["roomID"]);
            // regNum is stored as RestrationNum.
            RestrationNum = Convert.ToInt32(js["regNum"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_ChangePrizeRoomPeople Error");
        }
    }
}

public class ON_NewGameStart
{
    public int RoomID;
    public string RoomName;
    public ON_NewGameStart(JsonObject js)
    {
        Debuger.Log("ON_NewGameStart:<color=purple>" + js.ToString() + "</color>");
        try
        {
            RoomID = Convert.ToInt32(js["roomID"]);
            // Convert.ToString turns a missing or null value into an empty string rather than
            // throwing.
            RoomName = Convert.ToString(js["gameName"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_NewGameStart Error");
        }
    }
}

public class ON_GameOpenTime
{
    public int RoomID;
    public string OpenTime;
    public ON_GameOpenTime(JsonObject js)
    {
        Debuger.Log("ON_GameOpenTime:<color=purple>" + js.ToString() + "</color>");
        try
        {
            RoomID = Convert.ToInt32(js["roomID"]);
            OpenTime = Convert.ToString(js["openTime"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_GameOpenTime Error");
        }
    }
}


/// <summary>
/// boss时候给玩家的奖励
/// </summary>
public class ON_GetGoldByShootBOSS
{
    public int chairId; 
    public int award;  // 金钱数
    public ulong money;
    public ulong score;
    public ulong exp;

    public ON_GetGoldByShootBOSS(JsonObject js)
    {
        Debuger.Log("ON_GetGoldByShootBOSS:<color=purple>" + js.ToString() + "</color>");
        try
        {
            chairId = Convert.ToInt32(js["chairID"]);
            money = Convert.ToUInt64(js["gold"]);
            score = Convert.ToUInt64(js["score"]);
            exp = Convert.ToUInt64(js["exp"]);
            // award is read last, so a failure on gold, score or exp leaves it at 0.
            award = Convert.ToInt32(js["award"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_GetGoldByShootBOSS Error");
        }
    }
}

public class ON_GetBOSSAward
{
    public JsonObject list;
    public int score;
    public int rank;
    public ON_GetBOSSAward(JsonObject js)
    {
        Debuger.Log("ON_GetBOSSAward:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // This reads the capitalized key Award, while ON_PrizeRoomLastRank reads award; the
            // cast throws if the value is not an object.
            list = (JsonObject)js["Award"];
            score = Convert.ToInt32(js["score"]);
            rank = Convert.ToInt32(js["rank"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_GetBOSSAward Error");
        }
    }
}

public class ON_PrizeRoomRankPlayers
{
    public string championName;
    public int championScore;
    public int selfrank;
    public int selfscore;
    public int roomId;
    public ON_PrizeRoomRankPlayers(JsonObject js)
    {
        Debuger.Log("ON_PrizeRoomRankPlayers:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // Calling ToString on a null value throws and is caught, leaving every field at its
            // default.
            championName = js["account"].ToString();
            championScore = Convert.ToInt32(js["score"]);
            selfrank = Convert.ToInt32(js["selfRank"]);
            selfscore = Convert.ToInt32(js["selfScore"]);
            roomId = Convert.ToInt32(js["roomID"]);
        }
        catch (Exception) 
        {
            Debuger.LogError("@Error Get ON_PrizeRoomRankPlayers Error");
        }
    }
}

public class ON_SysMatchTime
{
    public int time;
    public int challengeTime;
    public ON_SysMatchTime(JsonObject js)
    {
        Debuger.Log("ON_SysMatchTime:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // Parsing the text form means a fractional value such as 12.5 throws here instead of
            // being rounded the way Convert.ToInt32 would round it.
            time = int.Parse(js["remainTime"].ToString());
            challengeTime = int.Parse(js["remainChallengeTimes"].ToString());
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_SysMatchTime Error");
        }
    }
}

public class ON_PrizeRoomLastRank
{
    public int selfrank;
    public int selfscore;
    public int roomId;
    public JsonObject award;
    public ON_PrizeRoomLastRank(JsonObject js)
    {
        Debuger.Log("ON_PrizeRoomLastRank:<color=purple>" + js.ToString() + "</color>");
        try
        {
            // selfRank, selfScore and roomID go through int parsing of their text, so the same
            // fraction rule as ON_SysMatchTime applies.
            selfrank = Int32.Parse(js["selfRank"].ToString());
            selfscore = Int32.Parse(js["selfScore"].ToString());
            roomId = Int32.Parse(js["roomID"].ToString());
            award = (JsonObject)js["award"];
        }
        catch(Exception)
        {
            Debuger.LogError("@Error Get ON_PrizeRoomLastRank Error");
        }
    }
}

public class ON_SysChargeResult : NetMessage
{
    public bool result;
    /// <summary>
    /// Initialized to -1 so it stays -1 if result fails to convert before goodsID is read.
    /// </summary>
    public int goodsId = -1;

    public ON_SysChargeResult(JsonObject js) : base("ON_SysChargeResult", js, "{0}:<color=purple>{1}</color>")
    {
        try
        {
            // Convert.ToBoolean accepts a bool, a nonzero or zero number, or the strings "true"
            // and "false"; other strings throw.
            result = Convert.ToBoolean(js["result"]);
            goodsId = Utils.GetInt(js, "goodsID", -1);
            // Set only after both reads succeed, so callers can tell a fully parsed message from a
            // partial one.
            AnalysisDone = true;
        }
        catch (Exception)
        {
            AnalysisDone = false;
            Debuger.LogError("@Error Get ON_SysChargeResult Error");
        }
    }
}

public class ON_OtherPlayerLevelUp
{
    public int chairId;
    public ulong exp;
    public int level;
    public ON_OtherPlayerLevelUp(JsonObject js)
    {
        Debuger.Log("ON_OtherPlayerLevelUp:<color=purple>" + js.ToString() + "</color>");
        try
        {
            chairId = Convert.ToInt32(js["chairID"]);
            exp = Convert.ToUInt64(js["exp"]);
            level = Convert.ToInt32(js["level"]);
        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_OtherPlayerLevelUp Error");
        }        
    }
}

public class ON_RefreshClientStatus
{
    /// <summary>
    /// This message carries no fields; the constructor only logs the raw JSON.
    /// </summary>
    public ON_RefreshClientStatus(JsonObject js)
    {
        Debuger.Log("ON_RefreshClientStatus:<color=purple>" + js.ToString() + "</color>");
        try
        {

        }
        catch (Exception)
        {
            Debuger.LogError("@Error Get ON_RefreshClientStatus Error");
        }
    }
}

public class ON_TableExpire : NetMessage
{
    public int leftSecond;

    public ON_TableExpire(JsonObject js) : base("OnTableExpire", js, "{0}:<color=purple>{1}</color>") 
    {
        try
        {
            // The long is divided before the int cast, so an rtime of 90500 ms becomes 90 seconds
            // without risking int overflow on large millisecond values.
            leftSecond = (int)(Utils.GetLong(js, "rtime", 0) / 1000);
        }
        catch (Exception)
        {
            // Error handling goes through the base class here instead of logging directly as the
            // other constructors do.
            DoWhenAnalysisError();
        }
    }
}
