/*
 * Drives purchases and the popups that follow them, through Net requests whose replies arrive in
 * callbacks. buyGoods drops taps within a second of the last accepted one. It sends MallItemType 0
 * goods to gianGoodsByCost, and sends the rest to SDKManager.Pay after an optional daily-charge
 * notice and a charge-status refresh. ResponseRechargeData handles the payment result and queues
 * follow-up popups through UIPopBase.AddAction, comparing the VIP level and first-charge flag
 * saved before paying with the player's new values. mRookiePackageInfo holds the rookie package id
 * and countdown, refreshed by request and clock.
 */
using FrameWork;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using System;
using UnityEngine;

/// <summary>
/// Filled by RequestRookiePackageId: id is -1 when the reply has none, leftSecond is -1 when the id
/// has no template, and isActive needs a positive id with time left.
/// </summary>
public  class RookiePackageInfo {
	public bool isActive;
	public int id;
	public long leftSecond;
}

public class RechargeCommonApi : MonoSingleton<RechargeCommonApi>
{
    public RookiePackageInfo mRookiePackageInfo = new RookiePackageInfo();
    /// <summary>
    /// Read when this component is constructed; _buyGoods re-reads Self before paying, while Reset
    /// and RequestRechargeData use this saved reference.
    /// </summary>
    private Player player = Singleton<GameMgr>.Instance().Self;
    /// <summary>
    /// Snapshots of FirstAcitivity and VIP taken before paying; after payment they are compared
    /// with the live player to pick the follow-up popups.
    /// </summary>
    private bool m_firstChargeBefore;
    private int m_formatVip;
    /// <summary>
    /// Cleared by each accepted buyGoods and set again by ClickDelay one second later.
    /// </summary>
    private bool isClick = true;
    private bool isSelfRecharge = true;
    public JsonObject GoodsJson {
        get;
        set;
    }
    /// <summary>
    /// Takes the snapshots, then fires three requests whose replies later update the rookie
    /// package, the month card and GoodsJson.
    /// </summary>
    public void Reset()
    {
        m_formatVip = player.VIP;
        m_firstChargeBefore = player.FirstAcitivity;
        RequestRookiePackageId();
        BuyMonthCardInfor();
        GetStatus();
    }

    /// <summary>
    /// Descript the top up content
    /// </summary>
    public void ShowRechargeConent(object o = null)
    {
        if (Singleton<VersionSwitch>.Instance().ShowRechargeContent)
        {
            PopObj popObj = new PopObj();
            popObj.Type = PopType.UIBigMessageBox;
            popObj.TextKey = Singleton<VersionSwitch>.Instance().RechargeContent;
            popObj.TitleKey = "TEXT_RECHARGE_SHOW";
            Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
        }
    }

