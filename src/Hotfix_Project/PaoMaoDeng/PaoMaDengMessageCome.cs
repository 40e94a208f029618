/*
 * Routes an incoming marquee message by key, then starts the matching display. A message that is
 * not a JsonObject, or has none of the keys, is ignored.
 */
using SimpleJson;

public partial class PaoMaDeng
{
    /// <summary>
    /// 收到跑马灯消息：{"maintainTime":秒} 维护倒计时；{"worldChat":文本} 世界聊天；{"message":文本,"vip":等级} 游戏广播
    /// </summary>
    void MessageCome(object obj)
    {
        JsonObject js = obj as JsonObject;
        if (js == null)
        {
            return;
        }
        // Keys are checked in this order, so a message holding several keys only triggers the
        // first match.
        if (js.ContainsKey("maintainTime"))
        {
            MaintainInsert(Utils.GetLong(js, "maintainTime"));
            StartMaintainTime();
        }
        else if (js.ContainsKey("worldChat"))
        {
            Singleton<PaoMaDengInfo>.Instance().worldChat = Utils.GetString(js, "worldChat");
            StartWorldChat();
        }
        else if (js.ContainsKey("message"))
        {
            // A missing vip field counts as level 0.
            EnMsg(Utils.GetString(js, "message"), Utils.GetInt(js, "vip", 0));
            StartPaoMaDeng();
        }
    }
}
