/*
 * Drives one month-card entry in the card stack. InitItem builds the award icons from the card's
 * AwardJson and calls IntLocationText. IntLocationText reads MonthCardMgr by card type to show the
 * remaining days. It also decides whether the button buys or claims. Clicking the card brings it
 * to the front: it raises both panel depths, tells UIMonthCard its old sibling index and becomes
 * the first sibling. ChangeDepth, called by UIMonthCard, lowers the depth of the card that was in
 * front.
 */
using UnityEngine;
using SimpleJson;
using FrameWork;

public class MonthPayCardItem : MonoBehaviour
{
    private UIPart self;
    private UILabel mEndTime;  //月卡结算时间
    private Transform mBuyBtn;  //购买或者补领
    private UILabel mBtnName;
    private UIScrollView mScroll;
    private UIGrid mGrid;
    public GameObject mItem;
    private MonthCardTemplate mMonthTm;
    private GoodsTemplate mGoodTemplate;
    private int mType = 0;
    private bool mIsFrist = false;
    private UIPanel mPanel;
    private UIPanel mAwardPanel;
    private Transform mNews;
    // true 代表购买按钮 false 代表领取按钮
    private bool mBtnTypeIsBuy = true;
    /// <summary>
    /// Depth added to both panels while the card is in front and removed when it leaves; a panel at
    /// depth 10 goes to 16 and back.
    /// </summary>
    private int mImroValue = 6;
     



    void Awake()
    {
        self = GetComponent<UIPart>();
        mNews = self.Get(0);
        mEndTime = self.Get<UILabel>(2);
        mBuyBtn = self.Get(3);
        mBtnName = self.Get<UILabel>(4);
        mScroll = self.Get<UIScrollView>(5);
        mGrid = self.Get<UIGrid>(6);
        mPanel = transform.GetComponent<UIPanel>();

        mAwardPanel = mScroll.GetComponent<UIPanel>();
        InitLisnter();
    }

    /// <summary>
    /// type is the 1-based index UIMonthCard assigns and is used as the MonthCardMgr key. isFirst
    /// marks the card that starts in front. Old award icons are destroyed before rebuilding.
    /// </summary>
    public void InitItem(GoodsTemplate template, int type, bool isFirst = false)
    {
        mGoodTemplate = template;
        mIsFrist = isFirst;
        mType = type;
        Utils.DestoryAllChild(this.mGrid.transform);
        mMonthTm = TemplateMgr<MonthCardTemplateMgr, MonthCardTemplate>.Dic[template.ID];
        // AwardJson keys are parsed into item IDs. Each count is then read back with the ID turned
        // into a string and parsed as an int.
        int[] ary = new int[mMonthTm.AwardJson.Keys.Count];
        int index = 0;

        foreach (string tmel in mMonthTm.AwardJson.Keys)
        {
            ary[index] = Utils.TryParseInt(tmel);
            index++;
        }

        for (int i = 0; i < mMonthTm.AwardJson.Count; i++)
        {
            Transform go = Instantiate(mItem).transform;
            go.parent = mGrid.transform;
            go.localScale = Vector3.one;
            go.GetComponent<UIItemIcon>().Set(ary[i], Utils.TryParseInt(mMonthTm.AwardJson[ary[i].ToString()]), true);
            mGrid.GetComponent<UIGrid>().Reposition();
        }

        mScroll.ResetPosition();
        IntLocationText();

    }

