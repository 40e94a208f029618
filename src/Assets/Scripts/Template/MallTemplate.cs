/*
 * Reads one exchange-mall row and turns the cost and goods objects into one item id and one count
 * each. order defaults to the template id. LeftLimit and ServerLimit are not set here.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 兑换商城模板
/// </summary>
public class MallTemplate : ITemplate
{
	public int ID { private set; get; }
	public int Type { private set; get; }
	public int TabId { private set; get; }
	public int Order { private set; get; }
	public bool isShow { private set; get; }
	public int CostItemId { private set; get; }
	public int CostItemNums { private set; get; }
	public int GoodsItemId { private set; get; }
	public int GoodsItemNums { private set; get; }
	public int IsVIP { private set; get; }
	public bool OpenExchange { private set; get; }
	public int Limit { private set; get; }
	public int MaxServerLimit { private set; get; }
	//剩余次数和全服剩余数量由服务器下发
	public int LeftLimit { set; get; }
	public int ServerLimit { set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		Type = Utils.GetInt (js, "type", 0);
		TabId = Utils.GetInt (js, "tabId", 0);
		Order = Utils.GetInt (js, "order", templateId);
		isShow = Utils.GetBool (js, "isShow", false);
		// Each key/value pair overwrites both the id and the count, so with several pairs only the
		// last one visited survives. With no pairs, both keep their prior values, which are 0 on a
		// new instance. For example, key 1001 with value 50 gives CostItemId 1001 and CostItemNums
		// 50.
		Utils.ForEach (Utils.GetJson (js, "cost"), (k, v) => {
			CostItemId = Utils.TryParseInt (k);
			CostItemNums = Utils.TryParseInt (v);
		});
		Utils.ForEach (Utils.GetJson (js, "goods"), (k, v) => {
			GoodsItemId = Utils.TryParseInt (k);
			GoodsItemNums = Utils.TryParseInt (v);
		});
		IsVIP = Utils.GetInt (js, "vip", 0);
		OpenExchange = Utils.GetBool (js, "openExchange", false);
		Limit = Utils.GetInt (js, "limit", 0);
		MaxServerLimit = Utils.GetInt (js, "maxServerLimit", 0);
	}
}
