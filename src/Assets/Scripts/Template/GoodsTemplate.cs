/*
 * Fills one recharge goods entry from its JSON row, keyed by the template id passed in. Desc is
 * stored already run through Localization.Get, and the award object becomes an Item list.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 充值商品模板
/// </summary>
public class GoodsTemplate : ITemplate
{
	public int ID { private set; get; }
	public string Desc { private set; get; }
	public int ItemId { private set; get; }
	public int BaseNum { private set; get; }
	public int RealNums { private set; get; }
	public int Price { private set; get; }
	public int MallItemType { private set; get; }
	public int PromotationType { private set; get; }
	public bool IsShow { private set; get; }
	public bool IsTest { private set; get; }
	public bool IsDoubleInFirstCharge { private set; get; }
	public List<Item> AwardList { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		Desc = Localization.Get (Utils.GetString (js, "desc", string.Empty));
		// Defaults passed when reading are -1 for itemId, 0 for the counts, price and type codes,
		// and false for the three flags.
		ItemId = Utils.GetInt (js, "itemId", -1);
		BaseNum = Utils.GetInt (js, "baseNum", 0);
		RealNums = Utils.GetInt (js, "realNums", 0);
		Price = Utils.GetInt (js, "price", 0);
		MallItemType = Utils.GetInt (js, "mallItemType", 0);
		PromotationType = Utils.GetInt (js, "promotationType", 0);
		IsShow = Utils.GetBool (js, "isShow", false);
		IsTest = Utils.GetBool (js, "isTest", false);
		IsDoubleInFirstCharge = Utils.GetBool (js, "doubleInFirstCharge", false);
		AwardList = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}
}