    /// <summary>
    /// A card with a MonthCardMgr entry shows its remaining days, shown as 0 when not above 0. If
    /// its award can be claimed, the button becomes a claim button. Without an entry the card shows
    /// 0 days and a buy button.
    /// </summary>
    public void IntLocationText()
    {
        if (Singleton<MonthCardMgr>.Instance()[mType] != null)
        {
            mEndTime.text = string.Format("{0}", Singleton<MonthCardMgr>.Instance()[mType].reMainDays <= 0 ? 0 : Singleton<MonthCardMgr>.Instance()[mType].reMainDays);
            if (Singleton<MonthCardMgr>.Instance()[mType].isGainAward)
            {
                mBtnTypeIsBuy = false;
                mBtnName.text = "TEXT_ONLINE_02";
            }
            else
            {
                mBtnTypeIsBuy = true;
                // An unclaimed card with days left and one with none get different button texts.
                if (Singleton<MonthCardMgr>.Instance()[mType].reMainDays > 0)
                {
                    mBtnName.text = "TEXT_MONTHCARD_01";
                }
                else
                {
                    mBtnName.text = "TEXT_MONTHCARD_02";
                }
            }
        }
        else
        {
            mEndTime.text = "0";
            mBtnTypeIsBuy = true;
            mBtnName.text = "TEXT_MONTHCARD_02";
        }
        // The news marker is shown only when the button is in claim mode.
        Utils.SetActive(mNews, !mBtnTypeIsBuy);

    }

    /// <summary>
    /// Only the card that was in front lowers its depth and clears its front flag; the others
    /// ignore the call.
    /// </summary>
    public void ChangeDepth()
    {
        if(mIsFrist)
        {
            ChangePanelValue(false);
            mIsFrist = false;
        }
        
    }

    private void ChangePanelValue(bool isAddDeth)
    {
        if(isAddDeth)
        {
            mPanel.depth = mPanel.depth + mImroValue;
            mAwardPanel.depth = mAwardPanel.depth + mImroValue;
        }
        else
        {
            mPanel.depth = mPanel.depth - mImroValue;
            mAwardPanel.depth = mAwardPanel.depth - mImroValue;
        }
    }


    public void InitLisnter()
    {
        Utils.OnClickNoScale(this.transform, GoFornt, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mBuyBtn, BuyMonthCard, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void BuyMonthCard(GameObject obj)
    {
        if(mBtnTypeIsBuy)
        {
            MonoSingleton<RechargeCommonApi>.Instance().buyGoods(TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[mGoodTemplate.ID]);
        }
        else
        {
            GetDailyAward();
        }
    }

    /// <summary>
    /// A card already in front ignores the click. The sibling index is sent before
    /// SetAsFirstSibling, so UIMonthCard gets the card's old position.
    /// </summary>
    private void GoFornt(GameObject obj)
    {
        if (mIsFrist)
        {
            return;
        }
        ChangePanelValue(true);
        Utils.Notify(UIGameMsgType.UINotify_Change_MonthCardPanel, this.transform.GetSiblingIndex());
        transform.SetAsFirstSibling();
        mIsFrist = true;
    }

    #region 请求网络
    //领取每日奖励
    private void GetDailyAward()
    {
        Debuger.Log("GetDailyAward");
        // The object's name is the goods ID that UIMonthCard.InitGrid assigned, and it is parsed
        // to pick which card to claim.
        Singleton<MonthCardMgr>.Instance().GainAward(Utils.TryParseInt(transform.name), (data) =>
        {
            // An empty reply is dropped without any popup.
            if (data.Length <= 0)
            {
                return;
            }
            getMotnthCardAward ret = new getMotnthCardAward((JsonObject)data[0]);
            // Only result 1 with a parsed reply counts as success: it shows the award popup and
            // refreshes. Anything else shows the failure popup.
            if (ret.AnalysisDone && ret.result == 1)
            {
                //弹领取提示框  刷新数据
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(ret.Awards);
                refreshData();
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GET_FAIL");
            }
        });
    }

    /// <summary>
    /// Requests the player's month-card info again. When the reply parses, it sends the
    /// welfare-status notice and redraws this card's labels.
    /// </summary>
    private void refreshData()
    {
        MonoSingleton<NetMgr>.Instance().ReqeustGetPlayerMonthCardInfo((JsonObject js) =>
        {
            GetMonthCard ret = new GetMonthCard(js);

            if (ret.AnalysisDone)
            {
                Utils.Notify(UIGameMsgType.UINotify_Change_Welfare_Status, null);
                IntLocationText();
            }
        });
    }


    #endregion

}
