/*
 * Keeps one Equipment entry per gun template, keyed by gun id, and tracks which guns the player
 * owns, which one is equipped, each gun's level, and how far its gun and skill awards have been
 * claimed. Refresh rebuilds the table from the templates and then applies an ownership map;
 * GetEquipmengList later fills in levels, award levels and skills from the server. The check
 * methods read templates and the bag to decide whether a gun or its skill can level up, or whether
 * an award can be claimed. The request methods send level-up, award, change and buy requests,
 * apply the server's answer to the same entries, and then notify the UI. The level-up, award and
 * change requests show a popup and send nothing while IsSkilling is true.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;

/*
 * 装备的数据管理       
 */
public class Equipments : GameData<Equipments, int, Equipment>
{
    /// <summary>
    /// Written only by CanGetAwards, which clears it at the start of every call. It becomes true
    /// only when the equipment has passed its claimed award level and the next gun award template
    /// exists.
    /// </summary>
    bool m_CanGetGunAward = false;
    /// <summary>
    /// Also cleared at the start of every CanGetAwards call. It becomes true only when the skill
    /// level is above the claimed skill award's level and the next skill award template exists.
    /// </summary>
    bool m_CanGetSkillAward = false;
    EquipmentStates m_EquipmentStatus = EquipmentStates.NOT_LEVELUPANDFORGE;

    /// <summary>
    /// Scratch list that EuipmentCanLevelUpOrForge rebuilds with the next level's cost items. It is
    /// cleared first, so costs left over from a previously checked equipment never remain in it.
    /// </summary>
    List<Item> m_SpendItem = new List<Item>();

    public Equipments()
    { }

    /// <summary>
    /// Checked by the level-up, award and change request methods, which refuse to send while it is
    /// true. Nothing in this class sets it.
    /// </summary>
    public bool IsSkilling
    {
        get;
        set;
    }
    /// <summary>
    /// Adds one entry per gun template, each marked NotHave, so that every known gun id has an
    /// entry before ownership data is applied to it.
    /// </summary>
    private void GetGuns()
    {
        // The total template collection decides which gun ids the table can hold; later updates
        // for ids outside it are skipped by the Check guards.
        var gunTemplates = TemplateMgr<GunTemplateMgr, GunTemplate>.Dic.GetTotalDic;
        foreach (GunTemplate gunTemplate in gunTemplates)
        {
            Add(gunTemplate.ID, new Equipment(gunTemplate.ID, EquipmentState.NotHave));
        }
    }


