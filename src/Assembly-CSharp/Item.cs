using FrameWork;
using SimpleJson;
using System.Collections.Generic;

/// <summary>
/// 仓库子项
/// </summary>
public class Item
{
	private int m_id;
	private int m_num;

	public Item(int _ItemTemplateId, int num)
	{
		this.ItemTemplateId = _ItemTemplateId;
		this.Num = num;
	}
	/// <summary>
	/// 值：是/否 存在
	/// </summary>
	public bool IsExist { get; private set; }
	/// <summary>
	/// 物品ID
	/// </summary>
	public int ItemTemplateId
	{
		get
		{
			return this.m_id;
		}
		private set
		{
			this.m_id = value;
			// IsExist is recomputed on every id change, so it always matches the template table
			// for the current id.
			this.IsExist = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(this.m_id);
		}
	}
	/// <summary>
	/// 物品数量
	/// </summary>
	public int Num { get; set; }

	/// <summary>
	/// Leaves id 0 with IsExist false.
	/// </summary>
	private Item()
	{
	}
	/// <summary>
	/// 创建物品
	/// </summary>
	/// <returns>返回创建的物品</returns>
	/// <param name="js">物品ID与数量的键值对</param>
	public static Item CreateItemFromJson(JsonObject js)
	{
		Item item = null;
		// Returns null for an empty object. When there are several pairs, only the last is kept,
		// and unlike the list version it is not filtered by IsExist.
		Utils.ForEach(js, (k, v) =>
		{
			item = new Item(Utils.TryParseInt(k), Utils.TryParseInt(v));
		});
		return item;
	}
	/// <summary>
	/// 创建物品列表
	/// </summary>
	/// <returns>物品列表</returns>
	/// <param name="js">物品ID与数量的键值对</param>
	public static List<Item> CreateItemListFromJson(JsonObject js)
	{
		var lt = new List<Item>();
		Utils.ForEach(js, (k, v) =>
		{
			var item = new Item(Utils.TryParseInt(k), Utils.TryParseInt(v));
			// Ids with no template are dropped.
			if (item.IsExist) lt.Add(item);
		});
		return lt;
	}
}
