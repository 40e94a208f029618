/// <summary>
/// <br/>Data    : 6/24/2014 9:27:32 PM
/// <br/>Describe:任务系统相关数据
/// </summary>

using SimpleJson;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using FrameWork;

/// <summary>
/// 任务数据管理
/// </summary>
public class MissionMgr : GameData<MissionMgr, int, Mission>
{
    /// <summary>
    /// 是否为新手过渡期
    /// </summary>
    public bool IsXinShou { get; private set; }

    /// <summary>
    /// 新手过渡时领取的奖励中是否有新手过渡期解锁券
    /// </summary>
    public bool hasVouncherInXinShouAwards { get; private set; }

    /// <summary>
    /// 新手过渡期奖励
    /// </summary>
    public List<Item> XinShouAwards { get; private set; }

    /// <summary>
    /// 任务请求
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="deleg"></param>
    public void GetMissionList(int uid, UIRequestDeleg deleg = null)
    {
        // The request body is built here but is only sent with the second request, getAllMissions,
        // once the isXinShou reply has arrived.
        JsonObject msg = new JsonObject();
        msg["uid"] = uid;
        // The two requests are chained: getAllMissions is sent only from inside the isXinShou
        // callback, so Refresh, GetRookieMission and deleg all run after the transition state
        // below has been set.
        MonoSingleton<Net>.Instance().Request(RequestPro.isXinShou, new JsonObject(), (obj) =>
        {
            Debuger.Log(RequestPro.isXinShou + " => " + obj);
            int result = Utils.GetInt(obj, "result", -1);
            // Only a result of exactly 1 marks the transition period; any other value turns it
            // off, including the -1 used when the field is absent.
            IsXinShou = result == 1;
            // The flag and the award list are reset before parsing, so values from an earlier call
            // never outlive a reply that is not in the transition period.
            hasVouncherInXinShouAwards = false;
            XinShouAwards = null;
            if (IsXinShou )
            {
                XinShouAwards = Item.CreateItemListFromJson(Utils.GetJson(obj, "award"));
                foreach (var item in XinShouAwards)
                {
                    // The search stops at the first award with template id 8201 and sets the flag,
                    // so duplicate matches change nothing.
                    if (item.ItemTemplateId == 8201)
                    {
                        hasVouncherInXinShouAwards = true;
                        break;
                    }
                }
            }

            MonoSingleton<Net>.Instance().Request(RequestPro.getAllMissions, msg, (data) =>
            {
                Refresh(data);
                // GetRookieMission sends its own request and returns at once, so deleg can run
                // before CurRookieMission has been updated.
                GetRookieMission();
                if (deleg != null)
                    deleg();

            }, true, true, string.Empty, null);
        });
    }

    /// <summary>
    /// 日常任务和成就任务数量（对外加载的壳体只开启数量为25）
    /// </summary>
    public override int Count
    {
        get
        {
            int result = 0;
            // Only daily and achievement missions are counted, so this can be lower than the
            // number of entries in data.
            foreach (var item in data.Values)
            {
                if (item.Template.Type == MissionType.DAILY_MISSION || item.Template.Type == MissionType.ACHIEVE_MISSION)
                    result++;
            }
            return result;
        }
    }

    public override void Refresh(JsonObject missions)
    {
        Debuger.Log("getAllMissions:<color=darkblue>" + missions.ToString() +"</color>");
        // The store is cleared before the empty check, so an empty reply leaves no missions at
        // all.
        DeleteAll();
        if (missions.Count <= 0)
        {
            Debuger.LogError(String.Format("the mission list {0} is empty !!", missions));
            return;
        }
        missions.ForEach((k,v) =>
        {
            // Each key is a mission id in string form; int.Parse throws on a key that is not
            // numeric.
            int id = int.Parse(k);
            MissionTemplate template = MissionTemplateMgr.Dic[id];
            // Id 20007 is skipped, as are ids whose template lookup gives null and ids already
            // added.
            if (template != null && !data.ContainsKey(id) && id != 20007)
            {
                JsonObject _mission = Utils.GetJson(missions, k);
                // An entry that lacks either field is skipped rather than stored with default
                // values.
                if (_mission.ContainsKey("status") && _mission.ContainsKey("progress"))
                {
                    Mission mission = new Mission(id);
                    mission.Status = (MissionStatus)Utils.GetInt(_mission, "status", -1);
                    mission.Progress = Utils.GetInt(_mission, "progress", -1);
                    Add(id, mission);
                }
            }
        });
    }