    /// <summary>
    /// Set the recharge view
    /// </summary>
    public void SetChargeSelectView(CHARGE_TYPE type = CHARGE_TYPE.Gold)
    {
        int curVipLevel = Singleton<GameMgr>.Instance().Self.VIP;
        // Dic.Count - 1 is the cut-off: with 16 VIP templates, VIP 14 shows the recharge guide and
        // VIP 15 opens the recharge view.
        if (curVipLevel < TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 1)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Show_Recharge_Guide, true);
        }
        else
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, type);
        }
    }


    /// <summary>
    /// Check current vip level
    /// </summary>
    public void CheckVip()
    {
        // Asks the server only at VIP 10 or below with VipExp at least VIP template 11's VipRmb;
        // that template must exist, since the indexer returns null for a missing id.
        if (Singleton<GameMgr>.Instance().Self.VIP <= 10 &&
            Singleton<GameMgr>.Instance().Self.VipExp >= TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[11].VipRmb)
        {
            int lastvip = Singleton<GameMgr>.Instance().Self.VIP;
            MonoSingleton<Net>.Instance().Request(RequestPro.checkVipLevel,
                                            new JsonObject(),
                                            (JsonObject js) =>
                                            {
                                                int vipLv = Utils.GetInt(js, "vip_level", -1);
                                                // Only a raise is applied; a reply without vip_level
                                                // gives -1 and changes nothing.
                                                if (vipLv > lastvip)
                                                {
                                                    Singleton<GameMgr>.Instance().Self.VIP = vipLv;
                                                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_VIP_LevelUp, true);
                                                }
                                            }, false);
        }
    }

    public void buyGoods(GoodsTemplate template)
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // A tap while isClick is false, still within the second, returns before any request.
        if (isClick)
        {
            isClick = false;
            StartCoroutine("ClickDelay");
        }
        else
        {
            return;
        }
        if (template.MallItemType == 0)
        {
            RequestRechargeData(template);
            return;
        }
        else
        {
            MonoSingleton<Net>.Instance().Request(RequestPro.queryDailyChargeInfo, new JsonObject(), (JsonObject msg) =>
            {
                queryDailyChargeInfo data = new queryDailyChargeInfo(msg);
                // When the server sends a notice, the purchase goes on only through the popup's
                // confirm callback; otherwise it goes on at once.
                if (data.needShow)
                {
                    PopObj popObj = new PopObj();
                    popObj.Type = PopType.Button2PopView;
                    popObj.TextKey = data.showString;
                    popObj.CallBack = (object o) =>
                    {
                        _buyGoods(template);
                    };
                    Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                }
                else
                {
                    _buyGoods(template);
                }
            });
        }
    }

    private void _buyGoods(GoodsTemplate template)
    {
        // Refreshes GoodsJson first, then snapshots VIP and the first-charge flag inside the
        // callback just before paying; if the status reply fails to parse, nothing is paid.
        GetStatus(() =>
        {
            player = Singleton<GameMgr>.Instance().Self;
            m_formatVip = player.VIP;
            m_firstChargeBefore = player.FirstAcitivity;
            Debuger.Log("Start To Pay TemplateId is " + template.ID);
            // Test and QA builds show a confirm popup that sends testForCharge with the goods id
            // instead of calling the SDK.
            if (MonoSingleton<SDKManager>.Instance().IsTest || MonoSingleton<SDKManager>.Instance().IsQA)
            {
                Debuger.Log("Start UnReal Recharge");
                PopObj popObj = new PopObj();
                popObj.Type = PopType.Button2PopView;
                popObj.TextKey = "TEXT_UNREAL_CHARGE";
                popObj.CallBack = (object o) =>
                {
                    JsonObject requestData = new JsonObject();
                    requestData["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
                    requestData["goodsID"] = template.ID;
                    requestData["goodsType"] = 1;
                    MonoSingleton<Net>.Instance().Request(RequestPro.testForCharge, requestData);
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                return;
            }

            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting, new WaitingObj("TEXT_IS_CHARGING", 90));
            MonoSingleton<SDKManager>.Instance().Pay(template);
        });
    }

    IEnumerator ClickDelay()
    {
        yield return new WaitForSeconds(1.0f);
        isClick = true;
        StopCoroutine("ClickDelay");
    }

    /// <summary>
    /// Request for diamond goods recharge
    /// </summary>
    private void RequestRechargeData(GoodsTemplate template)
    {
        JsonObject requestData = new JsonObject();
        requestData["uid"] = player.Uid;
        requestData["goodsID"] = template.ID;
        MonoSingleton<Net>.Instance().Request(
            RequestPro.gianGoodsByCost,
            requestData,
            (JsonObject ret) =>
            {
                ON_SysChargeResult data = new ON_SysChargeResult(ret);
                // Only a parsed, successful reply shows the award popup; other replies show
                // nothing.
                if (data.AnalysisDone)
                {
                    if (data.result)
                    {
                        Singleton<UIPopsMgr>.Instance().CreateAwardPop(1001, template.RealNums);
                    }
                }
            }
        );
    }

    /// <summary>
    /// When response from sever for ransaction is sucessed, changed the Recharge goods show layout 
    /// </summary>
    public void ResponseRechargeData(JsonObject msg)
    {
        ON_SysChargeResult data = new ON_SysChargeResult(msg);
        if (data.AnalysisDone)
        {
            // These refresh notices go out before result is checked, so they fire on failure too.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Recharge_Waitting);
            Utils.Notify(UIGameMsgType.UINotify_Recharge_Sucess);
            if (!data.result)
            {
				PopObj popObj = new PopObj();
				popObj.Type = PopType.Button1PopView;
				popObj.TextKey = "TEXT_CHARGE_FAIL";
				Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
				return;
            }
			else
			{	
				if (TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic.CheckID(data.goodsId))
				{
					GoodsTemplate goods = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[data.goodsId];
					// MallItemType 0 shows the item award from the parsed ItemId; other types go
					// to GetDiamondOrGoldAwrad.
					if (goods.MallItemType == 0)
					{
						Singleton<UIPopsMgr>.Instance().CreateAwardPop(Utils.TryParseInt(goods.ItemId), goods.RealNums);
						return;
					}else{
					GetDiamondOrGoldAwrad(goods);
					}
				}
			}
        }
    }

    void GetDiamondOrGoldAwrad(GoodsTemplate goods)
    {
        ChargePop data = new ChargePop();
        // When GoodsJson has no key for this goods id and IsDoubleInFirstCharge is set, BaseNum 60
        // gives 120; otherwise RealNums is used. GoodsJson must already be set by GetStatus.
        if (!RechargeCommonApi.Instance().GoodsJson.ContainsKey(goods.ID.ToString()) && goods.IsDoubleInFirstCharge)
        {
            data.itemNums = goods.BaseNum * 2;
        }
        else
        {
            data.itemNums = goods.RealNums;
        }
        data.itemPrice = goods.Price;
        data.itemType = goods.MallItemType;
        // For month cards the shown count becomes GainDays from the month card template with the
        // same id, and month card info is requested again.
        if (goods.MallItemType == (int)GOODS_TYPE.MONTH_CARD)
        {
            data.itemNums = TemplateMgr<MonthCardTemplateMgr, MonthCardTemplate>.Dic[goods.ID].GainDays;
            BuyMonthCardInfor();
        }
        if (goods.MallItemType == (int)GOODS_TYPE.ROOKIE_PACKAGE)
        {
            RequestRookiePackageId();
        }
        Singleton<UIPopsMgr>.Instance().CreateChargeSucessPop(data);
        // Queues the first-charge award if the snapshot shows no earlier first charge, and that
        // award queues the VIP check; otherwise it queues the VIP check directly. The flag is set
        // so a second purchase before the next snapshot skips the first-charge award.
        if (!m_firstChargeBefore)
        {
            UIPopBase.AddAction(isFirstActivity);
            m_firstChargeBefore = true;
        }
        else
        {
            UIPopBase.AddAction(isHasVipAward);
        }

        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerBuySucessEvents(goods);
        // Refreshes GoodsJson so the doubling check above sees the current status next time.
        GetStatus();
    }

    /// <summary>
    /// Test Firstchargeactivity
    /// </summary>
    void isFirstActivity()
    {
        // Shows the award list of goods template 88888 under the first-charge label, then queues
        // the VIP check and sends the recharge guide notice with false.
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[88888].AwardList, "TEXT_FIRST_CHARGE_LABEL");
        UIPopBase.AddAction(isHasVipAward);
        Utils.Notify(UIGameMsgType.UINotify_Show_Recharge_Guide, false);
        Utils.Notify(UIGameMsgType.UINotify_Refresh_TurnTableButton);
    }

    /// <summary>
    /// Test Vip Level up
    /// </summary>
    void isHasVipAward()
    {
        // Each call awards one VIP level past m_formatVip and queues itself again while the gap is
        // above 1. Saved 3 and current 5 give the level-4 award and a requeue; the next call sees
        // a gap of 1 and shows the level-5 award with the level-up animation. It stops when the
        // saved level has no next VIP template.
        if (m_formatVip > TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.Count - 2)
        {
            return;
        }
        int curVip = Singleton<GameMgr>.Instance().Self.VIP;
        VipTemplate template = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic[m_formatVip + 1];
        string text = string.Format(Localization.Get("TEXT_VIP_ITEM"), m_formatVip + 1);
        Debuger.Log("CurrentVip:" + curVip + " LastVip:" + m_formatVip);

        if (curVip - m_formatVip == 1)
        {
            Singleton<UIPopsMgr>.Instance().CreateAwardPop(template.AwardList, text);
            Singleton<UIPopsMgr>.Instance().CreateUpGradeAnimation(GRADEUP_TYPE.vipLevel, player.VIP);
            // From VIP 6 up, the recharge content popup is queued after this one.
            if (curVip >= 6)
            {
                UIPopBase.AddAction(() => 
                {
                    ShowRechargeConent();
                });
            }
            m_formatVip = curVip;
        }
        else if (curVip - m_formatVip > 1)
        {
            Singleton<UIPopsMgr>.Instance().CreateAwardPop(template.AwardList, text);
            UIPopBase.AddAction(isHasVipAward);
        }
        else
        {
            return;
        }
        m_formatVip++;
    }

    /// <summary>
    /// Get MonthCard Info
    /// </summary>
    public void BuyMonthCardInfor()
    {
        // On a parsed reply, the welfare and recharge views are told to refresh.
        MonoSingleton<NetMgr>.Instance().ReqeustGetPlayerMonthCardInfo((JsonObject js) =>
        {
            GetMonthCard data = new GetMonthCard(js);
            if (data.AnalysisDone)
            {
                Utils.Notify(UIGameMsgType.UINotify_Change_Welfare_Status);
                Utils.Notify(UIGameMsgType.UINotify_Recharge_Sucess);
            }
        });
    }

    /// <summary>
    /// Request recharge status
    /// </summary>
    public void GetStatus(System.Action action = null)
    {
        // action runs only after a parsed reply, so callers chained on it do nothing if parsing
        // fails.
        MonoSingleton<Net>.Instance().Request(RequestPro.getAllChargeStatus, new JsonObject(), (JsonObject msg) =>
        {
            getAllChargeStatus data = new getAllChargeStatus(msg);
            if (data.AnalysisDone)
            {
                GoodsJson = data.goodsJson;
                Utils.Notify(UIGameMsgType.UINotify_Recharge_Sucess);
                if (action != null)
                {
                    action();
                }
            }
        });
    }

    public void CheckCurRookiePackageId(int curId, System.Action<bool> action = null)
    {
		RequestRookiePackageId((bool b)=>{
			if(action != null)
            {
                // True only when the package is active and its id matches curId.
                bool isInTime = mRookiePackageInfo.id == curId;
                action(b && isInTime);
            }
		});
    }
    

	public void RequestRookiePackageId(System.Action<bool> action = null)
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.getRookiePackageID,new JsonObject(), (JsonObject msg) =>{
            Debuger.Log(RequestPro.getRookiePackageID + "/" + msg);
			mRookiePackageInfo.id = Utils.GetInt(msg, "id", -1);

			if (TemplateMgr<RookiePackageTemplateMgr,RookiePackageTemplate>.Dic.CheckID(mRookiePackageInfo.id))
			{
                // The code treats activateTime and Clock.TIMERequest as milliseconds and LastTime
                // as days: activated at 1,000,000, now 2,000,000, LastTime 1 gives (1,000,000 -
                // 2,000,000 + 86,400,000) / 1000 = 85,400 seconds left.
                mRookiePackageInfo.leftSecond = (Utils.GetLong(msg, "activateTime", 0) - Clock.TIMERequest + (TemplateMgr<RookiePackageTemplateMgr, RookiePackageTemplate>.Dic[mRookiePackageInfo.id].LastTime * 24 * 3600 * 1000)) / 1000;
            }
            else {
                mRookiePackageInfo.leftSecond = -1;
            }
			
            mRookiePackageInfo.isActive = mRookiePackageInfo.id > 0 && mRookiePackageInfo.leftSecond > 0;

            if (mRookiePackageInfo.isActive)
            {
                // Each tick copies the clock's leftSecond back; when the clock ends, the id is
                // requested again, which switches the package off if no time is left.
                Clock.CreateClock(EN_CLOCK_TYPE.ROOKIE, (int)mRookiePackageInfo.leftSecond,
                 (Clock mc) => {
					mRookiePackageInfo.leftSecond= mc.leftSecond;
                 },
                 (Clock c) => {
                     RequestRookiePackageId();  
                 });
            }
            else
            {
                // When inactive, the countdown clock is stopped and the rookie package views are
                // switched off and closed.
                Clock.StopClock(EN_CLOCK_TYPE.ROOKIE);
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Switch_RookiePackage, false);
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Switch_RookiePackageSuspend, false);
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_RookiePackage);

            }

            if (action != null)
            {
                action(mRookiePackageInfo.isActive);
            }  
        }, false);
   }
}
