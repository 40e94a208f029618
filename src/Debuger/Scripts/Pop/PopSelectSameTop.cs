/*
 * Top bar showing the player's fatigue, gold and diamonds from GameMgr. The values refresh on
 * every enable and whenever UINotify_Change_Info is broadcast. Tapping gold or diamonds broadcasts
 * a request to open the matching recharge view, and tapping fatigue offers to buy mall item 30036.
 */
using UnityEngine;
using System;
using SimpleJson;
using FrameWork;

public class PopSelectSameTop : MonoBehaviour
{
    private UIPart self;
    UnityEngine.Transform mFatigue;
    UnityEngine.Transform mMoney;
    UnityEngine.Transform mDiamond;
    UILabel mFatigueNum;
    UILabel mMoneyNum;
    UILabel mDiamondNum;

    private void Awake()
    {
        self = transform.GetComponent<UIPart>();
        // UIPart slots 0 to 2 are the labels and slots 3 to 5 the tap targets; this order must
        // match the prefab.
        mFatigueNum = self.Get<UILabel>(0);
        mMoneyNum = self.Get<UILabel>(1);
        mDiamondNum = self.Get<UILabel>(2);
        mFatigue = self.Get(3);
        mMoney = self.Get(4);
        mDiamond = self.Get(5);
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);
        Utils.OnClick(mMoney, OnOpenRecahgeViewG, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mDiamond, OnOpenRecahgeViewD, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mFatigue, OnOpenRecahgeViewI, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnable()
    {
        OnChangeInfo(null);
    }

    public void InitPopSelectSameTop()
    {

    }

    private void OnChangeInfo(System.Object obj)
    {
        OnChangeMoney(obj);
        OnChangeDiamond(obj);
        // Fatigue is shown against a fixed cap of 999, for example 45/999.
        mFatigueNum.text = string.Format("{0}/999", Singleton<GameMgr>.Instance().Self.Fatigue);       
    }

    private void OnChangeMoney(System.Object obj)
    {
        mMoneyNum.text = Singleton<GameMgr>.Instance().Self.Money.FormartGoldNum();
    }

    private void OnChangeDiamond(System.Object obj)
    {
        mDiamondNum.text = Singleton<GameMgr>.Instance().Self.Diamond.FormartGoldNum();
    }

    private void OnOpenRecahgeViewG(GameObject obj)
    {
        Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
    }

    private void OnOpenRecahgeViewD(GameObject obj)
    {
        Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
    }

    private void OnOpenRecahgeViewI(GameObject go)
    {
        // The mall entry's cost and goods counts fill the localized confirmation text, and the
        // same id is sent in the purchase request.
        var tempInfo = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[30036];
        Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj()
        {
            Type = FrameWork.PopType.Button2PopGameView,
            TextKey = string.Format( Localization.Get("TEXT_POP_TOBUYFATIGUE"), tempInfo.CostItemNums, tempInfo.GoodsItemNums),
            CallBack = (object o) =>
            {
                JsonObject js = new JsonObject();
                js["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
                js["goodsId"] = 30036;
                // Only a failed result is handled here, with a hint pop; this callback does not
                // update the shown values on success.
                MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, js, j =>
                {
                    var info = new buyGoodsFromShop(j);
                    if (!info.result)
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("DIAMOND_LIMIT_01");
                    }
                });
            }
        });
    }
}
