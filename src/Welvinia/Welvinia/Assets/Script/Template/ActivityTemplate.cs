/*
 * Fills one activity entry from an id and a JSON object: two icon names, one activation item, two
 * award lists and the id of the following activity. All values are set only in Analysic, and item
 * parsing is handed to the JSON factories on Item.
 */
using System.Collections.Generic;
using FrameWork;

/// <summary>
///   活动模板
/// </summary>
public class ActivityTemplate : ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        CloseIcon = Utils.GetString(js, "closeIcon");
        OpenIcon = Utils.GetString(js, "openIcon");
        // activeDemand is parsed as a single Item, while minAward and maxAward are parsed as
        // lists.
        ActiveCondition = Item.CreateItemFromJson(Utils.GetJson(js, "activeDemand"));
        MinAwardList = Item.CreateItemListFromJson(Utils.GetJson(js, "minAward"));
        MaxAwardList = Item.CreateItemListFromJson(Utils.GetJson(js, "maxAward"));
        Next = Utils.GetInt(js, "next");
    }

    /// <summary>
    ///   活动id
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    ///   关闭状态，显示的图片
    /// </summary>
    public string CloseIcon { get; private set; }

    /// <summary>
    ///   开启状态，显示的图片
    /// </summary>
    public string OpenIcon { get; private set; }

    /// <summary>
    ///   活动激活条件
    /// </summary>
    public Item ActiveCondition { get; private set; }

    /// <summary>
    ///   普通领取的物品
    /// </summary>
    public List<Item> MinAwardList { get; private set; }

    /// <summary>
    ///   重复领取的物品
    /// </summary>
    public List<Item> MaxAwardList { get; private set; }

    /// <summary>
    ///   下一个活动的Id
    /// </summary>
    public int Next { get; private set; }
}
