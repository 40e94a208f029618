/*
 * Singleton that builds pop-ups through UIMgr.CreateUI and initialises the view component on each
 * new object. Achievement tips, level-up animations, awards, charge success and room unlock go
 * through UIPopBase.AddAction, so they wait their turn in the shared pop queue; the rest are
 * created at once. Several methods first check game state, a template table or whether the UI is
 * already shown, and create nothing when the check fails. CreatePop maps a PopObj's Type to a
 * prefab and a view component, and the helper wrappers reuse it.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using FrameWork;

/// <summary>
/// 弹框管理单例类.
/// </summary>
public class UIPopsMgr : Singleton<UIPopsMgr>
{
    #region 成就
    public void CreateNewAchieveTip(int achieveId)
    {
        // A tip is queued only when the achievement table has a non-null entry for achieveId; the
        // id is captured and used when the queued action runs.
        if (TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[achieveId] != null)
        {
            UIPopBase.AddAction(() =>
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.NEWACHIEVETIP).GetComponent<UINewAchieveTip>().initView(achieveId);
            });
        }
    }
    #endregion
    #region 升级动画

    public void CreateUpGradeAnimation(GRADEUP_TYPE typeId, int level)
    {
        // Only vipLevel and level are handled; any other GRADEUP_TYPE queues nothing. Both
        // branches capture level and pass it when the queued action runs.
        switch (typeId)
        {
            case GRADEUP_TYPE.vipLevel:
                UIPopBase.AddAction(() =>
                {
                    MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UPVIPLEVELANI).GetComponent<UIGradeVipLevel>().SetUpType(level);
                });
                break;
            case GRADEUP_TYPE.level:
                UIPopBase.AddAction(() =>
                {
                    MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UPGRADEBOX).GetComponent<UIGradeUpView>().SetUpType(level);
                });
                break;
        }
    }

    public void CreateJingliChargeView(GoodsTemplate template, int goodstype)
    {
        // This is not queued: the charge selector opens immediately, even while queued pops are
        // waiting.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.CHAREGESELECEVIEW).GetComponent<UIChargeSelect>().SetPayMessage(template, goodstype);
    }

    #endregion


    /// <summary>
    /// 显示奖励弹框.单个 多个详细见 重载。
    /// </summary>
    public void CreateAwardPop(List<Item> awrdList, string type = null)
    {
        // A null or empty list is ignored. The closure captures the list itself rather than a
        // copy, so changes made to it before the queued action runs appear in the pop.
        if (awrdList == null || awrdList.Count <= 0) return;

        UIPopBase.AddAction(() =>
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.GETITEMANI).GetComponent<UIGetMuchItemView>().InitAward(awrdList, type);
        });
    }

    public void CreateAwardPop(int itemId, int itemNums, Action action = null)
    {
        // Unknown item ids are dropped before anything is queued. InitSingleAward gets null as its
        // third argument and action unchanged.
        if (!TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(itemId)) return;

        UIPopBase.AddAction(() =>
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.GETITEMANI).GetComponent<UIGetMuchItemView>().InitSingleAward(itemId, itemNums, null, action);
        });

    }

    public void CreateAwardPop(Item item)
    {
        // Unpacks an Item into its template id and count, so item must not be null.
        CreateAwardPop(item.ItemTemplateId, item.Num, null);
    }

    /// <summary>
    /// 显示弹框标记这个奖励弹框是剧情完成 还是战俘场游戏完成 还是 主线游戏完成 以后扩充
    /// </summary>
    /// <param name="type">0 无 1剧情 2战俘场 3主线游戏</param>
    public void CreateAwardPop(JsonObject award, string type = null)
    {
        if (award == null || award.Count <= 0) return;
        List<Item> awrdList = new List<Item>();
        // Each JSON key is read as an item id and its value as a count, so {"1001": 5} becomes
        // Item(1001, 5). The list then goes through the list overload and its empty check.
        Utils.ForEach(award, (k, v) =>
        {
            awrdList.Add(new Item(
                Utils.TryParseInt(k),
                Utils.TryParseInt(v)
            ));
        });
        CreateAwardPop(awrdList, type);
    }

    /// <summary>
    /// 显示充值成功弹框
    /// </summary>
    public void CreateChargeSucessPop(ChargePop pop)
    {
        // Queued, so the pop appears only when the shared pop queue reaches it.
        UIPopBase.AddAction(() =>
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.CHARGESUCESS).GetComponent<UIChargeSucess>().SetDiamondNums(pop);
        });
    }
    /// <summary>
    /// 显示利益点弹框
    /// </summary>
    public void CreateBenefitPop()
    {
        // Skipped while the benefit pop is already showing, so repeated calls do not stack copies.
        if (!MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.BENEFITVALUEPOPS))
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.BENEFITVALUEPOPS).GetComponent<UIBenfitValueView>().Init();
        }
    }
    /// <summary>
    /// 显示破产领奖
    /// </summary>
    public void CreateBankruptPop()
    {
        GuideGetAwardType getType = GetInitType();
        // NONE means there is nothing to claim, so no pop is built.
        if (getType == GuideGetAwardType.NONE) return;
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBANKRUPTPOP).GetComponent<UIBankruptPop>().InitView(getType);
    }
    /// <summary>
    /// 获取玩家该弹框的第一个任务状态类型.
    /// </summary>
    public GuideGetAwardType GetInitType()
    {
        Player player = Singleton<GameMgr>.Instance().Self;
        if (player == null) return GuideGetAwardType.NONE;
        // A player with no Self, or at level 10 or above, never gets this pop.
        if (player.Level >= 10) return GuideGetAwardType.NONE;
        // The order of checks sets priority. For example, level 5 with GetReward 0 and
        // UserPanTimes 2 gives TURNTABLE. With GetReward 1, an available lucky packet beats
        // finished missions, and finished achievement or daily missions count only when there is
        // no packet.
        if (player.GetReward != 1)
        {
            if (Singleton<GameMgr>.Instance().Self.UserPanTimes != 0)
                return GuideGetAwardType.TURNTABLE;
            return GuideGetAwardType.DAILYSIGN;
        }
        else
        {
            if (Singleton<LuckyPaketMgr>.Instance().HasPacket)
                return GuideGetAwardType.LUCKYPACKET;
            if (Singleton<MissionMgr>.Instance().GetFinishedMissionNum(new MissionType[] { MissionType.ACHIEVE_MISSION, MissionType.DAILY_MISSION }) > 0)
                return GuideGetAwardType.MISSION;
        }
        return GuideGetAwardType.NONE;
    }

    /// <summary>
    /// 显示连接异常提示
    /// </summary>
    public void OnNetEx()
    {
        // Only one reconnecting tip is shown at a time.
        if (!MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.RECONNECTINGTIP))
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RECONNECTINGTIP).GetComponent<UIReconnectView>().InitView();
        }
    }

    /// <summary>
    /// 显示自动领取奖励
    /// </summary>
    public void OnTipReceiveAward(Item item)
    {
        // Shown at once, outside the pop queue.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RECEIVEAWARDPOP)
            .GetComponent<UIReceiveAwardPop>().InitMsg(item);
    }

    /// <summary>
    /// 新手关卡任务
    /// </summary>
    public void OnRookieMission()
    {
        // The rookie mission panel exists only during play with a current rookie mission;
        // otherwise any open panel is destroyed. Calling this after each change therefore keeps
        // the panel in step.
        if (Singleton<GameMgr>.Instance().IsPlaying && Singleton<MissionMgr>.Instance().CurRookieMission != null)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ROOKIEMISSION)
                .GetComponent<UIRookieMission>().InitMission();
        }
        else
        {
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.ROOKIEMISSION);
        }
    }

    /// <summary>
    /// 实时任务
    /// </summary>
    public void OnRealTimeMission()
    {
        // This method only creates the panel; it never destroys it.
        if (Singleton<GameMgr>.Instance().IsPlaying && Singleton<MissionMgr>.Instance().CurRealTimeMission != null)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.SINGLEMISSION)
                .GetComponent<SingleRealMission>().InitMission();
        }
    }

    /// <summary>
    ///  显示getItem策略Pop处于测试阶段 不使用
    /// </summary>
    public void StrategyOfPop(int totleRate, int money, bool isNecessary = false)
    {
        // Trace: money of 0 or below shows nothing. Without isNecessary, a rate of 40 or less
        // shows nothing. A rate below 100 picks one of the first two PopJiangLiEnum values at
        // random, because integer Random.Range excludes 2. A rate of 150 picks ZhuanFanLe, and 200
        // or more picks YiYeBaoFu. With isNecessary true, a rate of 10 still reaches the random
        // branch.
        if (money <= 0) return;

        if (isNecessary == false && totleRate <= 40) return;

        if (totleRate < 100)
            EffectMngr.Instance().PopJiangLi((PopJiangLiEnum)UnityEngine.Random.Range(0, 2), money, 6);
        else if (totleRate >= 100 && totleRate < 200)
            EffectMngr.Instance().PopJiangLi(PopJiangLiEnum.ZhuanFanLe, money, 6);
        else if (totleRate >= 200)
            EffectMngr.Instance().PopJiangLi(PopJiangLiEnum.YiYeBaoFu, money, 6);
    }

    /// <summary>
    /// 任务完成弹框
    /// </summary>
    public void OnFinishMission(PopObj pop)
    {
        // Only TextKey and args are taken from the PopObj; its Type and callbacks are not used
        // here.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.FINISHMISSION)
            .GetComponent<UIFinishMissionPop>().InitMsg(pop.TextKey, pop.args);
    }

    /// <summary>
    /// 金币成就广播弹框  “任务完成即时更新”
    /// </summary>
    public void CreateAchieveBroadCastPop(JsonObject json)
    {
        // Outside the hall no pop is made and TitleOnlineQueryMgr.CheckQuery runs instead. In the
        // hall, the pop needs an achievement template for the JSON achievementID, which defaults
        // to -1 when it is missing.
        if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.HALL)
        {
            if (TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[Utils.GetInt(json, "achievementID", -1)] != null)
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ACHIEVEBROADCAST)
                    .GetComponent<UIAchieveBroadcast>().Init(json);
            }
        }
        else
        {
            Singleton<TitleOnlineQueryMgr>.Instance().CheckQuery();
        }
    }

    /// <summary>
    /// 水浒成就广播弹框
    /// </summary>
    public void CreateSBDAchieveBroadCastPop(JsonObject json)
    {
        if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.HALL)
        {
            // Same scene split as CreateAchieveBroadCastPop, but here the hall check needs a
            // non-empty kind array in the JSON.
            if (json.ContainsKey("kind") && Utils.GetArray(json, "kind").Count > 0)
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.SBDACHIEVEBROADCAST)
                    .GetComponent<UISBDAchieveBroadcast>().Init(json);
            }
        }
        else
        {
            Singleton<TitleOnlineQueryMgr>.Instance().CheckQuery();
        }
    }

    /// <summary>
    /// 创建弹框
    /// </summary>
    public GameObject CreatePop(PopObj pop)
    {
        GameObject obj = null;
        if ((int)pop.Type < 2 && (int)pop.Type > 6) return obj;
        // Builds the pop at once, outside the queue, and returns its GameObject. A Type with no
        // case leaves obj null, so callers must check for null.
        switch (pop.Type)
        {
            #region 已花费情况下弹框（2016/4/18发生改变）
            case PopType.Button2PopGameView:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.TWOBUTTONPOPVIEWINPOP);
                obj.GetComponent<UI2ButtonPopingView>().InitViewInpop(pop);
                break;
            #endregion
            #region 形象弹框按钮
            // The major pop and the special two-button pop both use InitSpecialView, but on
            // different prefabs.
            case PopType.Button2MajorPopView:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.TWOBUTTONMAJORPOP);
                obj.GetComponent<UI2ButtonPopingView>().InitSpecialView(pop);
                break;
            #endregion
            #region 弹框公用
            case PopType.Button2PopView:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.TWOBUTTONPOPVIEW);
                obj.GetComponent<UI2ButtonPopingView>().InitView(pop);
                break;
            // Shares the TWOBUTTONPOPVIEW prefab with Button2PopView and differs only in which
            // init it calls.
            case PopType.Button2PopViewButtonSpecial:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.TWOBUTTONPOPVIEW);
                obj.GetComponent<UI2ButtonPopingView>().InitSpecialView(pop);
                break;
            #endregion
            #region 一个按键弹框 UI改变
            case PopType.Button1PopView:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ONEBUTTONPOP);
                obj.GetComponent<UIOneButtonTipView>().InitView(pop);
                break;
            #endregion
            #region 弹出tip提示弹框Label特效
            case PopType.NormalPopView:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.NORMALPOP);
                obj.GetComponent<UINormalPopView>().InitView(pop);
                break;
            #endregion
            #region 新UI弹框
            // The big message box reuses UIOneButtonTipView, so it closes through the pop queue in
            // the same way.
            case PopType.UIBigMessageBox:
                obj = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBIGMESSAGEBOX);
                obj.GetComponent<UIOneButtonTipView>().InitView(pop);
                break;
                #endregion
        }

        return obj;
    }

    /// <summary>
    /// With no args the params array is empty, and UINormalPopView treats an empty array as plain
    /// text rather than a format string.
    /// </summary>
    public void CreateNormalPop(string key, params string[] args)
    {
        PopObj pop = new PopObj();
        pop.Type = PopType.NormalPopView;
        pop.args = args;
        pop.TextKey = key;
        this.CreatePop(pop);
    }

    public void CreateGuidePop(Transform Tf, 
        string info, 
        float moveSpace = 50, 
        EN_POS pos = EN_POS.NONE, 
        float times = 5f)
    {
        // A target that is null or inactive in the hierarchy is skipped, so no guide points at
        // hidden UI.
        if (Tf == null || !Tf.gameObject.activeInHierarchy) return;
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGUIDEPOP).GetComponent<UIGuidePop>()
            .SetInfo(Tf, info, moveSpace, pos, times);
    }
    public void CreateGuideOnlyArrow(Transform Tf,
        float moveSpace = 50,
        EN_POS pos = EN_POS.NONE,
        float times = 5f)
    {
        // Same target check as CreateGuidePop, but this guide shows only an arrow and takes no
        // text.
        if (Tf == null || !Tf.gameObject.activeInHierarchy) return;
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGUIDEONLYARROW).GetComponent<UIGuideOnlyArrow>()
            .SetInfo(Tf, moveSpace, pos, times);
    }
    public void CreateGuideArrow(Transform tf,
        string info,
        float moveSpace = 50,
        EN_POS pos = EN_POS.NONE,
        float times = 3.5f)
    {
        if (tf == null || !tf.gameObject.activeInHierarchy) return;
        // Uses the same UIGuidePop component as CreateGuidePop on a different prefab, with a
        // shorter default of 3.5 for times.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGUIDEARROW).GetComponent<UIGuidePop>()
            .SetInfo(tf, info, moveSpace, pos, times);
    }

    public void CreateActionPop(int chairId, string info)
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIACTIONPOP).GetComponent<UIActionPop>()
            .Init(chairId, info);
    }

    /// <summary>
    /// 快游主桌金币上限弹框
    /// </summary>
    public void ShowVipLimitPop()
    {
        if (Singleton<GameMgr>.Instance().Self == null) return;

        // Looks up the template by the player's VIP value and formats TIPS_VIPGOLD with its level
        // and formatted max gold; with no template, no pop is shown.
        VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[Singleton<GameMgr>.Instance().Self.VIP];
        if (template != null)
            CreateNormalPop("TIPS_VIPGOLD", template.VipLevel.ToString(), Utils.FormartGoldNum(template.maxContainGold).ToString());
    }

    /// <summary>
    /// 创建房卡界面//暂时只用于水浒.
    /// </summary>
    public void CreateVoucherPop(UIVoucherPop.OpenType openType, int voucherNum = 0, Action action = null)
    {
        // When the switch hides the voucher pop, action runs at once so the caller's flow still
        // continues.
        if (Singleton<VersionSwitch>.Instance().ShowVoucherPop)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIVOUCHERPOP).GetComponent<UIVoucherPop>().InitView(openType, voucherNum, action);
        }
        else if (action != null)
        {
            action();
        }
    }

    public void CreateRoomUnlockPop(PopObj popObj)
    {
        // Queued, so the room unlock pop waits behind any pops already in line.
        UIPopBase.AddAction(() =>
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIROOMUNLOCKPOP).GetComponent<UIRoomUnlockPop>().InitView(popObj);
        });
    }

	/// <summary>
	/// 创建用户条款界面.
	/// </summary>
	public void CreateUserAgreement(UIUserAgreement.InitType iniTpye, Action actionOnConfirm = null)
	{
        // Opens immediately, and the confirm action is handed to the agreement view.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIUSERAGREEMENT).GetComponent<UIUserAgreement>().InitView(iniTpye, actionOnConfirm);
	}

    /// <summary>
    /// 创建探询框.
    /// </summary>
    public void CreateAskPop(string message, Action confirm, Action cancel = null)
    {
        // message is stored as TextKey, so it goes to the pop as a localization key. confirm must
        // not be null, because the wrapper calls it directly. cancel is hooked only when it is
        // given.
        PopObj pop = new PopObj();
        pop.Type = PopType.Button2PopView;
        pop.TextKey = message;
        pop.CallBack = (object obj) =>
        {
            confirm();
        };

        if (cancel != null)
        {
            pop.CallBackOnCancel = (object obj) =>
            {
                cancel();
            };
        }

        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    /// <summary>
    /// 显示玩法描述
    /// </summary>
    public void ShowRuleDescribe(string title, string content)
    {
        // Opens directly, outside the pop queue.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIRULEDESCRIBE).GetComponent<UIRuleDescribe>()
            .InitView(title, content);
    }
}
