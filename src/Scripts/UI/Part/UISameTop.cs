/*
 * Drives the pop game's top bar: currency and fatigue labels, score, remaining steps, level goals,
 * the rank list and three tool items. Awake binds the UIPart slots by index, registers for money,
 * diamond and info notices and wires the buttons. InitUISamePop clears the pools and rebuilds the
 * goal items and rank rows from a level's data. The game then pushes progress through SetScore,
 * SetStep and SetGoal, and reads it back through HasGoals and GetGoal. The back button and
 * resuming the app open the pause view, but only while the main status is WAITING.
 */
using System;
using System.Collections.Generic;
using UnityEngine;using System.Collections;
using PopGame;
using FrameWork;

/// <summary>
/// 顶部ui管理条
/// </summary>
public class UISameTop : MonoBehaviour {
    UIPart self;
    UILabel mLabelMoney;    //当前拥有金币
    Transform mButtonMoney; //充值金币
    UILabel mLabelDiamond;  //当前拥有钻石
    Transform mButtonDiamond;//充值钻石
    UILabel mLabelFatigue;  //当前拥有体力
    Transform mButtonFatigue;//充值体力

    Transform mPopTools;

    UILabel mScore;         //当前得分
    UILabel mSteps;         //剩余步数
    UIGrid mGoals;          //当前目标
    Utils.SimplePool<PopGoalsItem> mGoalsItemPool;
    Utils.SimplePool<PopRank> mPopRankPool;

    public Transform mGoalsItem;    //目标item
    public Transform mRankItem;    //排行榜Item
    private List<PopToolsItem> mPopToolsItemList = new List<PopToolsItem>();
    public List<PopGoalsItem> GoalsItemList = new List<PopGoalsItem>();
 
    //单机计算信息
    PopGame.PopGameDataTemplate mData;

    UIGrid mGrid;
    Transform mBackButton;

    Transform mButtons;

    PopRank mSelfRank;
    UILabel mTargetLabel;