    /// <summary>
    /// Scans every entry, owned or not, and keeps the largest EquipmentLevel. An empty table gives
    /// 0.
    /// </summary>
    public int GetMaxLevel()//得到玩家最大的装备等级
    {
        int maxLevel = 0;
        Utils.ForEach(data, (k, p) =>
            {
                maxLevel = Mathf.Max(p.EquipmentLevel, maxLevel);
            });
        return maxLevel;
    }
    /// <summary>
    /// 装备（或皮肤）是否可以升级，当皮肤或装备返回EquipmentStates.NOT_ENOUGH_ITEMS,说明已达到满级
    /// 当2个都不可以，则返回未满级，但材料不足 返回状态为common
    /// 只是会返回一个状态，然后玩家进入后就解决，如果装备和皮肤都可以升级 则返回能升装备
    /// </summary>
    /// <param name="eq"></param>
    /// <returns></returns>
    public EquipmentStates EuipmentCanLevelUpOrForge(Equipment eq)
    {
        // Starts true and can only be cleared, so the skill check passes only if every cost item
        // passes. The gun flag starts false and needs an explicit pass.
        bool HasAllSkillM = true;
        bool HasAllGunM = false;
        m_SpendItem.Clear();
        // Unowned equipment cannot level either part, so the method returns before reading any
        // cost.
        if (eq.EquipmentState == EquipmentState.NotHave)
        {
            return EquipmentStates.NOT_LEVELUPANDFORGE;
        }

        // Gun level-up is considered only below the template's maxLevel; at max level HasAllGunM
        // stays false.
        if (eq.EquipmentLevel < eq.GunTemplate.maxLevel)
        {
            // Turns the next level's upgrade map (item id string to count string) into Item
            // objects, in the map's enumeration order.
            Utils.ForEach(eq.NextLevelAttitude.upgrade, (k, v) =>
            {
                m_SpendItem.Add(new Item(Utils.TryParseInt(k), Utils.TryParseInt(v)));
            });
            // Only the first cost entry is examined. It passes when its template id is 2001 and
            // the player's Diamond balance covers its count. For example, a first entry of 2001 ×
            // 300 passes at 300 Diamond, fails at 299, and also fails when the first entry has any
            // other id.
            if (m_SpendItem.Count > 0 && m_SpendItem[0].ItemTemplateId == 2001 && Singleton<GameMgr>.Instance().Self.Diamond >= (ulong)m_SpendItem[0].Num)
            {
                HasAllGunM = true;
            }
            else
            {
                HasAllGunM = false;
            }
        }
        // Skill level-up needs equipment level 5 or more and a positive nextSkillId. For example,
        // at level 4 the skill flag is cleared whatever the bag holds.
        if (eq.EquipmentLevel >= 5 && eq.SKill.nextSkillId > 0)
        {
            Utils.ForEach(TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SKill.nextSkillId].upgrade, (k, v) =>
            {
                // Each item in the next skill template's upgrade map must be in the bag in at
                // least the listed count. For example, a requirement of 10 with 9 in the bag
                // clears the flag.
                if (Singleton<Bag>.Instance().GetItemNum(Utils.TryParseInt(k)) < Utils.TryParseInt(v))
                {
                    HasAllSkillM = false;
                }
            });
        }
        else
        {
            HasAllSkillM = false;
        }
        // The two flags map to four states: both set gives BOTH_CAN, skill only gives
        // CAN_SKILLLEVELUP, gun only gives CAN_EQUIPMENTLEVELUP, and neither gives
        // NOT_LEVELUPANDFORGE.
        if (HasAllSkillM && HasAllGunM)
        {
            return EquipmentStates.BOTH_CAN;
        }
        else if (HasAllSkillM && !HasAllGunM)
        {
            return EquipmentStates.CAN_SKILLLEVELUP;
        }
        else if (!HasAllSkillM && HasAllGunM)
        {
            return EquipmentStates.CAN_EQUIPMENTLEVELUP;
        }
        else
        {
            return EquipmentStates.NOT_LEVELUPANDFORGE;
        }
    }

    /// <summary>
    /// 是否可以获得奖励物品或技能
    /// </summary>
    /// <param name="eq"></param>
    /// <returns></returns>
    public bool CanGetAwards(Equipment eq)
    {
        GunAttitudeTemplate attitude = null;
        SkillTemplate attitudeSkill;
        // Both flags are reset here, so the result reflects only this equipment.
        m_CanGetGunAward = false;
        m_CanGetSkillAward = false;
        if (eq.EquipmentState == EquipmentState.NotHave)
        {
            // Gun award templates are keyed by the gun id's digits followed by a level's digits,
            // parsed back to an int. For gun id 101 and award level 0 this looks up 1012. On this
            // unowned path the gun flag stays false.
            attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel + 2).ToString())];
            if (attitude != null)
            {
                m_CanGetGunAward = false;
            }
        }
        else
        {
            // When the level equals the claimed award level, every inner branch only looks up a
            // template and leaves the gun flag false.
            if (eq.EquipmentLevel == eq.EquipmentGetAwardLevel)
            {
                ///如果到现在已有已领取下一个加送枪支，且等于当前等级，就领取下下个赠送枪支，如果枪支等于0时，说明没有领取1级赠送枪支，就领取1级赠送枪支，如果是2级，就领取2级赠送枪支依此类推
                if (TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel + 1).ToString())] == null)
                {
                    attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel).ToString())];
                    if (attitude != null)
                    {
                        m_CanGetGunAward = false;
                    }
                }
                else if (eq.EquipmentLevel == 1)//当为1级的时候，等于0为false 1时为true
                {
                    attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel + 1).ToString())];
                    if (attitude != null)
                    {
                        m_CanGetGunAward = false;
                    }
                }
                else
                {
                    attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel).ToString())];
                    if (attitude != null)
                    {
                        m_CanGetGunAward = false;
                    }
                }
            }
            else if (eq.EquipmentLevel > eq.EquipmentGetAwardLevel)
            {
                // This is the only path that grants a gun award: the level has passed the claimed
                // award level and the next award template exists. For example, gun 101 at level 4
                // with award level 2 looks up 1013, and the method returns true at once without
                // running the skill check.
                attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(eq.GunTemplate.ID.ToString() + (eq.EquipmentGetAwardLevel + 1).ToString())];
                if (attitude != null)
                {
                    return m_CanGetGunAward = true;
                }
            }
        }
        attitudeSkill = null;

        // Skill awards compare the current skill level with the level of the SkillGetAwardID
        // template. On this first path (unowned equipment whose previous award id has no template)
        // the skill flag stays false.
        if (TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID - 1] == null && eq.EquipmentState == EquipmentState.NotHave)
        {
            attitudeSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SKill.ID + (TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SKill.ID].level + 1)];
            if (attitudeSkill != null)
                m_CanGetSkillAward = false;
        }

        else if (TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID].level == eq.SKill.level)
        {
            // When the levels are equal, each inner branch only looks up a template and leaves the
            // skill flag false.
            if (TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID + 1] == null)
            {
                attitudeSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID];
                if (attitudeSkill != null)
                    m_CanGetSkillAward = false;
            }
            else if (eq.SKill.minlevel == eq.SKill.level)
            {
                attitudeSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID + 1];
                if (attitudeSkill != null)
                    m_CanGetSkillAward = false;
            }
            else
            {

                attitudeSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID];
                if (attitudeSkill != null)
                    m_CanGetSkillAward = false;
            }
        }
        else if (eq.SKill.level > TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID].level)
        {
            // This is the only path that grants a skill award: the skill level is above the
            // claimed award's level and the template at SkillGetAwardID + 1 exists. For example,
            // claimed id 5 at level 2 with current skill level 3 looks up id 6.
            attitudeSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SkillGetAwardID + 1];
            if (attitudeSkill != null)
                m_CanGetSkillAward = true;
        }
        else
        {
            // Reached when the skill level is below the claimed award's level. It only logs, and
            // the skill flag stays false.
            Debuger.Log("@error");
        }

        if (m_CanGetSkillAward || m_CanGetGunAward)//如果(有奖励且可以领取必须领取状态，如果领取状态为领取枪，但是没有领枪奖励的话，就领取技能奖励如果两个都不满足，返回false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the table from the templates, then reads a map of gun id to flag. A flag of 1 marks
    /// the gun Equipped and makes it the player's current equipment; any other value marks it owned
    /// but not equipped. Ids without an entry are skipped.
    /// </summary>
    public override void Refresh(JsonObject eqs)
    {
        // Seeding first gives each templated id an entry that the loop below can update.
        GetGuns();
        var itr = eqs.GetEnumerator();
        while (itr.MoveNext())
        {
            int key = Utils.TryParseInt(itr.Current.Key);
            if (Check(key))
            {
                bool value = Utils.TryParseInt(itr.Current.Value) == 1;
                if (value)
                {
                    data[key].EquipmentState = EquipmentState.Equipped;
                }
                else
                {
                    data[key].EquipmentState = EquipmentState.AlreadyHava;
                }
                if (value)
                {
                    // If several ids carry 1, the last one enumerated ends up as the player's
                    // equipment, while all of them stay marked Equipped.
                    Singleton<GameMgr>.Instance().Self.Equipment = data[key];
                }
            }
        }
    }

    /// <summary>
    ///  装备升级
    /// </summary>
    /// <param name="gunId"></param>
    /// <param name="deleg"></param>
    public void EquipmentsLevelUp(int gunId, Action deleg = null)
    {
        // Unknown or unowned guns get a popup and no request is sent; the other request methods
        // repeat this guard.
        if (!Check(gunId) || Get(gunId).EquipmentState == EquipmentState.NotHave)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_SUCH_EQUIP");
            return;
        }
        if (IsSkilling)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
            return;
        }

        JsonObject req = new JsonObject();
        req["gunId"] = gunId;
        // The callback checks the id again before touching the entry. deleg runs after the
        // response whatever its status.
        MonoSingleton<Net>.Instance().Request(RequestPro.equipmentLevelUp, req, (JsonObject js) =>
        {
            Debuger.Log(RequestPro.equipmentLevelUp + " <color=darkblue>" + js.ToString() + "</color>");

            if (Check(gunId))
            {
                // A missing status reads as -1, which gives the popup key
                // TEXT_EquipmentsLevelUpError_-1.
                int status = Utils.GetInt(js, "status", -1);
                if (status == 0)
                {
                    MusicMngr.Instance().Play("Sounds/SkillSound/shengJi", false);
                    // The level is raised by one and the skill data is replaced from the response
                    // before the popup and notification read them.
                    data[gunId].EquipmentLevel++;
                    data[gunId].ChangeSkill(Utils.GetArray(js, "data"), true);
                    // The forge popup is queued through UIPopBase and receives the unlockRageSkill
                    // object when the response has one. Its close callback shows the skill-unlock
                    // notice only when the skill's unlockLevel equals the new level.
                    UIPopBase.AddAction(() =>
                    {
                        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.FORGEPOP).GetComponent<ForgePopView>().InitForgePopView(Singleton<Equipments>.Instance().Data[gunId], EN_FORGEPOP_TYPE.EQUIPMENTLEVELUP, () =>
                        {
                            //装备升级，如果解锁了技能，就弹出技能解锁认识
                            if (data[gunId].SKill.unlockLevel == data[gunId].EquipmentLevel)
                            {
                                PopObj popObj;
                                popObj = new PopObj();
                                popObj.Type = PopType.Button1PopView;
                                popObj.TextKey = string.Format(Localization.Get("SKILLDESC_14"), data[gunId].SKill.name);
                                Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                            }
                        }, js.ContainsKey("unlockRageSkill") ? Utils.GetJson(js, "unlockRageSkill") : null);

                    });
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_Level_Change, data[gunId]);

                    if (js.ContainsKey("unlockRageSkill"))
                    {
                        // A newly unlocked rage skill makes RageSkillMgr fetch its skill info
                        // again.
                        Singleton<RageSkillMgr>.Instance().GetSkillInfo();
                    }

                }
                else if (status == 2)
                {
                    // Status 2 gets a two-button popup whose callback opens the recharge view with
                    // OpenRechagre(2). Other non-zero statuses get a one-button popup keyed by the
                    // status.
                    PopObj popObj;
                    popObj = new PopObj();
                    popObj.Type = PopType.Button2PopView;
                    popObj.TextKey = string.Format("TEXT_EquipmentsLevelUpError_{0}", status.ToString());
                    popObj.CallBack = (obj) =>
                    {
                        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RECHARGEVIEW).GetComponent<UIRechargeView>().OpenRechagre(2);
                    };
                    Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_EquipmentsLevelUpError_{0}", status.ToString()));
                }
            }

            if (deleg != null)
            {
                deleg();
            }
        }, true, true, string.Empty, null, 60f);
    }

    /// <summary>
    /// 装备赠送技能获取
    /// </summary>
    /// <param name="gunId"></param>
    /// <param name="skillId"></param>
    /// <param name="deleg"></param>
    public void EquipmentSkillGetAward(int gunId, int skillId, Action deleg = null)
    {
        if (!Check(gunId) || Get(gunId).EquipmentState == EquipmentState.NotHave)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_SUCH_EQUIP");
            return;
        }
        if (IsSkilling)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
            return;
        }
        JsonObject req = new JsonObject();
        req["gunId"] = gunId;
        req["skillId"] = skillId;
        MonoSingleton<Net>.Instance().Request(RequestPro.equipmentSkillGetAward, req, (JsonObject js) =>
        {
            // The response is parsed before the id check, but awards are shown and progress is
            // changed only for a known gun with result 0.
            getGunOrForgeAward photon = new getGunOrForgeAward(js);
            if (data.ContainsKey(gunId))
            {
                if (photon.result == 0)
                {
                    Singleton<UIPopsMgr>.Instance().CreateAwardPop(photon.awards);
                    // On success the claimed skill award id moves up by one; CanGetAwards compares
                    // this value against the skill templates.
                    data[gunId].SkillGetAwardID++;
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_Award_SkillUp, data[gunId]);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_EquipmentSkillGetAward_{0}", photon.result.ToString()));
                }
            }
            if (deleg != null)
            {
                deleg();
            }
        }, true, true, string.Empty, null, 60f);
    }

    /// <summary>
    /// 装备换取新枪获取
    /// </summary>
    /// <param name="gunId"></param>
    /// <param name="deleg"></param>
    public void EquipmentGunGetAward(int gunId, Action deleg = null)
    {
        if (!Check(gunId) || Get(gunId).EquipmentState == EquipmentState.NotHave)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_SUCH_EQUIP");
            return;
        }
        if (IsSkilling)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
            return;
        }
        JsonObject req = new JsonObject();
        req["gunId"] = gunId;
        MonoSingleton<Net>.Instance().Request(RequestPro.equipmentGunAward, req, (JsonObject js) =>
        {
            if (data.ContainsKey(gunId))
            {
                getGunOrForgeAward photon = new getGunOrForgeAward(js);
                if (photon.result == 0)
                {
                    Singleton<UIPopsMgr>.Instance().CreateAwardPop(photon.awards);
                    // Award levels 0 and 1 both jump to 2, and higher levels rise by one: 0 → 2, 1
                    // → 2, 2 → 3. CanGetAwards builds its template keys from this value.
                    if (data[gunId].EquipmentGetAwardLevel == 0 || data[gunId].EquipmentGetAwardLevel == 1)
                    { data[gunId].EquipmentGetAwardLevel = 2; }
                    else
                    { data[gunId].EquipmentGetAwardLevel++; }
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_Award_LevelUp, data[gunId]);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_EquipmentGunGetAward_{0}", photon.result.ToString()));
                }
            }
            if (deleg != null)
            {
                deleg();
            }
        }, true, true, string.Empty, null, 60f);

    }

    ///升级新枪的技能
    public void EquipmentsSkillLevelUp(int gunId, int skillId, Action deleg = null)
    {

        if (!Check(gunId) || Get(gunId).EquipmentState == EquipmentState.NotHave)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_SUCH_EQUIP");
            return;
        }
        if (IsSkilling)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
            return;
        }
        JsonObject req = new JsonObject();
        req["gunId"] = gunId;
        req["skillId"] = skillId;
        MonoSingleton<Net>.Instance().Request(RequestPro.equipmentSkillLevelUp, req, (JsonObject js) =>
        {

            if (data.ContainsKey(gunId))
            {
                int status = Utils.GetInt(js, "status", -1);
                if (status == 0)
                {
                    MusicMngr.Instance().Play("Sounds/SkillSound/shengJi", false);
                    // Only the skill data changes here; EquipmentLevel is left as it is.
                    data[gunId].ChangeSkill(Utils.GetArray(js, "data"), true);
                    UIPopBase.AddAction(() =>
                    {
                        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.FORGEPOP).GetComponent<ForgePopView>().InitForgePopView(Singleton<Equipments>.Instance().Data[gunId], EN_FORGEPOP_TYPE.SKILLLEVELUP);
                    });
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_Skill_LevelUp, data[gunId]);
                }
                else if (status == 2)
                {
                    // Status 2 offers a buy button whose callback asks the UI to open the recharge
                    // view on the shop tab; the cancel button only dismisses the popup.
                    PopObj popObj;
                    popObj = new PopObj();
                    popObj.Type = PopType.Button2PopView;
                    popObj.TextKey = string.Format("TEXT_SkillLevelUpError_{0}", status.ToString());
                    popObj.CallBack = (obj) =>
                    {
                        Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Shop);
                    };
                    popObj.okKey = "TEXT_LABEL_TOBUY";
                    popObj.cancelKey = "TEXT_LABEL_I_KNOW";
                    Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_SkillLevelUpError_{0}", status.ToString()));
                }
            }
            if (deleg != null)
            {
                deleg();
            }

        }, true, true, string.Empty, null, 60f);
    }




    /// <summary>
    /// 获取装备改变列表
    /// </summary>
    public void GetEquipmengList(Action deleg = null)
    {
        JsonObject json = new JsonObject();
        // Request reports whether the request went out. When it did not, deleg runs at once below;
        // when it did, deleg runs only after a status-0 response.
        bool isSuccess = MonoSingleton<Net>.Instance().Request(RequestPro.getEquipmentList, json, (JsonObject js) =>
        {
            int status = Utils.GetInt(js, "status", -1);
            Debuger.Log(RequestPro.getEquipmentList + "<color=darkblue>" + js.ToString() + "</color>");
            if (status == 0)
            {
                JsonObject jsonObject = Utils.GetJson(js, "data");
                Utils.ForEach(jsonObject, (k, v) =>
                {
                    int key = Utils.TryParseInt(k);
                    if (Check(key))
                    {
                        JsonObject json1 = (JsonObject)v;
                        // Fields missing from an entry read as -1. So a missing lv sets the level
                        // to -1, and any state other than 1 counts as owned but not equipped.
                        data[key].EquipmentState = Utils.GetInt(json1, "state", -1) == 1 ? EquipmentState.Equipped : EquipmentState.AlreadyHava;
                        data[key].EquipmentLevel = Utils.GetInt(json1, "lv", -1);
                        data[key].EquipmentGetAwardLevel = Utils.GetInt(json1, "awardLv", -1);
                        // Only the first element of skillAwardLv is used; an empty array leaves
                        // SkillGetAwardID unchanged.
                        if (Utils.GetArray(json1, "skillAwardLv").Count > 0)
                        {
                            data[key].SkillGetAwardID = Utils.TryParseInt(Utils.GetArray(json1, "skillAwardLv")[0]);
                        }
                        // The skillId array replaces the entry's skill data through ChangeSkill,
                        // the same call the level-up responses use.
                        data[key].ChangeSkill(Utils.GetArray(json1, "skillId"), true);
                    }
                });
                if (deleg != null)
                {
                    deleg();
                }
            }
            else
            {
                // A failed status shows only a popup; deleg is not called in this case.
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_EQUIPMENT_GET_ERROR");
            }
        }, true, false, string.Empty, null, 60f);
        if (!isSuccess && deleg != null)
        {
            deleg();
        }
    }

    /// <summary>
    /// 添加装备(价格 中钻/星钻)
    /// </summary>
    /// <param name="id">武器id</param>
    /// <param name="state">装备状态</param>
    /// <param name="deleg"></param>
    public void AddEquipment(int id, EquipmentState state = EquipmentState.AlreadyHava, UIRequestDeleg deleg = null)
    {

        // Unknown ids are only logged, and deleg is not called for them.
        if (Check(id))
        {
            data[id].EquipmentState = state;

            // Equipping a gun other than the current one swaps the player's equipment locally,
            // with no server request.
            if (state == EquipmentState.Equipped)
            {
                int curIndex = Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID;

                if (id != curIndex)
                {
                    ChangeEquipment(id, Singleton<GameMgr>.Instance().Self);
                }
            }
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Equipment_State, data[id]);
            if (deleg != null)
            {
                // deleg receives the state that was just applied.
                deleg(data[id].EquipmentState);
            }
        }
        else
        {
            Debuger.Log(string.Format("the equipment {0} dose not exist!!!", id));
        }
    }

    /// <summary>
    /// Entries are never removed. Deletion marks the gun NotHave, so the id stays known and
    /// AddEquipment can mark it owned again.
    /// </summary>
    public override void Delete(int id)
    {
        if (Check(id))
        {
            data[id].EquipmentState = EquipmentState.NotHave;
        }
        else
        {
            Debuger.Log(string.Format("the equipment {0} dose not exist!!!", id));
        }
    }



    /// <summary>
    /// 改变装备
    /// </summary>
    /// <param name="equipmentId">武器id</param>
    /// <param name="player">玩家</param>
    public void ChangeEquipment(int equipmentId, FrameWork.Player player)
    {
        // For the local player, the table's own entry is assigned and marked Equipped. For other
        // players a new Equipment is built, so the table entry is untouched.
        if (data.ContainsKey(equipmentId))
        {
            if (player.IsPlayer)
            {
                player.Equipment = data[equipmentId];
                player.Equipment.EquipmentState = EquipmentState.Equipped;
            }
            else
            {
                player.Equipment = new Equipment(equipmentId, EquipmentState.Equipped);
            }
        }
        // The gun type change is announced for the player's chair even when the id has no entry.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_GunType, player.ChairId);
    }

    /// <summary>
    /// 换装服务器
    /// </summary>
    /// <param name="id">武器id</param>
    /// <param name="deleg"></param>
    public void ChangeEquipment(int id, UIRequestDeleg deleg = null)
    {
        if (IsSkilling)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
            return;
        }
        JsonObject json = new JsonObject();
        json["itemID"] = id;
        Debuger.Log("ID=====" + id);
        // Nothing changes locally until the server answers with result 0.
        MonoSingleton<Net>.Instance().Request(RequestPro.changeEquipment, json, (JsonObject res) =>
        {
            changeEquipment photon = new changeEquipment(res);

            if (photon.result == 0)
            {
                if (Check(id))
                {
                    // The previous equipment is marked owned and announced before Self.Equipment
                    // is reassigned; after the reassignment the old gun could no longer be reached
                    // this way.
                    data[Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID].EquipmentState = EquipmentState.AlreadyHava;
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_State, Singleton<GameMgr>.Instance().Self.Equipment);

                    data[id].EquipmentState = EquipmentState.Equipped;
                    // The table entry itself becomes the player's equipment, so later level or
                    // skill changes to it show through Self.Equipment.
                    Singleton<GameMgr>.Instance().Self.Equipment = data[id];
                    Utils.Notify(UIGameMsgType.UINotify_Equipment_State, Singleton<GameMgr>.Instance().Self.Equipment);
                    Utils.Notify(UIGameMsgType.UINotify_Change_GunType, Singleton<GameMgr>.Instance().Self.ChairId);

                    MonoSingleton<TalkingDataCommonApi>.Instance().ChangeEquipmentEvents(id);

                    if (deleg != null)
                    {

                        deleg(data[id].EquipmentState);
                    }
                    if (Singleton<GameMgr>.Instance().IsPlaying)//如果在游戏房间，切换武器，装备界面关闭--不能在actionModel中做，那样每次切换枪支都要调用
                        Utils.Notify(UIGameMsgType.UINotify_Equipment_View, false);
                }
                else
                {
                    // A success result for an id without an entry shows the BuyResult name of the
                    // result as the popup key.
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(((BuyResult)photon.result).ToString());
                    Debuger.Log(string.Format("the equipment {0} dose not exist!!!", id));
                }
            }
        }, true, true, string.Empty, null, 60f);
    }


    /// <summary>
    /// 买武器
    /// </summary>
    /// <param name="id">武器id</param>
    /// <param name="deleg"></param>
    public void BuyEquipment(int id, UIRequestDeleg deleg = null)
    {
        JsonObject json = new JsonObject();
        json["itemID"] = id;
        MonoSingleton<Net>.Instance().Request(RequestPro.buyBattery, json, (JsonObject result) =>
          {

              buyBattery photon = new buyBattery(result);

              if (photon.result == 0)
              {
                  // eqs maps gun id strings to flags: 0 means owned, any other value means
                  // equipped. Each entry goes through AddEquipment, which calls deleg as well, so
                  // deleg can run once per entry and once more for id below.
                  JsonObject eqs = photon.eqs;
                  foreach (var itr in eqs.Keys)
                  {
                      EquipmentState state = Convert.ToInt32(eqs[itr]) == 0 ? EquipmentState.AlreadyHava : EquipmentState.Equipped;

                      Singleton<Equipments>.Instance().AddEquipment(Convert.ToInt32(itr), state, deleg);
                  }
                  // The award popup always shows the bought id with a count of 1, whatever eqs
                  // contains.
                  Singleton<UIPopsMgr>.Instance().CreateAwardPop(id, 1);
                  if (deleg != null)
                  {
                      deleg(data[id].EquipmentState);//这里只是吧枪返回.... 别的不能返回...
                  }
              }
              else if (photon.result == -1)
              {
                  // For result -1 the popup names the last item in the gun's price map. If any
                  // price item has no template, the callback returns without a popup.
                  JsonObject idandnum = data[id].GunTemplate.price;
                  string daojuName = string.Empty;
                  foreach (var kv in idandnum)
                  {
                      ItemTemplate itemtemp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[Utils.TryParseInt(kv.Key)];
                      if (itemtemp == null)
                          return;
                      daojuName = itemtemp.Name;
                  }
                  if (!string.IsNullOrEmpty(daojuName))
                      Singleton<UIPopsMgr>.Instance().CreateNormalPop(((BuyResult)photon.result).ToString(), daojuName);
                  else
                      Singleton<UIPopsMgr>.Instance().CreateNormalPop(((BuyResult)photon.result).ToString());
              }
              else  if (photon.result == -200)
              {
                  // Result -200 opens the VIP recharge view and closes the equipment view.
                  Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Vip);
                  Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Equipment_View, false);
              }
          }, true, true, string.Empty, null, 60f);
    }
}
