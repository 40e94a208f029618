/*
 * Parses guild messages from server JSON. The top-level "type" and "text" become Category and
 * Content, while sender, room, time and exchange fields all come from the nested "param" object.
 * CreateListFromJsonArray parses each array element in turn and returns the messages in array
 * order.
 */
using SimpleJson;
using System;
using System.Collections.Generic;

public class GuildMessage
{
    /// <summary>
    /// 消息类别
    /// </summary>
    public enum Categorys
    {
        /// <summary>
        /// 系统消息不可发言
        /// </summary>
        SystemMsg = 1,

        /// <summary>
        /// 房间游戏  
        /// </summary>
        InviteRoom,

        /// <summary>
        /// 兑换消息
        /// </summary>
        Exchange = 5,

        /// <summary>
        /// UnDefined follows Exchange = 5, so it is 6; InviteRoom is 2, and the values 3 and 4 have
        /// no member.
        /// </summary>
        UnDefined,
    }

    public enum Kinds
    {
        /// <summary>
        /// Kinds starts at 0, so ServerNotice is 0 and UnDefined is 6.
        /// </summary>
        ServerNotice,
        MemberJoin,
        MemberQuit,
        GuildUpgrade,
        GuildBanWords,
        MemberKickout,
        UnDefined,
    }

    public Categorys Category { get; set; }
    /// <summary>
    /// 消息内容
    /// </summary>
    public string Content { get; set; }
    /// <summary>
    /// 发送者ID
    /// </summary>
    public int Userid { get; set; }
    /// <summary>
    /// 发送者昵称
    /// </summary>
    public string NickName { get; set; }
    /// <summary>
    /// 发送者头像
    /// </summary>
    public string HeadPortrait { get; set; }
    /// <summary>
    /// 发送者头像框
    /// </summary>
    public string HeadFrame { get; set; }
    /// <summary>
    /// 发送者职位
    /// </summary>
    public GuildPost Post { get; set; }
    /// <summary>
    /// 房间ID
    /// </summary>
    public string Token { get; set; }
    /// <summary>
    /// 系统时间
    /// </summary>
    public DateTime SystemTime { get; set; }
    /// <summary>
    /// 兑换消息类型
    /// </summary>
    public Kinds Kind { get; set; }
    /// <summary>
    /// 交易ID
    /// </summary>
    public int DealId { get; set; }
    /// <summary>
    /// 消耗物品
    /// </summary>
    public JsonObject Consume { get; set; }
    /// <summary>
    /// 获得物品
    /// </summary>
    public JsonObject Income { get; set; }

    public static GuildMessage CreateFromJsonObject(JsonObject jo)
    {
        var item = new GuildMessage();
        // A null object leaves every property at its default, including Category 0, which matches
        // no named member.
        if (jo != null)
        {
            item.Category = Utils.ParseEnum(Utils.GetInt(jo, "type"), Categorys.UnDefined);
            item.Content = Utils.GetString(jo, "text");
            // Every field after Content reads from this "param" object, not from jo.
            var json = Utils.GetJson(jo, "param");
            item.Userid = Utils.GetInt(json, "uid");
            item.NickName = Utils.GetString(json, "nickName");
            item.HeadPortrait = Utils.GetFaceId(Utils.GetInt(json, "faceID"));
            item.HeadFrame = Utils.GetHeadFrame(Utils.GetInt(json, "achievementID"));
            // An unknown or missing position is passed to ParseEnum with GuildPost.Member as the
            // fallback.
            item.Post = Utils.ParseEnum(Utils.GetInt(json, "position"), GuildPost.Member);
            item.Token = Utils.GetString(json, "token");
            item.SystemTime = Utils.ParseDateTime(Utils.GetLong(json, "date"));
            item.Kind = Utils.ParseEnum(Utils.GetInt(json, "kind"), Kinds.UnDefined);
            item.DealId = Utils.GetInt(json, "dealID");
            // Consume and Income stay raw JsonObjects here, whereas GuildExchangeRecord turns the
            // same kind of data into Items.
            item.Consume = Utils.GetJson(json, "consume");
            item.Income = Utils.GetJson(json, "income");
        }
        return item;
    }

    public static List<GuildMessage> CreateListFromJsonArray(JsonArray ja)
    {
        var list = new List<GuildMessage>();
        ja.ForEach((item) =>
        {
            // Each element is serialised to text and parsed back so it can be handed to
            // CreateFromJsonObject as a JsonObject.
            var json = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
            list.Add(GuildMessage.CreateFromJsonObject(json));
        });
        return list;
    }
}
