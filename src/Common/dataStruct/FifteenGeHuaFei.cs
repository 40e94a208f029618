/*
 * Holds one mission's progress for this event, read from JSON fields for login days and level,
 * plus a status code cast to FifteenMissionStatus. CreateListFromJson turns an object keyed by
 * mission id into a dictionary of these entries.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class FifteenHfMissionProgress {
	public int ID;
	public int CurLoginDay;
	public int CurLevel;
	public FifteenMissionStatus Status;
	public static FifteenHfMissionProgress CreateFromJsonObject(int id, JsonObject js) {
		return new FifteenHfMissionProgress() {
			ID = id,
			CurLoginDay = Utils.GetInt(js, "status_login"),
			CurLevel = Utils.GetInt(js, "status_level"),
			Status = (FifteenMissionStatus)Utils.GetInt(js, "status")
		};
	}
	public static Dictionary<int, FifteenHfMissionProgress> CreateListFromJson(JsonObject js) {
		var ret = new Dictionary<int, FifteenHfMissionProgress>();
		Utils.ForEach(js, (k, v) => {
			var newone = CreateFromJsonObject(Utils.TryParseInt(k), Utils.GetJson(js, k));
			// The entry is built before the check, but when a key parses to an id already stored
			// it is discarded, so the first one wins.
			if (!ret.ContainsKey(Utils.TryParseInt(k))) {
				ret.Add(Utils.TryParseInt(k), newone);
			}
		});
		return ret;
	}
}
