/*
 * Reads one lottery tier: a localized name, a single cost item from the cost object, and an Item
 * list from the award object.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 抽奖档次模板
/// </summary>
public class LotteryTemplate : ITemplate
{
	public string Name { private set; get; }
	public Item CostItem { private set; get; }
	public List<Item> Awardlist { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		Name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		CostItem = Item.CreateItemFromJson (Utils.GetJson (js, "cost"));
		Awardlist = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}
}