    /// <summary>
    /// The current rookie mission is kept outside data and is replaced by GetRookieMission,
    /// ChangeMissionStatus and OnGetNewHandAward; null means there is none.
    /// </summary>
    public Mission CurRookieMission;
    /// <summary>
    /// This is set only by ChangeMissionStatus and may point to an entry in data or to a new
    /// Mission that was never added.
    /// </summary>
    public Mission CurRealTimeMission;

    /// <summary>
    /// 获取新手任务
    /// </summary>
    private void GetRookieMission()
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.getRookieMissionId, null, (res) =>
        {
            NGUIDebug.Log("获取新手任务:" + res);
            Debuger.Log(RequestPro.getRookieMissionId + " " + res);
            int id = Utils.GetInt(res, "rookieMissionId", -1);
            // An unknown id, including the -1 default, clears the current rookie mission.
            if (MissionTemplateMgr.Dic.CheckID(id))
            {
                CurRookieMission = new Mission(id);
                // A missing progress defaults to 0, and a missing status defaults to 1 cast to
                // MissionStatus.
                CurRookieMission.Progress = Utils.GetInt(Utils.GetJson(res, "mission"), "progress", 0);
                CurRookieMission.Status = (MissionStatus)Utils.GetInt(Utils.GetJson(res, "mission"), "status", 1);
            }
            else
            {
                CurRookieMission = null;
            }

        });
    }

    //获取新手任务奖励
    public void GetCurRookieMisionAward()
    {
        // Without a current rookie mission nothing is requested.
        if (CurRookieMission == null)
            return;
        // OnGetNewHandAward handles the reply and moves on to the next mission in the rookie
        // chain.
        GainAward(CurRookieMission.Id, OnGetNewHandAward); 
    }

    /// <summary>
    /// 设置特定任务状态并放入容器中 当任务完成时进度直接设为最大
    /// </summary>
    /// <param name="mission"></param>
    public void SetMissionStatus(Mission mission)
    {
        // Only ids already in the store are replaced; unknown ids are ignored.
        if (!Check(mission.Id))
            return;
        data[mission.Id] = mission;
        // A finished mission's progress is forced to the template target; for example, a reported
        // 7 against a target of 10 is stored as 10.
        if (mission.Status == MissionStatus.FINISHED)
            data[mission.Id].Progress = MissionTemplateMgr.Dic[mission.Id].Progress;
    }

    /// <summary>
    /// 完成任务数量
    /// </summary>
    /// <returns></returns>
    public int GetFinishedMissionNum(params MissionType[] mt)
    {
        int result = 0;
        foreach (KeyValuePair<int, Mission> item in data)
        {
            // An empty mt array gives 0; passing DAILY_MISSION alone counts only finished daily
            // missions.
            if (item.Value.Status == MissionStatus.FINISHED && Array.IndexOf(mt, item.Value.Template.Type) >= 0)
                result++;
        }
        return result;
    }

    /// <summary>
    /// 获取指定任务的奖励
    /// </summary>
    /// <param name="missionId"></param>
    /// <param name="deleg"></param>
    public void GainAward(int missionId, UIRequestDeleg deleg = null)
    {
        JsonObject msg = new JsonObject();
        msg["missionId"] = missionId;

        // The reply is handed to deleg unchanged; no local mission state is updated here.
        MonoSingleton<Net>.Instance().Request(RequestPro.getMissionAward,
                            msg,
                            (data) =>
                            {
                                NGUIDebug.Log("获取任务奖励:" + data);
                                if (deleg != null)
                                    deleg(data);
                            });
    }

    /// <summary>
    /// 任务状态发生改变
    /// </summary>
    /// <param name="mission_msg"></param>
    public void ChangeMissionStatus(JsonObject mission_msg)
    {
        if (!mission_msg.ContainsKey("id"))
        {
            Debuger.LogError(string.Format("the msg from server  is null !!: {0}", mission_msg));
            return;
        }
        NGUIDebug.Log("任务状态发生改变:" + mission_msg);
        // Missing fields read as -1, and -1 later means "keep the current value".
        int id = Utils.GetInt(mission_msg, "id", -1);
        MissionTemplate template = MissionTemplateMgr.Dic[id];
        int status = Utils.GetInt(mission_msg, "status", -1);
        int progress = Utils.GetInt(mission_msg, "progress", -1);
        if (template == null)
            return;

        // Each mission type takes its own branch: a rookie mission is rebuilt from scratch, a
        // real-time mission is tracked in CurRealTimeMission, and any other type is updated in
        // place in data.
        if (template.Type == MissionType.ROOKIE_MISSION)
        {
            CurRookieMission = new Mission(id);
            // A negative status or progress is skipped, so the Mission constructor defaults stay
            // in place.
            if (status >= 0)
                CurRookieMission.Status = (MissionStatus)status;
            if (progress >= 0)
                CurRookieMission.Progress = progress;
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Status, CurRookieMission);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Progress, CurRookieMission);
        }
        else if (template.Type == MissionType.REAL_TIME_MISSION)
        {

            // A known id reuses the stored object, so changes made through CurRealTimeMission are
            // also seen through data.
            if (Check(id) == true)
            {
                CurRealTimeMission = data[id];
                if (status >= 0)
                    CurRealTimeMission.Status = (MissionStatus)status;
                // A VALID status restarts progress at 0 and opens the real-time mission popup; any
                // other status only applies the reported progress.
                if (CurRealTimeMission.Status == MissionStatus.VALID)
                {
                    CurRealTimeMission.Progress = 0;
                    Singleton<UIPopsMgr>.Instance().OnRealTimeMission();
                }
                else if (progress >= 0)
                    CurRealTimeMission.Progress = progress;
            }
            else
            {
                // An unknown real-time id gets a new Mission that is not added to data; its
                // progress starts at 0 and the popup opens whatever the status.
                CurRealTimeMission = new Mission(id);
                if (status >= 0)
                    CurRealTimeMission.Status = (MissionStatus)status;
                CurRealTimeMission.Progress = 0;
                Singleton<UIPopsMgr>.Instance().OnRealTimeMission();

            }
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Status, CurRealTimeMission);
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Progress, CurRealTimeMission);
        }
        else
        {
            // Missions that are not in the store are ignored, and no notification is sent for
            // them.
            if (Check(id))
            {
                if (status >= 0)
                    data[id].Status = (MissionStatus)status;
                if (progress >= 0)
                    data[id].Progress = progress;
                // For a finished mission, the refresh notification and the finished tip come
                // before the general status and progress notifications.
                if (data[id].Status == MissionStatus.FINISHED)
                {
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Fresh_Mission_Status, data[id]);
                    OnTipMissionFinished(data[id].Template.Name);
                    
                }
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Status, data[id]);
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_Mission_Progress, data[id]);
            }
        }
    }

    private void OnTipMissionFinished(string name)
    {
        // The popup text comes from the Finished_Mission key, with the mission name passed as its
        // only argument.
        var popObj = new PopObj
        {
            Type = PopType.NormalPopView,
            TextKey = "Finished_Mission",
            args = new string[] { name }
        };
        Singleton<UIPopsMgr>.Instance().OnFinishMission(popObj);
    }

    private void OnGetNewHandAward(object[] data)
    {
        // An empty reply leaves CurRookieMission unchanged and opens no popup.
        if (data.Length <= 0)
            return;
        MissionStatus result = (MissionStatus)Utils.GetInt((JsonObject)data[0], "result", -1);
        // Both FINISHED and 0 count as success; any other result falls through and clears the
        // rookie mission.
        if (result == MissionStatus.FINISHED || result == 0)
        {
            List<Item> Awards = CurRookieMission.Template.Awards;
            int idx = 0;
            foreach (var item in Awards)
            {
                // Each award flies to the local player's chair; idx and the award count are passed
                // so each award gets its own place in the effect.
                EffectMngr.Instance().RoundFlyToPlayer(item, Singleton<GameMgr>.Instance().Self.ChairId, new Vector3(0, 280, 0), idx++, Awards.Count);
            }

            // A positive Next whose template exists starts the next rookie mission at progress 0
            // and refreshes the popup, then returns early.
            if (CurRookieMission.Template.Next > 0)
            {
                MissionTemplate next = MissionTemplateMgr.Dic[CurRookieMission.Template.Next];
                if (next != null)
                {
                    CurRookieMission = new Mission(next.TemplateId);
                    CurRookieMission.Progress = 0;
                    Singleton<UIPopsMgr>.Instance().OnRookieMission();
                    return;
                }
            }
        }

        // This is reached on failure, at the end of the chain, or when the next template is
        // missing; the popup is refreshed with no rookie mission.
        CurRookieMission = null;
        Singleton<UIPopsMgr>.Instance().OnRookieMission();
    }
}
