/*
 * Parses guild mission entries keyed by mission id, with status and progress defaulting to -1 when
 * missing. CreateListFromJsonObject keeps the JSON iteration order and does not filter keys that
 * parse to the same id.
 */
using System.Collections.Generic;
using SimpleJson;

public class GuildMissionInfo {
	public int ID {
		get;
		set;
	}
	public int Status {
		get;
		set;
	}
	public int Progress {
		get;
		set;
	}

	public static GuildMissionInfo CreateFromJsonObject(int Id, JsonObject jo) {
		return new GuildMissionInfo()
		{
			ID = Id,
			Status = Utils.GetInt(jo, "status", -1),
			Progress = Utils.GetInt(jo, "progress", -1)
		};
	}

	public static List<GuildMissionInfo> CreateListFromJsonObject(JsonObject js) {
		var ret = new List<GuildMissionInfo>();
		Utils.ForEach(js, (k, v) => {
			ret.Add(CreateFromJsonObject(Utils.TryParseInt(k), Utils.GetJson(js,k)));
		});
		return ret;
	}
}
