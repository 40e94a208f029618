//处理怒气技能 begin
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

/// <summary>
/// Holds one SinglRageSkill per rage skill type for the local player, filled from the server and
/// updated by change, upgrade and in-room notifications.
/// </summary>
public class RageSkillMgr : GameData<RageSkillMgr, EN_RAGESKILL_TYPE, SinglRageSkill>
{

    /// <summary>
    /// 怒气技能列表
    /// </summary>
    public List<EN_RAGESKILL_TYPE> rageSkills;


    public RageSkillMgr()
    {
        // Fixed set and order of the six skill types; Refresh seeds a record for each and
        // CheckUpGradeState scans them in this order.
        rageSkills = new List<EN_RAGESKILL_TYPE>()
        {
            EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN,
            EN_RAGESKILL_TYPE.XI_SU_LIE_YAN,
            EN_RAGESKILL_TYPE.DIAN_GUANG_TU_XI,
            EN_RAGESKILL_TYPE.BING_DAN_TU_XI,
            EN_RAGESKILL_TYPE.LIN_HUN_SUO_LIAN,
            EN_RAGESKILL_TYPE.SHUANG_BEI_JIN_XI
        };
        // Registering DeleteAll for logout clears cached skills, so a later account does not see
        // the previous player's records.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(DeleteAll);
    }


