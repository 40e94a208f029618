/*
 * Reads one player level row: the exp value, with 0 as its default, and the award object turned
 * into an Item list.
 */
using System.Collections.Generic;
using SimpleJson;

namespace FrameWork
{
	/// <summary>
	/// 玩家等级模板
	/// </summary>
	public class LevelTemplate : ITemplate
	{
		public int Exp { private set; get; }
		public List<Item> AwardList { private set; get; }

		public void Analysic (int templateId, JsonObject js)
		{
			Exp = Utils.GetInt (js, "exp", 0);
			AwardList = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
		}
	}
}
