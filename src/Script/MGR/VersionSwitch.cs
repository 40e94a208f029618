/*
 * Holds feature switches in a singleton, filled from a JSON object by SetVersionSwitch. The
 * constructor passes null so every property starts at the default written beside its key. A later
 * call with the real object overwrites every property at once; a key absent from that object goes
 * back to its default instead of keeping the earlier value. Callers only read the properties,
 * because every setter is private.
 */
using SimpleJson;

/// <summary>
/// 版本开关：来自 CDN 版本文件的 versionSwitch，读本地配置时为空，用默认值
/// </summary>
public class VersionSwitch : Singleton<VersionSwitch>
{
    /// <summary>
    /// Runs when the singleton is created. Without this call every bool would stay false and
    /// RechargeContent would stay null until the first SetVersionSwitch.
    /// </summary>
    public VersionSwitch()
    {
        SetVersionSwitch(null);
    }

    /// <summary>审核模式（隐藏充值、分享、排行等）</summary>
    public bool OpenAppraisal { get; private set; }
    /// <summary>测试商品</summary>
    public bool IsTest { get; private set; }
    /// <summary>
    /// The flags from here down to GetHandle have no description of their own; each is read from
    /// the JSON key with the same name as the property.
    /// </summary>
    public bool ShowMajor { get; private set; }
    public bool ShowPop { get; private set; }
    public bool ShowLottery { get; private set; }
    public bool ShowVoucherLottery { get; private set; }
    public bool ShowVoucherCount { get; private set; }
    public bool ShowVoucherPop { get; private set; }
    public bool ShowAnnoucement { get; private set; }
    public bool ShowBroadCast { get; private set; }
    public bool ShowExchange { get; private set; }
    public bool ShowGuildDeclaration { get; private set; }
    public bool ShowNoviceAward { get; private set; }
    public bool ShowNuclearWar { get; private set; }
    public bool ShowNuclearWarBulletConvert { get; private set; }
    public bool ShowLogIn { get; private set; }
    public bool ShowQuickLogin { get; private set; }
    public bool ShowWechatLogin { get; private set; }
    public bool ShowRechargeContent { get; private set; }
    /// <summary>充值说明的文本 key</summary>
    public string RechargeContent { get; private set; }
    public bool OpenActive { get; private set; }
    /// <summary>实名认证、防沉迷</summary>
    public bool OpenAuthentication { get; private set; }
    public bool OpenChat { get; private set; }
    public bool WorldChat { get; private set; }
    public bool OpenExtraGame { get; private set; }
    public bool OpenGuild { get; private set; }
    /// <summary>实物兑换</summary>
    public bool OpenItemexchange { get; private set; }
    /// <summary>赠送道具</summary>
    public bool OpenPresent { get; private set; }
    /// <summary>赠送道具限 VIP4 以上</summary>
    public bool OpenPresentLimitVIP { get; private set; }
    /// <summary>上报玩家操作</summary>
    public bool GetHandle { get; private set; }

    /// <summary>
    /// Call this whenever a new switch object arrives. Each call sets all thirty properties, so the
    /// result depends only on the given object and never on earlier calls.
    /// </summary>
    public void SetVersionSwitch(JsonObject js)
    {
        // Only OpenAppraisal and IsTest default to false; every other flag defaults to true. A
        // null or empty object therefore shows all features and leaves review mode and test goods
        // off.
        OpenAppraisal = Utils.GetBool(js, "OpenAppraisal", false);
        IsTest = Utils.GetBool(js, "IsTest", false);
        ShowMajor = Utils.GetBool(js, "ShowMajor", true);
        ShowPop = Utils.GetBool(js, "ShowPop", true);
        ShowLottery = Utils.GetBool(js, "ShowLottery", true);
        ShowVoucherLottery = Utils.GetBool(js, "ShowVoucherLottery", true);
        ShowVoucherCount = Utils.GetBool(js, "ShowVoucherCount", true);
        ShowVoucherPop = Utils.GetBool(js, "ShowVoucherPop", true);
        ShowAnnoucement = Utils.GetBool(js, "ShowAnnoucement", true);
        ShowBroadCast = Utils.GetBool(js, "ShowBroadCast", true);
        ShowExchange = Utils.GetBool(js, "ShowExchange", true);
        ShowGuildDeclaration = Utils.GetBool(js, "ShowGuildDeclaration", true);
        ShowNoviceAward = Utils.GetBool(js, "ShowNoviceAward", true);
        ShowNuclearWar = Utils.GetBool(js, "ShowNuclearWar", true);
        ShowNuclearWarBulletConvert = Utils.GetBool(js, "ShowNuclearWarBulletConvert", true);
        ShowLogIn = Utils.GetBool(js, "ShowLogIn", true);
        ShowQuickLogin = Utils.GetBool(js, "ShowQuickLogin", true);
        ShowWechatLogin = Utils.GetBool(js, "ShowWechatLogin", true);
        ShowRechargeContent = Utils.GetBool(js, "ShowRechargeContent", true);
        // RechargeContent defaults to an empty string, not null, so callers can test its length
        // without a null check.
        RechargeContent = Utils.GetString(js, "RechargeContent", string.Empty);
        OpenActive = Utils.GetBool(js, "OpenActive", true);
        OpenAuthentication = Utils.GetBool(js, "OpenAuthentication", true);
        OpenChat = Utils.GetBool(js, "OpenChat", true);
        WorldChat = Utils.GetBool(js, "WorldChat", true);
        OpenExtraGame = Utils.GetBool(js, "OpenExtraGame", true);
        OpenGuild = Utils.GetBool(js, "OpenGuild", true);
        OpenItemexchange = Utils.GetBool(js, "OpenItemexchange", true);
        OpenPresent = Utils.GetBool(js, "OpenPresent", true);
        // This default is true like the rest, so the VIP limit on gifts applies unless the object
        // turns it off.
        OpenPresentLimitVIP = Utils.GetBool(js, "OpenPresentLimitVIP", true);
        // GetHandle also defaults to true, so player actions are reported unless the object turns
        // it off.
        GetHandle = Utils.GetBool(js, "GetHandle", true);
    }
}
