/*
 * Keeps the client's guild state and wraps the guild server requests. Calls go out through the Net
 * singleton or, for four request kinds, through NetCacheData entries keyed by request name. Each
 * callback parses the reply into a typed response and treats result 0 as success. GetSelfInfo is
 * the central refresh: it stores the player's guild and member info, then sets IsGuildMember,
 * whose setter either starts the message, mission and apply fetches or wipes all guild state and
 * caches. Most requests read SelfGuildInfo.ID, so they assume a prior successful GetSelfInfo.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// Used as a singleton, so the state fields below are shared by every caller that goes through
/// Singleton&lt;GuildMgr&gt;.Instance().
/// </summary>
public class GuildMgr : Singleton<GuildMgr>
{
    /// <summary>
    /// Backing flag for IsGuildMember; the setter reacts only when this value actually changes.
    /// </summary>
    private bool m_isGuildMember = false;
    public bool IsGuildMember
    {
        get { return m_isGuildMember; }
        // Work runs only on a transition. Setting true twice fires the fetches once, and setting
        // false while already false clears nothing.
        set 
        {
            if (m_isGuildMember != value)
            {
                m_isGuildMember = value;

                if (m_isGuildMember)
                {
                    // SelfGuildInfo and SelfMemberInfo must already hold fresh data here.
                    // GetSelfInfo assigns both before it sets this property, so FetchMessage can
                    // send the guild id and the post check below can read the member's post.
                    Singleton<GuildMgr>.Instance().FetchMessage();
                    Singleton<GuildMgr>.Instance().GetMissionList();

                    //if it is the PRESIDENT or ADMIN
                    if (SelfMemberInfo.Post == GuildPost.President || SelfMemberInfo.Post == GuildPost.Admin)
                    {
                        // Only presidents and admins may review join requests. For example, a
                        // reply list with 3 applicants sets HaveNewApply to true, and an empty
                        // list sets it to false.
                        Singleton<GuildMgr>.Instance().GetAgreeList(list =>
                        {
                            Singleton<GuildMgr>.Instance().HaveNewApply = list.Count > 0;
                        });
                    }

                }
                else
                {                  
                    // Leaving the guild resets everything to empty objects rather than null, so
                    // later reads such as SelfGuildInfo.ID still have an object to read from.
                    HaveNewMessage = false;
                    HaveNewApply = false;
                    SelfGuildInfo = new GuildInfo();
                    SelfMemberInfo = new GuildMember();
                    GuildMissionlList = new List<GuildMissionInfo>();
                    MessageQueue.Clear();

                    // Drops the cached replies for members, promotion, red packet info and
                    // ranking, so another guild's data is not served from cache later.
                    foreach (var data in CacheData)
                    {
                        data.Value.ClearData();
                    }

                    // Tells the four guild panels to switch with a null argument; these
                    // notifications go out only when membership ends.
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, null);
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMembers, null);
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildAgreeList, null);
                    Utils.Notify(UIGameMsgType.UINotify_Switch_GuildRedPacket, null);
                }
            }
        }
    }
    /// <summary>
    /// Replaced wholesale by each successful GetSelfInfo; most requests below read its ID as the
    /// "gid" field.
    /// </summary>
    public GuildInfo SelfGuildInfo;
    public GuildMember SelfMemberInfo;

    /// <summary>
    /// Filled by GetMissionList and patched in place by ChangeMissionList; it may be null until the
    /// first successful fetch.
    /// </summary>
    public List<GuildMissionInfo> GuildMissionlList;

    /// <summary>
    /// Bounded history of guild messages, capped at GuildConfig.MessageQuantity by AddMessageQueue.
    /// </summary>
    public Queue<GuildMessage> MessageQueue;

    /// <summary>
    /// One int per mission box, parsed from the mission list reply; GetMissionBoxAward writes 1 at
    /// a box's index once it is claimed.
    /// </summary>
    public int[] GuildBoxesList;

    private bool m_haveNewMessage = false;
    public bool HaveNewMessage
    {
        get { return m_haveNewMessage; }
        set 
        {
            // Notifies only on change, so repeated true assignments from incoming messages raise
            // one UI update.
            if (m_haveNewMessage != value)
            {
                m_haveNewMessage = value;
                Utils.Notify(UIGameMsgType.UINotify_Update_GuildMessageNew, null);
            }
        }
    }

    private bool m_haveNewApply = false;
    public bool HaveNewApply
    {
        get { return m_haveNewApply; }
        set 
        {
            // Same change-only rule as HaveNewMessage, using the apply notification instead.
            if (m_haveNewApply != value)
            {
                m_haveNewApply = value;
                Utils.Notify(UIGameMsgType.UINotify_Update_GuildApplyNew, null);
            }
        }
    }
    /// <summary>
    /// Maps a request name to its NetCacheData; only the four names added in the constructor have
    /// entries here.
    /// </summary>
    public Dictionary<string, NetCacheData> CacheData = new Dictionary<string, NetCacheData>();

    public GuildMgr()
    {
        // Guild configuration is loaded first because AddMessageQueue, GetRecommend and the
        // condition checks read GuildConfig values.
        GuildConfig.Init(Singleton<JsonMgr>.Instance().Get("guildconfig"));

        MessageQueue = new Queue<GuildMessage>();
        // Each cache is keyed by the same request name it is built with, so
        // CacheData[RequestPro.X] finds the cache for request X.
        CacheData.Add(RequestPro.GetMembersByGuild, new NetCacheData(RequestPro.GetMembersByGuild));
        CacheData.Add(RequestPro.GuildExtend, new NetCacheData(RequestPro.GuildExtend));
        CacheData.Add(RequestPro.GuildPacketInfo, new NetCacheData(RequestPro.GuildPacketInfo));
        CacheData.Add(RequestPro.GuildPacketRankList, new NetCacheData(RequestPro.GuildPacketRankList));

        IsGuildMember = false;
        // On logout, membership is set to false, which runs the setter's full reset of guild
        // state, caches and panels.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() => {
            IsGuildMember = false;
        });
    }

    /// <summary>
    /// Messages with an UnDefined category are dropped. When the queue is full, the oldest entry is
    /// removed before the new one is added. For example, with a limit of 50 and 50 queued, the
    /// count goes to 49 and then back to 50.
    /// </summary>
    public void AddMessageQueue(GuildMessage message, bool isOnLine = true)
    {
        if(message.Category == GuildMessage.Categorys.UnDefined)
        {
            return;
        }

        if (MessageQueue.Count == GuildConfig.MessageQuantity)
        {
            MessageQueue.Dequeue();
        }
        MessageQueue.Enqueue(message);

        // Live messages raise the new-message flag and a per-message notification; history loaded
        // by FetchMessage passes false and stays silent.
        if (isOnLine)
        {
            HaveNewMessage = true;
            Utils.Notify(UIGameMsgType.UINotify_Update_GuildMessage, message);
        }            
    }
    #region public logic
    /// <summary>
    /// Check show entry condition
    /// </summary>
    /// <returns></returns>
    public bool CheckShowCondition()
    {
        //if close the system then return false

        if (!Singleton<VersionSwitch>.Instance().OpenGuild || !Singleton<ServerSwitch>.Instance().OpenGuildSystem)
        {
            // Either the version switch or the server switch being off hides the guild entry,
            // whatever the player's level.
            return false;
        }

        // Both thresholds come from GuildConfig.ShowCondition. A player at level 9 with a required
        // level of 10 fails the check even if their VIP level qualifies.
        Player self = Singleton<GameMgr>.Instance().Self;

        //if current player's level lower than the SHOW CONDITION then return false
        if (self.Level < GuildConfig.ShowCondition.Level)
        {
            return false;
        }

        //if current player's vip_level lower than the SHOW CONDITION then return false
        if (self.VIP < GuildConfig.ShowCondition.VipLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Check create entry condition
    /// </summary>
    /// <returns></returns>
    public bool CheckCreateCondition()
    {
        // Checks run in a fixed order, level then VIP then item cost, and each failure stops at
        // the first unmet rule. Only the first two show their own popups, filled with the required
        // value.
        Player self = Singleton<GameMgr>.Instance().Self;

        //the current player's level is lower than CREATE CONDITION
        int needLev = GuildConfig.CreateCondition.Level;
        if (self.Level < needLev)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_CREATE_04", new string[] { needLev.ToString() });
            return false;
        }

        //the current player's vip level is lower than CREATE CONDITION
        int needVipLev = GuildConfig.CreateCondition.VipLevel;
        if (self.VIP < needVipLev)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_CREATE_05", new string[] { needVipLev.ToString() });
            return false;
        }

        //the current player's item is not enough
        if (!Utils.CheckCostItem(GuildConfig.CreateCost.ItemTemplateId, GuildConfig.CreateCost.Num))
        {
            // No popup is shown here; any message for a missing item is left to
            // Utils.CheckCostItem.
            return false; //Not enough item
        }

        return true;
    }

    /// <summary>
    /// Get player guild info
    /// if result = 0 Update SelfMemberInfo & SelfGuildInfo
    /// </summary>
    /// <param name="action"></param>
    public void GetSelfInfo(Action<bool> action = null)
    {
        // Sends an empty body; the server works out the player's guild from the session.
        MonoSingleton<Net>.Instance().Request(RequestPro.GetSelfGuild, new JsonObject(), js =>
        {
            GetSelfGuild getSelfGuild = new GetSelfGuild(js);
            // A nonzero result leaves the stored infos untouched, but the assignment to
            // IsGuildMember below still sets it to false, which clears them.
            if (getSelfGuild.result == 0)
            {
                //update selfmember info
                SelfMemberInfo = getSelfGuild.SelfMemberInfo;

                //update selfguild info
                SelfGuildInfo = getSelfGuild.SelfGuildInfo;

                Utils.Notify(UIGameMsgType.UINotify_Update_GuildSelfInfo, null);
            }
            
            // This assignment is what starts or ends the membership side effects, so it comes
            // after both infos are stored.
            IsGuildMember = getSelfGuild.result == 0;

            if (action != null)
            {
                // The callback receives only success or failure; callers read the new data from
                // SelfGuildInfo and SelfMemberInfo.
                action(getSelfGuild.result == 0);
            }

        }, true, true);
    }

    /// <summary>
    /// Apply to join
    /// </summary>
    /// <param name="guildIDs"></param>
    public void ApplyToJoin(int[] guildIDs)
    {
        JsonObject js = new JsonObject();
        JsonArray array = new JsonArray();
        // Several guild ids can be applied to in one request; they are sent as the "gids" JSON
        // array.
        foreach (var guildId in guildIDs)
        {
            array.Add(guildId);
        }
        js["gids"] = array;

        MonoSingleton<Net>.Instance().Request(RequestPro.GuildJoinApply, js, subjs =>
        {
            GuildJoinApply joinApply = new GuildJoinApply(subjs);
            // The server's message is shown whatever the result, so success and failure both reach
            // the player only through this popup.
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(joinApply.message);
        }, true, true);
    }

    /// <summary>
    /// Create guild
    /// </summary>
    /// <param name="info"></param>
    public void CreateMine(GuildInfo info)
    {
        JsonObject js = new JsonObject();

        js["name"] = info.Name;
        js["badge"] = info.BadgeID;
        // Entry limits are nested under "entryCriteria" with "level" and "vip_level", the same
        // shape UpdateGuildInfo sends.
        JsonObject entryjs = new JsonObject();
        entryjs["level"] = info.MemberLevelLimit;
        entryjs["vip_level"] = info.MemberVipLimit;
        js["entryCriteria"] = entryjs;

        MonoSingleton<Net>.Instance().Request(RequestPro.CreateGuild, js, jss =>
        {
            CreateGuild createGuild = new CreateGuild(jss);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(createGuild.message);

            // After a successful create, the entry panel is switched first. GetSelfInfo then loads
            // the new guild and sets membership, and only if that succeeds is the hall opened with
            // true.
            if (createGuild.result == 0)
            {
                Utils.Notify(UIGameMsgType.UINotify_Switch_GuildEntry, null);
                GetSelfInfo((success) =>
                {
                    if (success)
                    {
                        Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true); // open guildhall immediately
                    }
                });
            }
        }, true, true);
    }

    /// <summary>
    /// Get member list.
    /// </summary>
    /// <param name="action"></param>
    /// <param name="isCache"></param>
    public void GetMembers(Action<List<GuildMember>> action = null, bool isCache = true)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // Goes through the member-list cache; whether a cached reply is reused depends on isCache
        // and on NetCacheData.
        CacheData[RequestPro.GetMembersByGuild].Request(js, subjs =>
        {
            GetMembersByGuild getMembers = new GetMembersByGuild(subjs);
            // The callback runs only on success, so a failed request gives the caller no call at
            // all.
            if (getMembers.result == 0 && action != null)
            {
                action(getMembers.list);
            }
        }, isCache);
    }

    /// <summary>
    /// Get recommand guild list
    /// </summary>
    public void GetRecommend(int pageCount = 0, Action<List<GuildInfo>> action = null)
    {
        JsonObject js = new JsonObject();
        // Paging uses the configured page size with the caller's page index, which defaults to 0.
        js["limit"] = GuildConfig.RecommendPerPageLimit;
        js["page"] = pageCount;
        MonoSingleton<Net>.Instance().Request(RequestPro.GuildRecommend, js, subjs =>
        {
            GuildRecommend guildRecommend = new GuildRecommend(subjs);
            if (guildRecommend.result == 0 && action != null)
            {
                action(guildRecommend.GuildList);
            }
        }, true, true);
    }

    /// <summary>
    /// Search guild by Id
    /// </summary>
    /// <param name="gid"></param>
    public void SearchGuildByID(int gid, Action<List<GuildInfo>> action = null)
    {
        JsonObject js = new JsonObject();
        js["gid"] = gid;
        MonoSingleton<Net>.Instance().Request(RequestPro.SearchGuild, js, subjs =>
        {
            SearchGuild searchGuild = new SearchGuild(subjs);
            // The callback always runs, with a list of zero or one guild, so an empty list means
            // the search failed or found nothing.
            List<GuildInfo> infolist = new List<GuildInfo>();
            if (searchGuild.result == 0)
            {
                infolist.Add(searchGuild.info);
            }
            if (action != null)
            {
                action(infolist);
            }
        }, true, true);
    }

    /// <summary>
    /// Launch guild deal
    /// </summary>
    /// <param name="_exchangeItemId"></param>
    /// <param name="_selectItemId"></param>
    public void LaunchGuildDeal(int _exchangeItemId, int _selectItemId)
    {
        JsonObject js = new JsonObject();
        JsonObject exchangeJs = new JsonObject();
        JsonObject selectJs = new JsonObject();
        GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
        // Each side is an object from item id string to quantity 1. For example, ids 1001 and 2002
        // give consume {"1001":1} and income {"2002":1}.
        exchangeJs[_exchangeItemId.ToString()] = 1;
        selectJs[_selectItemId.ToString()] = 1;

        js["gid"] = guildInfo.ID;
        js["consume"] = exchangeJs;
        js["income"] = selectJs;
        // Only the server's message is shown; no state here changes after launching a deal.
        MonoSingleton<Net>.Instance().Request(RequestPro.GuideLaunchDeal, js, subjs =>
        {
            GuideLaunchDeal guilDeal = new GuideLaunchDeal(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(guilDeal.message);

        }, true, true);
    }

    public void CheckDealStatus(int dealId, Action<bool> action = null)
    {
        JsonObject js = new JsonObject();
        GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
        js["gid"] = guildInfo.ID;
        js["dealID"] = dealId;

        MonoSingleton<Net>.Instance().Request(RequestPro.CheckDealStatus, js, subjs =>
        {
            CheckDealStatus checkDial = new CheckDealStatus(subjs);
            // With no callback there is nothing to report, so the reply is parsed and ignored.
            if (action == null)
            {
                return;
            }
            if (checkDial.result == 0)
            {
                // True only when the request succeeded and the status is 0. A failed request and a
                // nonzero status both report false.
                action(checkDial.status == 0);
            }
            else
            {
                action(false);
            }
        }, true, true);
    }

    public void ReceiveGuildDeal(int dealId, Action<bool> action = null)
    {
        JsonObject js = new JsonObject();
        GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
        js["gid"] = guildInfo.ID;
        js["dealID"] = dealId;

        MonoSingleton<Net>.Instance().Request(RequestPro.GuideReceiveDeal, js, subjs =>
        {
            GuideReceiveDeal receiveDial = new GuideReceiveDeal(subjs);
            // The callback runs only on success with true; a failure produces no call.
            if (receiveDial.result == 0 && action != null)
            {
                action(true);
            }
        }, true, true);
    }


    public void GetGuildExchaangePzRec(Action<List<GuildExchangeRecord>, JsonObject> action = null)
    {
        JsonObject js = new JsonObject();
        GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
        js["gid"] = guildInfo.ID;
        List<GuildExchangeRecord> dealList = new List<GuildExchangeRecord>();
        MonoSingleton<Net>.Instance().Request(RequestPro.GuideDealRecord, js, data =>
        {
            // The callback gets both the parsed record list and the raw player JSON object, and
            // runs only on success.
            GuideDealRecord exchaRecord = new GuideDealRecord(data);
            if(exchaRecord.result == 0 && action != null)
                action(exchaRecord.dealList, exchaRecord.playerList);
        }, true, true);
    }
    /// <summary>
    /// Check whether any mission award can be received
    /// </summary>
    public bool CheckHasAward()
    {
        bool guildHasAward = false;
        // Returns false when the mission list has not been fetched yet. Otherwise it is true if
        // any mission has Status 2.
        if (GuildMissionlList != null)
            GuildMissionlList.ForEach(item =>
            {
                if (item.Status == 2)
                {
                    guildHasAward = true;
                }
            });

        return guildHasAward;
    }

    /// <summary>
    /// Get Guild missionList
    /// </summary>
    public void GetMissionList()
    {
        // The reply replaces the whole mission list and box array, and UI is notified only on
        // success.
        MonoSingleton<Net>.Instance().Request(RequestPro.GetMissionList, new JsonObject(), data =>
        {
            GetMissionList missionList = new GetMissionList(data);
            if (missionList.result == 0)
            {
                GuildMissionlList = missionList.GuildMissionlList;
                JsonArray boxArray = missionList.boxesList;
                // The box array is rebuilt at the reply's length, and each JSON entry is turned
                // into an int via its string form.
                GuildBoxesList = new int[boxArray.Count];
                for (int i = 0; i < boxArray.Count; i++)
                {
                    GuildBoxesList[i] = Utils.TryParseInt(boxArray[i].ToString());
                }
                Utils.Notify(UIGameMsgType.UINotify_Update_GuildMissionList, null);
            }
        }, true, true);
    }

    public void ChangeMissionList(List<GuildMissionInfo> _curMissionList)
    {
        // Nothing is merged until a full mission list exists, so early partial updates are
        // dropped.
        if (GuildMissionlList == null)
            return;
        for (int i = 0; i < _curMissionList.Count; i++)
        {
            for (int j = 0; j < GuildMissionlList.Count; j++)
            {
                // Matching is by mission ID, and only Progress and Status are copied. Incoming
                // missions with no matching ID are ignored.
                if (GuildMissionlList[j].ID == _curMissionList[i].ID)
                {
                    GuildMissionlList[j].Progress = _curMissionList[i].Progress;
                    GuildMissionlList[j].Status = _curMissionList[i].Status;
                    //update obsever
                    Utils.Notify(UIGameMsgType.UINotify_Update_GuildMissionItem, _curMissionList[i]);
                    // Mission IDs are treated as unique, so the search stops at the first match.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Get guild task award
    /// </summary>
    /// <param name="taskId"></param>
    public void GetMissionAward(int taskId, Action<bool> action = null)
    {
        JsonObject js = new JsonObject();
        GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
        js["gid"] = guildInfo.ID;
        js["taskId"] = taskId;
        MonoSingleton<Net>.Instance().Request(RequestPro.GetMissionAward, js, subjs =>
        {
            GetMissionAward getMissionAward = new GetMissionAward(subjs);
            // The callback runs only on success; the mission list is not changed here and is left
            // to a later fetch or ChangeMissionList.
            if (getMissionAward.result == 0 && action != null)
            {
                action(true);
            }
        }, true, true);
    }

	/// <summary>
	/// Get mission box award
	/// </summary>
	/// <param name="boxId"></param>
    public void GetMissionBoxAward(int boxId, Action<bool> action = null)
    {
        JsonObject js = new JsonObject();
		GuildInfo guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;
		js["gid"] = guildInfo.ID;
        js["boxId"] = boxId;
        MonoSingleton<Net>.Instance().Request(RequestPro.GetMissionBoxAward, js, subjs =>
        {
            GetMissionBoxAward getMissionBoxAward = new GetMissionBoxAward(subjs);
            // boxId is used directly as the array index, so it must lie within the GuildBoxesList
            // built by GetMissionList.
            if (getMissionBoxAward.result == 0)
            {
                GuildBoxesList[boxId] = 1;
                if (action != null)
                {
                    action(true);
                }
            }
        }, true, true);
    }

    #region Guild Management Related

    /// <summary>
    /// Update guild information
    /// </summary>
    /// <param name="info"></param>
    public void UpdateGuildInfo(GuildInfo info)
    {
        // The payload holds gid plus only the fields that differ from SelfGuildInfo.
        JsonObject js = new JsonObject();
        js["gid"] = info.ID;

        if (info.BadgeID != SelfGuildInfo.BadgeID)
        {
            js["badge"] = info.BadgeID;
        }

        // A change to either limit sends both, because the server takes them together under
        // "entryCriteria".
        if (info.MemberLevelLimit != SelfGuildInfo.MemberLevelLimit || info.MemberVipLimit != SelfGuildInfo.MemberVipLimit)
        {
            JsonObject entryjs = new JsonObject();
            entryjs["level"] = info.MemberLevelLimit;
            entryjs["vip_level"] = info.MemberVipLimit;
            js["entryCriteria"] = entryjs;
        }

        if (info.Declaration != SelfGuildInfo.Declaration)
        {
            js["notice"] = info.Declaration;
        }

        // gid is always present, so a count of 1 means nothing changed. In that case the settings
        // panel is switched without a request. For example, changing only the declaration gives
        // gid plus notice, a count of 2, and sends the request.
        if (js.Count <= 1)
        {
            //jump to GUILD MANAGE
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildSetting, null);
            return;
        }

        MonoSingleton<Net>.Instance().Request(RequestPro.UpdateGuild, js, subjs =>
        {
            UpdateGuild updateGuild = new UpdateGuild(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(updateGuild.message);

            if (updateGuild.result == 0)
            {
                //jump to GUILD MANAGE
                Utils.Notify(UIGameMsgType.UINotify_Switch_GuildSetting, null);

                // Refreshes SelfGuildInfo from the server, so the next diff compares against the
                // saved values.
                GetSelfInfo(null);
            }
        }, true, true);
    }

    public void UpdateGuildName(string guildName)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID; 
        // The comparison is an exact, case-sensitive string match. An identical name shows a popup
        // and sends nothing.
        if (guildName.Equals(SelfGuildInfo.Name))
        {

            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_26");
            return;
        }
        js["name"] = guildName;

        MonoSingleton<Net>.Instance().Request(RequestPro.UpdateGuild, js, subjs =>
        {
            UpdateGuild updateGuild = new UpdateGuild(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(updateGuild.message);

            if (updateGuild.result == 0)
            {
                //jump to GUILD MANAGE
                Utils.Notify(UIGameMsgType.UINotify_Switch_GuildModifyName, null);
                // On success the rename panel is switched and the stored guild info is reloaded to
                // pick up the new name.
                GetSelfInfo(null);
            }
        }, true, true);
    }

    /// <summary>
    /// Upgrade guild
    /// </summary>
    public void UpgradeGuild()
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;

        MonoSingleton<Net>.Instance().Request(RequestPro.UpgradeGuild, js, subjs =>
        {
            UpgradeGuild upgradeGuild = new UpgradeGuild(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(upgradeGuild.message);

            // The upgrade is reflected only after GetSelfInfo reloads the guild info.
            if (upgradeGuild.result == 0)
            {
                GetSelfInfo(null);
            }
        }, true, true);
    }

    /// <summary>
    /// Quit from the guild
    /// </summary>
    public void QuitGuild()
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;

        MonoSingleton<Net>.Instance().Request(RequestPro.QuitGuild, js, subjs =>
        {
            QuitGuild quitGuild = new QuitGuild(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(quitGuild.message);

            // Setting false runs the setter's reset, which clears guild state, caches and panels.
            if (quitGuild.result == 0)
            {
                IsGuildMember = false;
            }
        }, true, true);
    }

    #endregion

    #region Agree Code Related

    /// <summary>
    /// Get agree(review) list
    /// </summary>
    /// <param name="action"></param>
    public void GetAgreeList(Action<List<GuildMember>> action = null)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        MonoSingleton<Net>.Instance().Request(RequestPro.GetJoinApplyByGuild, js, subjs =>
        {
            GetJoinApplyByGuild guildApplyList = new GetJoinApplyByGuild(subjs);
            // The callback runs only on success; the IsGuildMember setter uses the list size to
            // set HaveNewApply.
            if (guildApplyList.result == 0 && action != null)
            {
                action(guildApplyList.list);
            }
        }, true, true);
    }

    public void ApplyHandle(int uid, bool result, Action<GuildApplyHandle> action = null)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        js["uid"] = uid;
        js["result"] = result;
        // Sends the applicant's uid with the accept or reject flag as "result".
        MonoSingleton<Net>.Instance().Request(RequestPro.GuildApplyHandle, js, subjs =>
        {
            GuildApplyHandle hanle = new GuildApplyHandle(subjs);
            // Unlike most requests here, the callback receives the parsed reply whatever its
            // result, so the caller must check it.
            if (action != null)
            {
                action(hanle);
            }
        }, true, true);
    }
    #endregion

    #region Change Post Related

    /// <summary>
    /// The four post-change requests differ only in request name and uid, and all finish in
    /// PostChangeEnd.
    /// </summary>
    public void PresidentTransfer(Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        MonoSingleton<Net>.Instance().Request(RequestPro.ResetPresident, js, subjs =>
        {
            PostChangeEnd(subjs, action);
        }, true, true);
    }

    public void AdminPromote(int uid, Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        js["uid"] = uid;
        MonoSingleton<Net>.Instance().Request(RequestPro.ResetGuildAdmin, js, subjs =>
        {
            PostChangeEnd(subjs, action);
        }, true, true);
    }

    public void AdminDemote(Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        MonoSingleton<Net>.Instance().Request(RequestPro.RemoveGuildAdmin, js, subjs =>
        {
            PostChangeEnd(subjs, action);
        }, true, true);
    }

    public void MemberKickout(int uid, Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        js["uid"] = uid;
        MonoSingleton<Net>.Instance().Request(RequestPro.KickGuilder, js, subjs =>
        {
            PostChangeEnd(subjs, action);
        }, true, true);
    }

    /// <summary>
    /// Shared reply handler: it shows the server message and acts only when result is 0.
    /// </summary>
    private void PostChangeEnd(JsonObject js, Action action)
    {
        GuilPostChange presidentTransfer = new GuilPostChange(js);
        Singleton<UIPopsMgr>.Instance().CreateNormalPop(presidentTransfer.message);

        if (presidentTransfer.result == 0)
        {
            // The caller's action runs before the refresh, so it sees the member info from before
            // the change.
            if (action != null)
            {
                action();
            }

            // The members-update notice with false is sent once the refresh reply arrives, whether
            // or not that refresh succeeded.
            Singleton<GuildMgr>.Instance().GetSelfInfo((success) => {
                Utils.Notify(UIGameMsgType.UINotify_Update_GuildMembers, false);
            });
        }
    }

    #endregion

    #region RedPacket Related

    /// <summary>
    /// Get guild redpacket infomation
    /// </summary>
    /// <param name="action"></param>
    public void GetRedPacketInfo(Action<GuildPacketInfo> action, bool isCache = true)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // Served through the red packet info cache; the callback runs only on success.
        CacheData[RequestPro.GuildPacketInfo].Request(js, subjs =>
        {
            GuildPacketInfo info = new GuildPacketInfo(subjs);
            if (info.result == 0 && action != null)
            {
                action(info);
            }
        }, isCache);
    }

    /// <summary>
    /// Get redpacket ranking list
    /// </summary>
    /// <param name="action"></param>
    public void GetRedPacketRanking(Action<List<GuildMember>> action, bool isCache = true)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // Same cached pattern as GetRedPacketInfo, using the ranking cache.
        CacheData[RequestPro.GuildPacketRankList].Request(js, subjs =>
        {
            GuildPacketRankList list = new GuildPacketRankList(subjs);
            if (list.result == 0 && action != null)
            {
                action(list.list);
            }
        }, isCache);
    }

    #endregion

    #region Invite In Battle

    public void SendInviteMessage(string RoomCode)
    {
        // With no guild info loaded, it fetches self info and retries once that succeeds; a failed
        // fetch shows a popup instead. The retry sees the SelfGuildInfo that the refresh assigned.
        if (SelfGuildInfo == null)
        {
            GetSelfInfo((res) =>
            {
                if (res)
                {
                   SendInviteMessage(RoomCode);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_SENDINVITEMSG_01");
                }
            });
            return;
        }

        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // The room code is sent as "token" together with the guild id.
        js["token"] = RoomCode;

        MonoSingleton<Net>.Instance().Request(RequestPro.GuildInviteMessage, js, subjs =>
        {
            GuildInviteMessage message = new GuildInviteMessage(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(message.message);

            if (message.result == 0)
            {
                Utils.Notify(UIGameMsgType.UINotify_Switch_InviteRoomCreate, null);
            }
        }, true, true);
    }
    #endregion

    #region Guide Promotion

    public void GetPromotionList(Action<List<GuildInfo>> action, bool isCache = true)
    {
        JsonObject js = new JsonObject();
        // The only cached request sent with an empty body; it does not read SelfGuildInfo.
        CacheData[RequestPro.GuildExtend].Request(js, subjs =>
        {
            GuildExtend extend = new GuildExtend(subjs);
            if (extend.result == 0 && action != null)
            {
                action(extend.list);
            }
        }, isCache);
    }

    public void ExchangePromotion(string id, Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        js["id"] = id;
        MonoSingleton<Net>.Instance().Request(RequestPro.GuildPromoteActive, js, subjs =>
        {
            GuildPromoteActive activeResult = new GuildPromoteActive(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(activeResult.message);

            if (activeResult.result == 0)
            {
                // The action runs inside the refresh callback whatever the refresh result, so it
                // always follows a successful activation.
                GetSelfInfo(success => 
                {
                    if (action != null)
                    {
                        action();
                    }
                });
            }
        }, true, true);
    }

    #endregion

    #region RedPacket System

    public void RedPacketPour(Action action)
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // Sends the bag's full current count of item 4701 as the amount poured, not a
        // caller-chosen amount.
        js["packet"] = Singleton<Bag>.Instance().GetItemNum(4701);
        MonoSingleton<Net>.Instance().Request(RequestPro.GuildPourPacket, js, subjs =>
        {
            GuildPourPacket packet = new GuildPourPacket(subjs);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(packet.message);

            if (packet.result == 0)
            {
                // Same pattern as ExchangePromotion: refresh self info on success, then run the
                // action.
                GetSelfInfo(success =>
                {
                    if (action != null)
                    {
                        action();
                    }
                });
            }
        }, true, true);
    }
    #endregion

    public void FetchMessage()
    {
        JsonObject js = new JsonObject();
        js["gid"] = SelfGuildInfo.ID;
        // Requested when membership turns true, and relies on SelfGuildInfo.ID being set by then.
        MonoSingleton<Net>.Instance().Request(RequestPro.GuildFetchMessage, js, subjs =>
        {
            GuildFetchMessage message = new GuildFetchMessage(subjs);
            if (message.list.Count > 0)
            {
                foreach (var item in message.list)
                {
                    // Each item goes through AddMessageQueue with isOnLine false. That keeps the
                    // cap and category filter but raises no new-message flag and no per-message
                    // notification.
                    Singleton<GuildMgr>.Instance().AddMessageQueue(item, false);
                }                
            }
        }, true, true);
    }
    #endregion
}
