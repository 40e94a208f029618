/*
 * Month-card popup that lays out one card per shown goods of mall type 5. In Start it fills mGo's
 * children in template order and records each child's position as a slot. When a card reports a
 * click, cards before it move one slot back and the clicked card moves to slot 0. A
 * recharge-success message redraws the labels of the active cards while the view is open.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class UIMonthCard : UIPopView
{

    private UIPart self;
    private UIGrid mCardRoomAry;
    private Transform mWeekCard;
    private Transform mMonthCard;
    private Transform mYearCard;
    private Transform mGo;
    private Transform mBg;
    private List<GoodsTemplate> mGoodsTemplateArry = new List<GoodsTemplate>();
    /// <summary>
    /// Slot positions in card order, taken from mGo's children when the grid is built; used as
    /// tween targets.
    /// </summary>
    private List<Vector3> vec3 = new List<Vector3>();
    
    void Awake()
    {
        self = GetComponent<UIPart>();

        mWeekCard = self.Get(1);
        mMonthCard = self.Get(2);
        mYearCard = self.Get(3);
        mGo = self.Get(4);
        mBg = self.Get(5);
        // 购买月卡监听
        Utils.Register(UIGameMsgType.UINotify_Recharge_Sucess, this, ChangeMonthItemView);
        // Sent by MonthPayCardItem when a card is clicked; the payload is the card's sibling index
        // before it moves.
        Utils.Register(UIGameMsgType.UINotify_Change_MonthCardPanel, this, ChangeMonthCardPanel);
        Utils.OnClick(mBg, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("大厅之【月卡】");
        MonoSingleton<RechargeCommonApi>.Instance().BuyMonthCardInfor();
    }

    void Start()
    {
        InitGrid();
    }

    /// <summary>
    /// The three fixed card objects are hidden first. Only templates with IsShow and MallItemType 5
    /// are kept, and the i-th kept template fills mGo's i-th child.
    /// </summary>
    private void InitGrid()
    {
        RestCardActive();
         List<GoodsTemplate> goodsTemplate = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic.GetTotalDic;
        if(goodsTemplate == null)
        {
            return;
        }

        foreach(GoodsTemplate goodsT in goodsTemplate)
        {
            if(goodsT.IsShow)
            {
                if(goodsT.MallItemType == 5)
                {
                    mGoodsTemplateArry.Add(goodsT);
                }
                else
                {
                    continue;
                }
            }
        }
        vec3.Clear();
        for (int i = 0; i < mGoodsTemplateArry.Count;i++ )
        {
            // Each card is named by its goods ID, which MonthPayCardItem later parses when
            // claiming. Only the first card is flagged as in front.
            Utils.SetActive(mGo.GetChild(i), true);
            mGo.GetChild(i).name = mGoodsTemplateArry[i].ID.ToString();
            vec3.Add(mGo.GetChild(i).localPosition);
            mGo.GetChild(i).GetComponent<MonthPayCardItem>().InitItem(mGoodsTemplateArry[i], i+1, i == 0);
        }
    }

    /// <summary>
    /// Skipped while the popup is not active; otherwise every active card redraws its days and
    /// button.
    /// </summary>
    private void ChangeMonthItemView(object o)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        for(int i = 0; i < mGo.childCount;i++)
        {
            Transform tm = mGo.GetChild(i);
            if(tm.gameObject.activeInHierarchy)
            {
                tm.GetComponent<MonthPayCardItem>().IntLocationText();
            }
        }
        

    }

    /// <summary>
    /// Every active card is asked to drop its front depth. With slots p0, p1, p2 and clickId 2,
    /// child 0 moves to p1, child 1 to p2 and child 2 to p0. Cards after the clicked one stay where
    /// they are.
    /// </summary>
    private void ChangeMonthCardPanel(object obj)
    {
        int clickId = (int)obj;

        for(int i = 0; i < mGo.childCount;i++)
        {
            Transform tm = mGo.GetChild(i);
            if (tm.gameObject.activeInHierarchy)
            {
                tm.GetComponent<MonthPayCardItem>().ChangeDepth();

                if(i < clickId)
                {
                    FlyTween.Build(tm.gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetTotalTime(0.2f).SetEndPos(vec3[(i + 1) % vec3.Count]).Run();
                }
                else if(i == clickId)
                {
                    FlyTween.Build(tm.gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON).SetTotalTime(0.2f).SetEndPos(vec3[0]).Run();
                }

            }
        }
        
    }


    private void RestCardActive()
    {
        Utils.SetActive(mWeekCard, false);
        Utils.SetActive(mMonthCard, false);
        Utils.SetActive(mYearCard, false);
    }
}
