/*
 * Stores a keyword string and the item list parsed from the award object, keyed by the template
 * id.
 */
using System.Collections.Generic;
using FrameWork;

public class AwardTemplate : ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        KeyWords = Utils.GetString(js, "keyWords");
        items = Item.CreateItemListFromJson(Utils.GetJson(js, "award"));
    }

    public string KeyWords { get; private set; }

    /// <summary>
    ///   活动ID
    /// </summary>
    public int ID { get; private set; }

    public List<Item> items { get; private set; }
}
