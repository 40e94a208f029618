/*
 * Holds one skill's configuration read from JSON, such as level bounds, bullet, unlock level,
 * links to neighbouring skills and rewards.
 */
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class SkillTemplate : ITemplate
{
	public List<Item> Awards{private set ;get;}
	public int ID{private set;get;}
	public string name{private set;get;}
	public bool isNormal{private set;get;}
	public int level{private set;get;}
	public int maxlevel{private set;get;}
	public int minlevel{private set;get;}
	public int bulletId{private set;get;}
	public int skillBet{private set;get;}
	public string skillIcon{private set;get;}
	public int unlockLevel{private set;get;}
	public JsonObject upgrade{private set;get;}
	public JsonObject price{private set;get;}
	public string skillDesc{private set;get;}
	public int nextSkillId{private set;get;}
	public int theLastSkillId{ private set;get;}
	public int defaultInfo{private set;get;}
	public int battlePoint{ private set;get;}

	/// <summary>
	/// Integer fields are read with -1 as the fallback and isNormal with false, so -1 marks a value
	/// that was not read.
	/// </summary>
	public void Analysic (int id, JsonObject js)
	{
		ID = id;
		// name, skillIcon and skillDesc are passed through Localization.Get, so all three hold
		// localized text rather than the raw JSON value.
		name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		isNormal = Utils.GetBool (js, "isNormal", false);
		level = Utils.GetInt (js, "level", -1);
		maxlevel = Utils.GetInt (js, "maxlevel", -1);
		minlevel = Utils.GetInt (js, "minlevel", -1);
		bulletId = Utils.GetInt (js, "bulletId", -1);
		skillBet = Utils.GetInt (js, "skillBet", -1);
		skillIcon = Localization.Get (Utils.GetString (js, "skillIcon", string.Empty));
		unlockLevel = Utils.GetInt (js, "unlockLevel", -1);
		// upgrade and price are kept as raw JsonObject values, and callers interpret their
		// contents.
		upgrade = Utils.GetJson (js, "upgrade");
		price = Utils.GetJson (js, "price");
		skillDesc = Localization.Get (Utils.GetString (js, "skillDesc", string.Empty));
		nextSkillId = Utils.GetInt (js, "nextSkillId", -1);
		// The property name differs from the JSON key, which is "lastSkill".
		theLastSkillId = Utils.GetInt (js, "lastSkill", -1);
		defaultInfo = Utils.GetInt (js, "defaultInfo", -1);
		battlePoint = Utils.GetInt (js, "battlePoint", -1);
		// The reward list is built from the "award" object.
		Awards = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}
}
