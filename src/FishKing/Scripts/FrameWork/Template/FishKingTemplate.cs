/*
 * Fills one fish-king entry from an id and a JSON object, and defines the manager whose
 * constructor passes the name fishKing to the base Load. Analysic is the only writer of the four
 * properties. The id itself becomes FishType, and the room name and rank text are stored as read,
 * without a Localization lookup.
 */
using SimpleJson;
using FrameWork;
using Debuger = FrameWork.Debuger; /// <summary>
                                   /// 鱼王模板
                                   /// </summary>

public class FishKingTemplate : ITemplate
{
    public void Analysic(int id, JsonObject js)
    {
        FishType = id;
        RoomsName = Utils.GetString(js, "roomsName");
        RankDes = Utils.GetString(js, "rankDes");
        AppearTime = Utils.GetInt(js, "appearTime");
    }

    /// <summary>
    /// 鱼ID;
    /// </summary>
    public int FishType { get; private set; }

    /// <summary>
    /// 房间名称
    /// </summary>
    public string RoomsName { get; private set; }

    /// <summary>
    /// 显示描述
    /// </summary>
    public string RankDes { get; private set; }

    /// <summary>
    /// 出现时间
    /// </summary>
    public int AppearTime { get; private set; }
}

/// <summary>
/// 鱼王模板管理器
/// </summary>
public class FishKingTemplateMgr : TemplateMgr<FishKingTemplateMgr, FishKingTemplate>
{
    public FishKingTemplateMgr()
    {
        Load("fishKing");
    }
}
