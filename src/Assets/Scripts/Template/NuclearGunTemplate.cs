/*
 * Reads one nuclear gun level: the template id, a power multiplier that defaults to 1, and a stone
 * count that defaults to 0.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 核弹炮台等级模板
/// </summary>
public class NuclearGunTemplate : ITemplate
{
	public int TemplateId { private set; get; }
	public int PowerMultiply { private set; get; }
	public int StrongStoneNum { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateId = templateId;
		PowerMultiply = Utils.GetInt (js, "powerMultiply", 1);
		StrongStoneNum = Utils.GetInt (js, "strongStoneNum", 0);
	}
}
