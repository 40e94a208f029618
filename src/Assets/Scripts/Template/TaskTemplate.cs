/*
 * Builds one task definition from JSON: its type, event, progress target, guild experience,
 * rewards and a redirect target.
 */
using System.Collections.Generic;
using FrameWork;
using OrgLitJson;
using System;
using SimpleJson;

public class TaskTemplate : ITemplate
{
	public int Guildexp { private set; get; }
	public int Event { private set; get; }

	public int  TemplateId { private set; get; }
	public string Name { private set; get; }
	public string Desc { private set; get; }
	public int Progress { private set; get; }
	public int Type { private set; get; }
	public List<Item> Awards{set;get;}
	public string TurnNotify{private set;get;}
	public int TurnRoomId{private set;get;}

	public void Analysic(int templateId,JsonObject templateJson)
	{
		TemplateId = templateId;
		Type = Utils.GetInt (templateJson, "type", -1);
		// Name and Desc are localized, and Desc is read from the "description" key. TurnNotify, by
		// contrast, is stored as the raw string.
		Name = Localization.Get( Utils.GetString (templateJson, "name", string.Empty));
		Desc = Localization.Get( Utils.GetString (templateJson, "description", string.Empty));
		Event = Utils.GetInt (templateJson, "event", -1);
		// Progress falls back to 0, while the other integers fall back to -1.
		Progress = Utils.GetInt(templateJson,"progress",0);
		Guildexp = Utils.GetInt(templateJson,"guildexp",-1);
		Awards = Item.CreateItemListFromJson (Utils.GetJson (templateJson, "award"));
		TurnNotify = Utils.GetString(templateJson, "turnNotify", string.Empty);
		TurnRoomId = Utils.GetInt( templateJson, "turnRoomId", -1 );
	}
}