    void Awake()
    {
        self = transform.GetComponent<UIPart>();
        mLabelFatigue = self.Get<UILabel>(0);
        mButtonFatigue = self.Get(1);
        mLabelMoney = self.Get<UILabel>(2);
        mButtonMoney = self.Get(3);
        mLabelDiamond = self.Get<UILabel>(4);
        mButtonDiamond = self.Get(5);
        mPopTools = self.Get(6);
        mScore = self.Get<UILabel>(7);
        mSteps = self.Get<UILabel>(8);
        mGoals = self.Get<UIGrid>(9);
        mGrid = self.Get<UIGrid>(10);
        // After each rebuild, the grid's parent scroll view is reset so the list snaps back to its
        // start. The grid must sit directly under a UIScrollView.
        mGrid.onReposition = () =>
        {
            (mGrid.transform.parent.GetComponent<UIScrollView>()).ResetPosition();
        };
        mBackButton = self.Get(11);
        mButtons = self.Get(12);
        mSelfRank = self.Get<PopRank>(13);

        // The order of adding matters, because Start sets up these three items by index 0, 1 and
        // 2.
        mPopToolsItemList.Add(self.Get<PopGame.PopToolsItem>(14));
        mPopToolsItemList.Add(self.Get<PopGame.PopToolsItem>(15));
        mPopToolsItemList.Add(self.Get<PopGame.PopToolsItem>(16));

        mTargetLabel = self.Get<UILabel>(17);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Money, this, OnChangeMoney);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Diamond, this, OnChangeDiamond);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);

        Utils.OnClick(mBackButton, OnLeavlLevel);
        Utils.OnClick(mButtonMoney, OnOpenRecahgeViewG);
        Utils.OnClick(mButtonDiamond, OnOpenRecahgeViewD);
        Utils.OnClick(mButtonFatigue, OnOpenRecahgeViewI);
        mGoalsItemPool = new Utils.SimplePool<PopGoalsItem>(mGoalsItem);
        mPopRankPool = new Utils.SimplePool<PopRank>(mRankItem);
    }

    void Start()
    {
        mPopToolsItemList[0].SetInfo(4019, 30058);
        mPopToolsItemList[1].SetInfo(4016, 30052);
        mPopToolsItemList[2].SetInfo(4017, 30054);
    }

    void OnEnable()
    {
        // A null argument is passed here because none of the handlers read their argument. The
        // labels are refreshed every time the bar is shown.
        OnChangeInfo(null);
    }

    /// <summary>
    /// 初始化顶部管理条
    /// </summary>
    /// <param name="data"></param>
    public void InitUISamePop(PopGameDataTemplate data)
    {
        // Reset must come first, so that goal and rank items pooled for an earlier level are
        // destroyed. It also hides the score, the steps and the buttons until ShowInfo or
        // ShowButtons is called.
        Reset();
        mData = data;
        mSteps.text = mData.Goal.TotalStep.ToString();
        mTargetLabel.text = string.Format(Localization.Get("TEXT_POP_TARGET"), PopGameMgr.Instance().CurSelectLevel);
        mScore.text = "0";
        initGoals();
        initCurRank();
    }

    public void ShowInfo(bool b)
    {
        Utils.SetActive(mSteps, b);
        Utils.SetActive(mScore, b);
    }

    public void ShowButtons()
    {
        Utils.SetActive(mButtons, true);
    }
    
    /// <summary>
    /// 增加分数
    /// </summary>
    /// <param name="score"></param>
    public void SetScore(int score)
    {
        mScore.text = score.ToString();
    }

    /// <summary>
    /// 减少步数
    /// </summary>
    /// <param name="step"></param>
    public void SetStep(int step)
    {
        mSteps.text = step.ToString();
    }

    /// <summary>
    /// 设置目标
    /// </summary>
    /// <param name="popId"></param>
    /// <param name="Score"></param>
    public void SetGoal(int popId = -1,int Score = 0)
    {
        // With the default arguments (-1, 0) nothing happens. Otherwise every pooled goal item
        // receives the id and amount and decides for itself whether it matches.
        if (popId > 0 && Score > 0)
        {
            Utils.ForEach(mGoalsItemPool.Dic, (k, v) =>{
                v.ReduceGoalsCount(popId, Score);
            });
        }   
    }

    public List<PopGoalsItem> GetGoal()
    {
        // The same shared list is cleared and refilled on each call, so a list returned earlier
        // changes on the next call.
        GoalsItemList.Clear();
        Utils.ForEach(mGoalsItemPool.Dic, (k, v) =>
        {
            if (v.isActiveAndEnabled)
                GoalsItemList.Add(v);
        });
        return GoalsItemList;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void Reset()
    {
        ShowInfo(false);
        Utils.SetActive(mButtons, false);
        mGoalsItemPool.DestoryAll();
        mPopRankPool.DestoryAll();
        mScore.text = "0";
    }

    /// <summary>
    /// 初始化目标
    /// </summary>
    private void initGoals()
    {
        for (int i = 0; i < mData.Goal.SinglePopGoal.Count; i++)
        {
            // The pool key is the goal's index, so a level with three goals creates items "0", "1"
            // and "2".
            var item = mGoalsItemPool.Create(i.ToString(), mGoals.transform, Vector3.zero);
            item.InitPopGoalsItem(mData.Goal.SinglePopGoal[i]);
        }
        mGoals.Reposition();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void initCurRank()
    {
        mSelfRank.InitPopRankData(mData.SelfRank);
        for(int i=0;i<mData.ListRank.Count;i++)
        {
            // Only entries with a positive rank get a row. The key keeps the original index, so
            // for ranks [3, 0, 5] the rows are "0" and "2".
            if(mData.ListRank[i].rank > 0)
            {
                var item = mPopRankPool.Create(i.ToString(), mGrid.transform, Vector3.down * (1 + i));
                item.InitPopRankData(mData.ListRank[i]);
            }
        }
        mGrid.Reposition();
    }

    /// <summary>
    /// 是否完成
    /// </summary>
    public bool HasGoals
    {
        get 
        {
            int count = 0;
            Utils.ForEach(mGoalsItemPool.Dic, (k, v) =>
            {
                // A goal counts as open if it is visible in the hierarchy and not yet complete.
                // True means at least one goal is still open.
                if (v.gameObject.activeInHierarchy && (!v.ComplateTarget))
                    count++;
            });
            return count > 0;
        }
    }

    void OnChangeMoney(object obj)
    {
        mLabelMoney.text = Utils.FormartGoldNum(GameMgr.Instance().Self.Money);
    }

    void OnChangeDiamond(object obj)
    {
        mLabelDiamond.text = Utils.FormartGoldNum(GameMgr.Instance().Self.Diamond);
    }

    void OnChangeInfo(object obj)
    {
        OnChangeMoney(obj);
        OnChangeDiamond(obj);
        // Fatigue is always shown against a fixed maximum of 999.
        mLabelFatigue.text = string.Format("{0}/999", GameMgr.Instance().Self.Fatigue);
    }

    void OnLeavlLevel(GameObject obj)
    {
        // Outside the WAITING status the back button does nothing. The pause view gets the active
        // goals, the level's cost from its template, and true. OnPause passes false instead.
        if (PopGameMgr.Instance().main.status == EN_POP_GAME_STUTAS.WAITING)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPPASEVIEW).GetComponent<PopGame.PopPaseView>().InitPopPaseView(GetGoal(),FrameWork.TemplateMgr<PopGameDataTemplateMgr, PopGame.PopGameDataTemplate>.Dic[PopGameMgr.Instance().CurSelectLevel].Cost,true);
        }
    }

    /// <summary>
    /// 游戏中断后弹出回复界面
    /// </summary>
    void OnPause()
    {
        if (PopGameMgr.Instance().main.status == EN_POP_GAME_STUTAS.WAITING)
        {
           MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.POPPASEVIEW).GetComponent<PopGame.PopPaseView>().InitPopPaseView(GetGoal(), FrameWork.TemplateMgr<PopGameDataTemplateMgr, PopGame.PopGameDataTemplate>.Dic[PopGameMgr.Instance().CurSelectLevel].Cost,false);
        }
    }

    void OnOpenRecahgeViewG(GameObject obj)
    {
        Utils.Notify(FrameWork.UIGameMsgType.UINotify_Open_RechargeView, FrameWork.CHARGE_TYPE.Gold);
    }

    void OnOpenRecahgeViewD(GameObject obj)
    {
        Utils.Notify(FrameWork.UIGameMsgType.UINotify_Open_RechargeView, FrameWork.CHARGE_TYPE.Diamod);
    }

    void OnOpenRecahgeViewI(GameObject go)
    {
        MallTemplate mall = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[30036];
        PopObj m_pop = new PopObj();
        m_pop.Type = PopType.Button2PopGameView;
        // The prompt text is filled with the cost and goods counts of mall entry 30036.
        m_pop.TextKey = string.Format(Localization.Get("TEXT_POP_TOBUYFATIGUE"),mall.CostItemNums,mall.GoodsItemNums);
        // Only after the player confirms is goods 30036 bought for the current uid. A false result
        // shows the limit popup, and a success is not handled here.
        m_pop.CallBack = (os) =>
        {
            var jsonObject = new SimpleJson.JsonObject();
            jsonObject["uid"] = GameMgr.Instance().Self.Uid;
            jsonObject["goodsId"] = 30036;
            MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, jsonObject,
            delegate(SimpleJson.JsonObject j)
            {
                var req = new buyGoodsFromShop(j);
                if (!req.result)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("DIAMOND_LIMIT_01");
                }
            }, true);
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(m_pop);
    }

    /// <summary>
    /// Unity calls this with false when the app comes back, so the pause view opens on returning,
    /// not on leaving.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(!isPause)
            OnPause();
    }
}
