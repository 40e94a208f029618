/*
 * Builds one task box from JSON, with the required experience read from "exp" (fallback -1) and
 * its reward Items read from "award".
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

public class TaskBoxTemplate : ITemplate
{
	public int Exp{private set;get;}
	public int TemplateId { private set;get;}
	public List<Item> Awards{set;get;}

	public void Analysic (int templateId, JsonObject templateJson)
	{
		TemplateId = templateId;
		Exp = Utils.GetInt (templateJson, "exp", -1);
		Awards = Item.CreateItemListFromJson (Utils.GetJson (templateJson, "award"));
	}
}
