/*
 * Reads one gun level row into stat properties: floats for the critical and bonus rates, and ints
 * for speed, level, limit and battle points. It also builds an award list. The upgrade object is
 * kept as raw JSON for the caller to read.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 炮台等级属性模板，id为炮台id加等级
/// </summary>
public class GunAttitudeTemplate : ITemplate
{
	public int level { private set; get; }
	public int speed { private set; get; }
	public float critical { private set; get; }
	public float expAdd { private set; get; }
	public float socreAdd { private set; get; }
	public float dropAdd { private set; get; }
	public int maxLimitAdd { private set; get; }
	public int battlePoint { private set; get; }
	public JsonObject upgrade { private set; get; }
	public List<Item> Awards { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		level = Utils.GetInt (js, "level", 1);
		// A missing speed falls back to Define.BASE_ATTACK_SPEED and a missing level to 1, not 0.
		speed = Utils.GetInt (js, "speed", Define.BASE_ATTACK_SPEED);
		critical = Utils.GetFloat (js, "critical", 0);
		expAdd = Utils.GetFloat (js, "expAdd", 0);
		socreAdd = Utils.GetFloat (js, "socreAdd", 0);
		dropAdd = Utils.GetFloat (js, "dropAdd", 0);
		maxLimitAdd = Utils.GetInt (js, "maxLimitAdd", 0);
		battlePoint = Utils.GetInt (js, "battlePoint", 0);
		upgrade = Utils.GetJson (js, "upgrade");
		Awards = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}
}
