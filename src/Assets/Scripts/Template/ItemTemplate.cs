/*
 * Reads one item row. Name and Disc are stored localized, the icon strings stay raw, and the rest
 * become ints and a bag-show flag. Several properties come from keys with other names: cd for
 * ItemCD, unlockRank, bagShow, and desc for Disc.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 物品模板
/// </summary>
public class ItemTemplate : ITemplate
{
	public int TemplateId { private set; get; }
	public string Name { private set; get; }
	public string Disc { private set; get; }
	public string Icon { private set; get; }
	public string NetIcon { private set; get; }
	public ItemType Type { private set; get; }
	public int ItemCD { private set; get; }
	public int EffectTime { private set; get; }
	public string EffectObjParam { private set; get; }
	public int Addition { private set; get; }
	public int UnLockRank { private set; get; }
	public int MinDonateNums { private set; get; }
	public int JumpingType { private set; get; }
	public int TopLimit { private set; get; }
	public bool isBagShow { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateId = templateId;
		Name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		Disc = Localization.Get (Utils.GetString (js, "desc", string.Empty));
		Icon = Utils.GetString (js, "icon", string.Empty);
		NetIcon = Utils.GetString (js, "netIcon", string.Empty);
		// type defaults to ItemType.Props. The int cast keeps any value, even one that ItemType
		// does not define.
		Type = (ItemType)Utils.GetInt (js, "type", (int)ItemType.Props);
		ItemCD = Utils.GetInt (js, "cd", 0);
		EffectTime = Utils.GetInt (js, "effectTime", 0);
		EffectObjParam = Utils.GetString (js, "effectObjParam", string.Empty);
		Addition = Utils.GetInt (js, "addition", 0);
		UnLockRank = Utils.GetInt (js, "unlockRank", 0);
		MinDonateNums = Utils.GetInt (js, "minDonateNums", 0);
		JumpingType = Utils.GetInt (js, "jumpingType", 0);
		TopLimit = Utils.GetInt (js, "topLimit", 0);
		isBagShow = Utils.GetBool (js, "bagShow", false);
	}
}
