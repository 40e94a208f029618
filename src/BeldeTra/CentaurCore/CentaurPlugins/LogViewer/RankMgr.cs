/*
 * Keeps ranking state for each EN_RANKLSITTYPE in the inherited Data dictionary and fills it from
 * server replies. getRankListInfo requests a full list and turns each JSON row into a RankItem,
 * using the field names stored in RankDicInfo. getPopRankListInfo fetches the in-table ranking
 * once and caches it, then Set_PopPlayerInfo copies the player's own rank and score out of it.
 * EnterRankingUI asks for the player's ground and chooses which ranking window to open. The
 * constructor registers a logout callback that calls DeleteAll and resets RankPoolName.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
public class RankMgr:GameData<RankMgr,EN_RANKLSITTYPE,PlayerRankInfo> {

	//榜单类型，值为 EN_RANKLSITTYPE
	public static class CaiJinType
	{
		public const int TYPE_RICH = (int)EN_RANKLSITTYPE.RANKBUTTON1;	//捐献
		public const int TYPE_CHARGE = (int)EN_RANKLSITTYPE.RANKBUTTON2;	//充值
		public const int TYPE_DESTROY = (int)EN_RANKLSITTYPE.RANKBUTTON3;	//讨伐
		public const int TYPE_LEVEL = (int)EN_RANKLSITTYPE.RANKBUTTON4;	//等级
	}

	public static class ERankType
	{
		public const int TYPE_LEVEL = (int)EN_RANKLSITTYPE.RANKBUTTON4;
	}

	public string RankPoolName;
	
	/// <summary>
	/// Indices 2 to 6 of each array are the JSON keys read into a RankItem, in constructor order.
	/// Only index 5, the score key, differs between the button lists. Indices 0 and 1 are not read
	/// in this class. getRankListInfo indexes this dictionary directly, so a type with no entry
	/// here, such as RANKBUTTON5, cannot have its reply parsed.
	/// </summary>
	public Dictionary<EN_RANKLSITTYPE,string[]> RankDicInfo;

	float m_rankingRefreshTime = -1;
	
	/// <summary>
	/// Maps the ground names returned by getGroundInfo to localization keys. A name not listed here
	/// falls back to the generic title in EnterRankingUI.
	/// </summary>
	Dictionary<string,string> RankNameDic;
	
	public RankMgr()
	{
		this.RankPoolName = string.Empty;
		this.RankDicInfo = new Dictionary<EN_RANKLSITTYPE, string[]>();
		this.RankDicInfo.Add(EN_RANKLSITTYPE.RANKBUTTON1, new string[]{"TEXT_RANK_INFO_01","TEXT_RANK_INFO_06","faceID","nickName","vip_level","goal","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.RANKBUTTON2, new string[]{"TEXT_RANK_INFO_02","TEXT_RANK_INFO_07","faceID","nickName","vip_level","medal","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.RANKBUTTON3, new string[]{"TEXT_RANK_INFO_03","TEXT_RANK_INFO_08","faceID","nickName","vip_level","money","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.RANKBUTTON4, new string[]{"TEXT_RANK_INFO_04","TEXT_RANK_INFO_09","faceID","nickName","vip_level","level","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.RANKBUTTON6, new string[]{"TEXT_RANK_INFO_05","TEXT_RANK_INFO_10","faceID","nickName","vip_level","skillScore","currentHonor"});

		this.RankDicInfo.Add(EN_RANKLSITTYPE.FISHKING_GOLD, new string[]{"TEXT_RANK_INFO_05","TEXT_RANK_INFO_10","faceID","nickName","vip_level","goal","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.FISHKING_DIAMOND, new string[]{"TEXT_RANK_INFO_05","TEXT_RANK_INFO_10","faceID","nickName","vip_level","goal","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.FISHKING_BOMB, new string[]{"TEXT_RANK_INFO_05","TEXT_RANK_INFO_10","faceID","nickName","vip_level","goal","currentHonor"});
		this.RankDicInfo.Add(EN_RANKLSITTYPE.FISHKING_NUCLEAR, new string[]{"TEXT_RANK_INFO_05","TEXT_RANK_INFO_10","faceID","nickName","vip_level","goal","currentHonor"});
		RankNameDic = new Dictionary<string, string>();
		this.RankNameDic.Add("新手渔场","TEXT_RANK_NAME_00");
		this.RankNameDic.Add("初级渔场","TEXT_RANK_NAME_01");
		this.RankNameDic.Add("中级渔场","TEXT_RANK_NAME_02");
		this.RankNameDic.Add("高级渔场","TEXT_RANK_NAME_03");

		Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(()=>
		{					
			this.DeleteAll();
			this.RankPoolName = string.Empty;
		});
	}


	//请求排行榜列表
	public void getRankListInfo(EN_RANKLSITTYPE rankType, Action<requestRank> response = null, bool RefreshDataNow = false)
	{
		// The entry is created before the request, so the immediate fallback at the end can index
		// Data[rankType] without a missing-key lookup.
		if(!Data.ContainsKey(rankType)){ Data[rankType] = new PlayerRankInfo();}
		SimpleJson.JsonObject reqData = new SimpleJson.JsonObject();
		// The enum's integer value is sent as a string, e.g. "3" for a type whose value is 3.
		reqData[ "reqID" ] = ((int)rankType) + "";
		if(!MonoSingleton<Net>.Instance().Request( RequestPro.requestRank, reqData, 
			(json)=>{
				if(!Data.ContainsKey(rankType)){ return; }	// logged out while the answer was on its way
				// The new reply replaces the stored one even when parsing fails. The list, self
				// rank and champion are rebuilt only when AnalysisDone is true, so response is not
				// called after a failed parse.
				var data = this.Data[rankType].rankData = new requestRank( json );
				if(data.AnalysisDone){
					this.Data[rankType].rankItems = new List<RankItem>();
					this.Data[rankType].selfRank = data.selfRank;
					this.Data[rankType].selfScore = data.selfValue;
					foreach(SimpleJson.JsonObject item in data.rankList){
						// A row missing a key gets -1, or 0 for the score, instead of failing.
						var rankItem = new RankItem(
							Utils.GetInt(item   ,"uid"								,-1),
							Utils.GetInt(item   ,this.RankDicInfo[rankType][2]		,-1),
							Utils.GetString(item,this.RankDicInfo[rankType][3]		,string.Empty),
							Utils.GetInt(item   ,this.RankDicInfo[rankType][4]		,-1),
							Utils.GetLong(item  ,this.RankDicInfo[rankType][5]		,0 ),
							Utils.GetInt(item   ,this.RankDicInfo[rankType][6]		,-1),
							Item.CreateItemFromJson( Utils.GetJson(item ,"award"))
							);
						// Rows whose item has no positive count are dropped, so rankItems can be
						// shorter than rankList.
						if(rankItem.ItemNum > 0){
							this.Data[rankType].rankItems.Add(rankItem);
						}
					}
					SimpleJson.JsonObject award = null;
					// The four FISHKING lists take last week's champion from LastWeekRank. Every
					// other list takes the entry under key "1" of LastWeekDeatil.
					if(rankType == EN_RANKLSITTYPE.FISHKING_GOLD
						|| rankType == EN_RANKLSITTYPE.FISHKING_DIAMOND
						|| rankType == EN_RANKLSITTYPE.FISHKING_BOMB
						|| rankType == EN_RANKLSITTYPE.FISHKING_NUCLEAR){
						award = data.LastWeekRank;
					}else{
						award = Utils.GetJson(data.LastWeekDeatil,"1");
					}
					// The defaults differ from the row defaults. With no champion data, the entry
					// shows face 1, the name key "TEXT_RANK_17" and zeros elsewhere.
					this.Data[rankType].lastWeekChampion = 
						new RankItem(Utils.GetInt(award,"uid",-1),
						             Utils.GetInt(award,this.RankDicInfo[rankType][2],1),
						             Utils.GetString(award,this.RankDicInfo[rankType][3],"TEXT_RANK_17"),
						             Utils.GetInt(award,this.RankDicInfo[rankType][4],0),
						             Utils.GetLong(award,this.RankDicInfo[rankType][5],0),
						             Utils.GetInt(award,this.RankDicInfo[rankType][6],0),
						             Item.CreateItemFromJson( Utils.GetJson(award,"award"))
						);

					if(response != null){
						response(this.Data[rankType].rankData);
					}
				}
			}, 
			true, false, rankType.ToString(), null, 15.0f) )
		{	
			// When Request returns false, response runs at once with whatever rankData is already
			// stored, instead of waiting for a reply.
			if(response != null){
				response( this.Data[rankType].rankData );
			}
		}
	}

	//请求排行榜信息
	public void getPopRankListInfo(EN_RANKLSITTYPE rankType, Action<requestPopRank> response = null, bool RefreshDataNow = false)
	{
		if(!Data.ContainsKey(rankType)){ Data[rankType] = new PlayerRankInfo();}
		// A stored popRankData is reused without a request unless RefreshDataNow is set. If the
		// stored reply did not parse, neither branch runs and response is never called.
		if(Data[rankType].popRankData == null || RefreshDataNow )
		{
			SimpleJson.JsonObject reqData = new SimpleJson.JsonObject();
			reqData[  "type" ] = (int)rankType;
			reqData[  "levelID" ] = 0;
			reqData[  "tableID" ] = Singleton<GameMgr>.Instance().TableId;
			reqData[  "chairID" ] = Singleton<GameMgr>.Instance().Self.ChairId;
			reqData[  "roomID" ] = Singleton<GameMgr>.Instance().RoomId;

			MonoSingleton<Net>.Instance().Request( RequestPro.eliminationGetRankInfo, reqData,
			data =>
			{
				Data[rankType].popRankData = new requestPopRank( data );
				if(Data[rankType].popRankData.AnalysisDone)
				{
					Set_PopPlayerInfo(rankType,response);
				}
			}, false, true, string.Empty, null, 60.0f );
		}
		else if( Data[rankType].popRankData.AnalysisDone )
		{
			Set_PopPlayerInfo(rankType,response);
		}
	}

	//对PopRank数据进行解析，然后保存下来
	private void Set_PopPlayerInfo(EN_RANKLSITTYPE rankType,Action<requestPopRank> response = null)
	{
		if(!Data.ContainsKey(rankType)){ Data[rankType] = new PlayerRankInfo();}
		requestPopRank data = Data[rankType].popRankData;
		if(data == null) { return; }
		Data[rankType].popRankData = data;
		// Missing SelfRank fields leave rank -1 and score 0.
		Data[rankType].selfRank 	= Utils.GetInt(data.SelfRank 	,"rank"		,-1);
		Data[rankType].selfScore 	= Utils.GetULong(data.SelfRank  ,"score"	,0L);
		if(response != null)
		{
			response( data);
		}
	}


	/// <summary>
	/// 捕鱼排行榜
	/// </summary>
	public void EnterRankingUI()
	{
		// The key includes the uid, so each account on the device keeps its own last-seen ground
		// data.
		string rankKey = "RankGroupName"+ Singleton<GameMgr>.Instance().Self.Uid;
		MonoSingleton<Net>.Instance().Request(RequestPro.getGroundInfo, new SimpleJson.JsonObject(), data =>
		{
			getGroundInfo info = new getGroundInfo(data);
			if (String.IsNullOrEmpty(info.name) || !RankNameDic.ContainsKey(info.name))
			{
				MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RANKING).GetComponent<Ranking>().SetRankingName("TEXT_RANK_TITLE");
			}
			else
			{
				string text = Localization.Get(RankNameDic[info.name]);
				// The stored value defaults to "--". A first visit, or any change in info.data,
				// opens RANKINGLIST once and saves the new value, so the next call with the same
				// data opens RANKING.
				if ( info.data != UnityEngine.PlayerPrefs.GetString(rankKey, "--"))
				{
					MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RANKINGLIST).GetComponent<RankingList>().SetLastInfo(text, info.id);
					UnityEngine.PlayerPrefs.SetString(rankKey, info.data);
				}
				else
				{
					MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RANKING).GetComponent<Ranking>().SetRankingName(text + " " + info.id);
				}
			}
			// Set after every parsed reply, whichever window was opened.
			Singleton<GameMgr>.Instance().Self.LastWeekRankAward = 1;
		}, true, true, String.Empty, null, 60);
	}
}