    // 收到怒气技能协议
    public void NotifyRageSkill(JsonObject js)
    {
        // Notifications that arrive outside play or outside regular rooms are dropped without any
        // change.
        if (Singleton<GameMgr>.Instance().IsPlaying && Singleton<GameMgr>.Instance().IsInRegularRooms)
        {
            int chairID = Utils.GetInt(js, "chairID", -1);
            float skillTime = Utils.GetFloat(js, "skillTime");
            int skillID = Utils.GetInt(js, "skillID", -1);
            float skillValue = Utils.GetFloat(js, "skillValue");
            //是自己
            if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairID))
            {
                // The server ID packs type and level: for a skillID of 3002, the type is 3002 - 2
                // = 3000 and the level is 3002 % 1000 = 2.
                EN_RAGESKILL_TYPE skillType = (EN_RAGESKILL_TYPE)(skillID - skillID % 1000);
                SinglRageSkill rageSkill = Get(skillType);
                if (rageSkill == null)
                {
                    return;
                }
                else
                {
                    // The cached record for the local player is updated in place, so the skill
                    // list and the active skill share the same object.
                    rageSkill.time = skillTime;
                    rageSkill.level = skillID % 1000;
                    rageSkill.energy = skillValue;
                    //显示技能激活状态条
                    Singleton<GameMgr>.Instance().Self.CurRageSkill = rageSkill;
                }
            }
            //其他玩家或机器人
            else
            {
                Player player = Singleton<GameMgr>.Instance().GetPlayer(chairID);
                if (player != null)
                {
                    // 非自己，没有缓存技能的数据
                    SinglRageSkill singleRageSkill = new SinglRageSkill(skillID, skillValue, true);
                    if (singleRageSkill.isValid)
                    {
                        return;
                    }
                    singleRageSkill.time = skillTime;
                    singleRageSkill.energy = skillValue;
                    player.CurRageSkill = singleRageSkill;
                }
            }
        }
    }

	// 加载获得玩家技能信息
	public void GetSkillInfo (System.Action cb = null) 
	{
        // The callback runs whether or not the request succeeded; only a code of 0 refreshes the
        // data.
        MonoSingleton<Net>.Instance().Request(RequestPro.getSkillInfo, null,
            (res) => {
                Debuger.Log("getSkillInfo:<color=darkblue>" + res.ToString() + "</color>");
                int code = Utils.GetInt(res, "code", -1);
                if (code == 0)
                {
                    Refresh(Utils.GetJson(res, "data"));
                }
                else
                {

                }
                if (cb != null)
                {
                    cb();
                }
            });
	}

    public override void Refresh (JsonObject js)
    {
        // Clearing and reseeding every type first means skills the server omits still exist, with
        // default values.
        DeleteAll();
        rageSkills.ForEach(delegate (EN_RAGESKILL_TYPE skillType) 
        {
            Add(skillType, new SinglRageSkill(skillType, 0, 0, false));
        });
        float maxEnergy = 0;
        Utils.ForEach(js, delegate (string k, object v) 
        {
            JsonObject sigleSkillInfo = Utils.GetJson(js, k);
            // Server keys are the type divided by 1000, so the key "3" maps to type 3000.
            SinglRageSkill singleSkill = Get((EN_RAGESKILL_TYPE)(Utils.TryParseInt(k) * 1000));
            // 设置等级信息
            singleSkill.level = Utils.GetInt(sigleSkillInfo, "lv", 1);
            // 保存怒气值的最大值存储标记，因为只有一条怒气值记录
            maxEnergy = Mathf.Max(maxEnergy, Utils.GetFloat(sigleSkillInfo, "value", 0));
            // 设置解锁信息（0：未解锁，1：解锁）
            singleSkill.unLock = (Utils.GetInt(sigleSkillInfo, "unlock", -1) == 1);
            // 代表这个技能现在Ready, SKillInUse,SkillDuration三种状态
            if (Utils.GetInt(sigleSkillInfo, "state", -1) == 1)
            {
                // An entry with state 1 becomes the active skill; if several have it, the last one
                // visited wins.
                Singleton<GameMgr>.Instance().Self.CurRageSkill = singleSkill;
            }
        });
        if (Singleton<GameMgr>.Instance().Self.CurRageSkill != null) 
        {
            Singleton<GameMgr>.Instance().Self.CurRageSkill.energy = maxEnergy;
        }
        // 更新技能数据
        Utils.Notify(UIGameMsgType.UINotify_Refresh_RageSkill);
    }
    //切换技能
    public  void ChangeSkill(EN_RAGESKILL_TYPE type, int level, System.Action cb = null)
    {
        JsonObject jsObject = new JsonObject();
        // The request ID is type plus level, for example 3000 + 2 = 3002, while the response
        // returns the short form that is multiplied by 1000 below.
        jsObject["skillId"] = ((int)type + level);
        Debuger.Log("ChangeSkillID=============" + jsObject["skillId"]);

        MonoSingleton<Net>.Instance().Request(RequestPro.changeSkill, jsObject,
            (res) => {
                Debuger.Log("ChangeSkill:<color=darkblue>" + res.ToString() + "</color>");
                int code = Utils.GetInt(res, "code", -1);
                if (code == 0)
                {
                    SinglRageSkill singleSkill = RageSkillMgr.Instance().Get((EN_RAGESKILL_TYPE)(Utils.GetInt(res, "skillId", -1) * 1000));

                    // 设置等级信息
                    if (singleSkill != null)
                    {
                        // A successful switch makes the cached record the active skill; level and
                        // energy are left as they are.
                        Singleton<GameMgr>.Instance().Self.CurRageSkill = singleSkill;
                        Utils.Notify(UIGameMsgType.UINotify_Refresh_RageSkill, singleSkill);
                    }
                }
                else
                {
                }
                if (cb != null)
                {
                    cb();
                }
            });

    }
    //升级技能
    public void UpgradeSkill(EN_RAGESKILL_TYPE type, int level, System.Action cb = null)
    {
        // Affordability is checked locally first, so a request is only sent when the player holds
        // enough of the upgrade item.
        if (CheckUpGradeItem(type, level))
        {
            JsonObject jsObject = new JsonObject();
            jsObject["skillId"] = ((int)type + level); 
            Debuger.Log("UpgradeSkillID=============" + jsObject["skillId"]);

            MonoSingleton<Net>.Instance().Request(RequestPro.upgradeSkill, jsObject,
            (res) => {
                Debuger.Log("UpgradeSkill:<color=darkblue>" + res.ToString() + "</color>");
                int code = Utils.GetInt(res, "code", -1);
                if (code == 0)
                {
                    SinglRageSkill singleSkill = RageSkillMgr.Instance().Get((EN_RAGESKILL_TYPE)(Utils.GetInt(res, "skillId", -1) * 1000));
                    if (singleSkill != null)
                    {
                        // The level comes from the response field "lv"; a missing field stores -1.
                        singleSkill.level = Utils.GetInt(res, "lv", -1);//并保存升级信息
                        Utils.Notify(UIGameMsgType.UINotify_Refresh_RageSkill, singleSkill);
                    }
                    // Unlike ChangeSkill, the callback runs only on success; code 2 and other
                    // failures show different popups instead.
                    if (cb != null)
                    {
                        cb();
                    }
                }
                else if (code == 2)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_RAGESKILL_018");
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_RAGESKILL_019");
                }
            });
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_RAGESKILL_020");
        }
    }
    /// <summary>
    /// 检查技能是否升到满星
    /// </summary>
    public bool CheckIsMaxStar(EN_RAGESKILL_TYPE type, int level)
    {
        // The template is looked up by the combined type-plus-level key, and a skill is at max
        // star when its level equals the template's MaxLevel.
        RageSkillTemplate template = RageSkillTemplateMgr.Dic[(int)type + level];
        if (template != null)
        {
            return level == template.MaxLevel;
        }
        else
        {
            return false;
        }
    }

    public bool CheckUpGradeItem(EN_RAGESKILL_TYPE type, int level)
    {
        RageSkillTemplate template = RageSkillTemplateMgr.Dic[(int)type + level];
        if (template != null && template.UpGradeConsume != null)
        {
            int num = 0;
            //金币
            if (template.UpGradeConsume.ItemTemplateId == Utils.TryParseInt(1001))
            {
                num = (int)Singleton<GameMgr>.Instance().Self.Money;
            }
            //钻石
            else if (template.UpGradeConsume.ItemTemplateId == Utils.TryParseInt(2001))
            {
                num = (int)Singleton<GameMgr>.Instance().Self.Diamond;
            }
            else
            {
                num = Singleton<Bag>.Instance().GetItemNum(template.UpGradeConsume.ItemTemplateId);
            }
            // Affordable when the held amount is at least the consumption Num, so an exact balance
            // passes.
            return num >= template.UpGradeConsume.Num;

        }
        else if (template.UpGradeConsume == null)
        {
            //1级契合没有消耗以及满星
            return true;
        }
        else
        {
         
            return false;
        }
    }

    /// <summary>
    /// True as soon as one unlocked skill is both affordable and below max star; locked skills are
    /// never counted.
    /// </summary>
    public bool CheckUpGradeState()
    {
        foreach (var key in rageSkills)
        {
            var skill = Get(key);
            if (skill != null && skill.unLock && CheckUpGradeItem(skill.type, skill.level) && !CheckIsMaxStar(skill.type, skill.level))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 更换自己的怒气技能
    /// </summary>
    public void UpdateMyGun(EN_RAGESKILL_TYPE type, int level, System.Action cb = null)
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.changeSkill, null,
            (res) => {
                // The skill is read from the "unlockSkill" object, and its "id" is cast straight
                // to the type without the ×1000 scaling used by ChangeSkill.
                bool unlock = res.ContainsKey("unlockSkill");
                if (unlock)
                {
                    JsonObject js = Utils.GetJson(res, "unlockSkill");
                    SinglRageSkill singleSkill = RageSkillMgr.Instance().Get((EN_RAGESKILL_TYPE)(Utils.GetInt(js, "id", -1)));

                    // 设置等级信息
                    if (singleSkill != null)
                    {
                        Singleton<GameMgr>.Instance().Self.CurRageSkill = singleSkill;
                        Utils.Notify(UIGameMsgType.UINotify_Refresh_RageSkill);
                    }
                }
                else
                {
                }
                // The callback runs whether or not the response contained an unlocked skill.
                if (cb != null)
                {
                    cb();
                }
            });
    }
}
//处理怒气技能 end
