/*
 * Reads one puzzle row. It localizes the name, toggleName and explain texts, keeps pic raw, and
 * turns the cost and award objects into Item lists.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 拼图模板，cost为九块碎片
/// </summary>
public class PuzzleTemplate : ITemplate, IComparable<PuzzleTemplate>
{
	public int ID { private set; get; }
	public string name { private set; get; }
	public string toggleName { private set; get; }
	public string explain { private set; get; }
	public string pic { private set; get; }
	public List<Item> cost { private set; get; }
	public List<Item> award { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		toggleName = Localization.Get (Utils.GetString (js, "toggleName", string.Empty));
		explain = Localization.Get (Utils.GetString (js, "explain", string.Empty));
		pic = Utils.GetString (js, "pic", string.Empty);
		cost = Item.CreateItemListFromJson (Utils.GetJson (js, "cost"));
		award = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}

	/// <summary>
	/// Orders by ascending ID, so List.Sort puts puzzle 3 before puzzle 12. other must not be null,
	/// because other.ID is read directly.
	/// </summary>
	public int CompareTo (PuzzleTemplate other)
	{
		return ID.CompareTo (other.ID);
	}
}
