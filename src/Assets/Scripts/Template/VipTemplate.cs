/*
 * Builds one VIP level from its own JSON row and then adds rewards, description lines and chat
 * colour from the shared "VIPinfo" object held by JsonMgr.
 */
using System.Collections.Generic;
using System.Collections;
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class VipTemplate : ITemplate
{
	public int VipLevel {
		private set;
		get;
	}

	public int VipRmb {
		private set;
		get;
	}

	public bool IsDonate {
		private set;
		get;
	}

	public List<Item> AwardList {
		private set;
		get;
	}

	public string VipIcon {
		private set;
		get;
	}

	public string vipAnimPath {
		private set;
		get;
	}

	public string vipSoundPath {
		private set;
		get;
	}

	public int Next {
		private set;
		get;
	}

	public ArrayList StringArryList {
		private set;
		get;
	}
	//聊天背景色
	public string TalkColor{private set;get;}

	public ulong maxContainGold{ private set; get; }
	public VipTemplate ()
	{
		
	}

	public void Analysic (int templateId, JsonObject templateJson)
	{
		VipLevel = templateId;
		VipRmb = Utils.GetInt (templateJson, "vipRmb", -1);
		// Any value other than 0 gives true. This includes the -1 fallback, so a row without
		// "donate" counts as donating.
		IsDonate = Utils.GetInt (templateJson, "donate", -1) == 0 ? false : true;
		VipIcon = Utils.GetString (templateJson, "vipPaomadengIcon", string.Empty);
		vipAnimPath = Utils.GetString( templateJson , "vipAnimPath" , string.Empty );
		vipSoundPath = Utils.GetString( templateJson , "vipSoundPath" , string.Empty );
		Next = Utils.GetInt (templateJson, "next", 30015);
		maxContainGold = Utils.GetULong (templateJson, "maxContainGold", 0);
		// TalkColor keeps this default, and AwardList and StringArryList stay null, when VIPinfo
		// has no entry for this level.
		TalkColor = "FFFFFF";
		JsonObject VIPinfo =  Singleton<JsonMgr>.Instance().Get("VIPinfo");
		// The entry key is "VIP" followed by the level, so level 3 looks up "VIP3".
		if( VIPinfo.ContainsKey("VIP"+VipLevel))
		{
			// The entry must hold "award" and "des" objects for the casts and reads here to
			// succeed.
			AwardList = Item.CreateItemListFromJson ((VIPinfo["VIP"+VipLevel] as JsonObject)["award"] as JsonObject);
			VipDescriptionJson((VIPinfo["VIP"+VipLevel] as JsonObject)["des"] as JsonObject);
			TalkColor = Utils.GetString(VIPinfo["VIP"+VipLevel] as JsonObject , "talkcool" , "FFFFFF" );
		}
	}
	/// <summary>
	/// Each value under "des" is localized and appended in the order the keys are enumerated. The
	/// list is rebuilt on every call.
	/// </summary>
	private void VipDescriptionJson(JsonObject awards)
	{
		StringArryList = new ArrayList();
		foreach(string key in awards.Keys)
		{
			string msg = Localization.Get(awards[key].ToString());
			StringArryList.Add(msg);
		}

	}
	
}
