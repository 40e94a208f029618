/*
 * Holds server-controlled feature flags that are all true until the RiskControl response requested
 * by Init overrides them. Each flag is read from a Chinese key matching its summary and defaults
 * to true when that key is absent.
 */
using SimpleJson;

/// <summary>
/// 服务端开关
/// </summary>
public class ServerSwitch : Singleton<ServerSwitch>
{

    public ServerSwitch()
    {
        ShowBroadCast = true;
        ShowRankingList = true;
        ShowServiceCall = true;
        OpenEmail = true;
        OpenNicknameModify = true;
        OpenPresentProp = true;
        OpenGuildSystem = true;
    }

    /// <summary>
    /// 跑马灯
    /// </summary>
    public bool ShowBroadCast { get; private set; }

    /// <summary>
    /// 排行榜
    /// </summary>
    public bool ShowRankingList { get; private set; }

    /// <summary>
    /// 服务电话
    /// </summary>
    public bool ShowServiceCall { get; private set; }

    /// <summary>
    /// 邮件按钮
    /// </summary>
    public bool OpenEmail { get; private set; }

    /// <summary>
    /// 昵称修改
    /// </summary>
    public bool OpenNicknameModify { get; private set; }

    /// <summary>
    /// 邮寄道具
    /// </summary>
    public bool OpenPresentProp { get; private set; }

    /// <summary>
    /// 公会系统
    /// </summary>
    public bool OpenGuildSystem { get; private set; }

    public void Init()
    {
       Net.Instance().Request(RequestPro.RiskControl, null, (js) =>
        {
            // A null or empty response leaves every flag at its current value instead of resetting
            // them.
            if (js == null || js.Count == 0)
            {
                return;
            }

            ShowBroadCast = Utils.GetBool(js, "跑马灯", true);
            ShowRankingList = Utils.GetBool(js, "排行榜", true);
            ShowServiceCall = Utils.GetBool(js, "服务电话", true);
            OpenEmail = Utils.GetBool(js, "邮件按钮", true);
            OpenNicknameModify = Utils.GetBool(js, "昵称修改", true);
            OpenPresentProp = Utils.GetBool(js, "邮寄道具", true);
            OpenGuildSystem = Utils.GetBool(js, "公会系统", true);
        }, true, true, string.Empty, null, 60f);
    }
}
