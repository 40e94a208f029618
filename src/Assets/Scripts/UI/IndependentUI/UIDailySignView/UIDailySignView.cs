/*
 * Runs the daily sign-in and activity-box panel: sign cards built once from SignTemplate, pooled
 * boxes from ActivityTemplate, a reward preview and a progress slider covering all boxes. Awake
 * reads its parts from UIPart by index, builds the pools, sorting and listeners, and OnEnable sets
 * the slider and builds both grids. New item 1301 notifications come in through ShowActivity and
 * box claims through RefreshProgressBarCoroutine, and both animate the slider by 0.01 per frame.
 * The back event also requests today's sign reward while GetReward is still 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

public class UIDailySignView : UIActionBase
{
    UIPart       m_self;
    Transform    m_signCard;
    Transform    m_boxCard;
    Transform    m_boxPreViewCard;
    Transform    m_signSevenCard;
    Transform    m_exitBtn;
    Transform    m_signGrid;
    Transform    m_boxGrid;
    UIGrid       m_boxPreviewGrid;
    UILabel      m_currentActivity;
    
    UISlider     m_progress;
    Transform    m_previewBg;

    /// <summary>
    /// Keyed by SignTemplate id as a string, so OnBackEvent can find today's card through
    /// LoginDays.
    /// </summary>
    public Dictionary<string, UIDailyCardItem> m_signCardDic = new Dictionary<string, UIDailyCardItem>();

    Utils.SimplePool<UIActivityBoxItem> m_boxCardPool;
    Utils.SimplePool<UIItemIcon> m_previewCardPool;

    FrameWork.Player           m_player;

    private void Awake()
    {
        m_self              = transform.GetComponent<UIPart>();

        m_signGrid          = m_self.Get(0);
        m_boxGrid           = m_self.Get(6);
        m_boxPreviewGrid    = m_self.Get<UIGrid>(3);
        m_exitBtn           = m_self.Get(1);
        m_currentActivity   = m_self.Get<UILabel>(2);
        m_progress          = m_self.Get<UISlider>(4);
        m_progress.value    = 0;
        m_previewBg         = m_self.Get(5);
        m_boxCard           = m_self.Get(7);
        m_signCard          = m_self.Get(8);
        m_boxPreViewCard    = m_self.Get(9);
        m_signSevenCard     = m_self.Get(10);

        m_boxCardPool       = new Utils.SimplePool<UIActivityBoxItem>(m_boxCard);
        m_previewCardPool   = new Utils.SimplePool<UIItemIcon>(m_boxPreViewCard);
        m_boxGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Custom;
        m_boxGrid.GetComponent<UIGrid>().onCustomSort = SortByNameID;

        m_player             = Singleton<GameMgr>.Instance().Self;

        // Called before the listener is registered, to fill the activity label and box grid
        // straight away.
        ShowActivity(1301);

        UIListener();

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Jumps straight to the current box's target with no animation, before the grids are
        // built.
        m_progress.value = GetTargetProgressValue(m_player.BoxRewardId, NotifySourceType.GetSignReward);
        InitViewFromTemplate();

    }

    protected override void OnBackEvent(object obj)
    {
        base.OnBackEvent(obj);

        if (m_player.GetReward == 0)
        {
            // Needs a card keyed by today's LoginDays, which exists only once InitSignItem has
            // built the grid.
            m_signCardDic[m_player.LoginDays.ToString()].GetSignAward();
        }
    }


    private void UIListener()
    {
        Utils.OnClick(m_exitBtn, OnBackEvent,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_New_Item, this, ShowActivity);
    }

    private void InitViewFromTemplate()
    {
        InitSignItem();
        InitAndRefreshBoxItem();
    }

    private void InitSignItem()
    {
        // Cards are built only once; later enables keep the existing children and dictionary
        // entries, where Dictionary.Add would reject the same keys a second time.
        if (m_signGrid.childCount > 0)
        {
            return;
        }

        // Looks up ids 0 to Count-1, so SignTemplate keys must run without gaps from 0.
        for (int i = 0; i < FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic.Count; i++)
        {
            SignTemplate signT = FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic[i];

            UIDailyCardItem cardItem;

            // The last day uses the separate seventh-card prefab.
            if (i == FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic.Count - 1)
            {
                cardItem = Utils.Clone(m_signSevenCard, m_signGrid).GetComponent<UIDailyCardItem>();
            }
            else
            {
                cardItem = Utils.Clone(m_signCard, m_signGrid).GetComponent<UIDailyCardItem>();
            }

            cardItem.Initview(signT.ID);
            m_signCardDic.Add(signT.ID.ToString(), cardItem);
        }

        m_signGrid.GetComponent<UIGrid>().Reposition();
    }

    public void InitAndRefreshBoxItem()
    {
        // ActivityTemplate keys run from 1 to Count; each Create call gets the id as its key and
        // runs InitView again.
        for (int j = 1;j <= FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic.Count; j++)
        {
            ActivityTemplate boxT = FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[j];
            m_boxCardPool.Create(boxT.ID.ToString(), m_boxGrid, Vector3.zero, boxT.ID.ToString())
                .InitView(boxT.ID, this);
        }

        m_boxGrid.GetComponent<UIGrid>().Reposition();
    }

    public void ShowBoxAward(ActivityTemplate boxT, GameObject go)
    {
        // Places the preview on the clicked box, then 120 local units above it.
        m_previewBg.transform.parent.position = go.transform.position;
        m_previewBg.transform.parent.localPosition += 120 * Vector3.up;
        m_previewBg.gameObject.SetActive(true);

        Dictionary<Item, string> previewDic = new Dictionary<Item, string>();
        for (int i = 0; i < boxT.MinAwardList.Count; i++)
        {
            // MinAwardList and MaxAwardList are paired by index into a range label such as "5 -
            // 10", so the max list needs at least as many entries.
            previewDic.Add(boxT.MinAwardList[i], boxT.MinAwardList[i].Num + " - " + boxT.MaxAwardList[i].Num);
        }

        previewDic.ForEach((k, v) =>
            {
                m_previewCardPool.Create(k.ItemTemplateId.ToString(), m_boxPreviewGrid.transform).Set(k, v);
            });

        m_boxPreviewGrid.Reposition();

        // Opening another preview restarts the 2.5 second auto-close, so an older timer cannot
        // close the new preview early.
        if (IsInvoking("DestoryPreView"))
        {
            CancelInvoke("DestoryPreView");
        }

        Invoke("DestoryPreView", 2.5f);
    }

    /// <summary>
    /// Public so UIActivityBoxItem can close the preview before showing its award popup.
    /// </summary>
    public void DestoryPreView()
    {
        m_previewCardPool.DestoryAll();
        m_previewBg.gameObject.SetActive(false);
    }
    

    private void ShowActivity(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        // The payload must be an int item id; only 1301 is handled.
        int num = (int)obj;

        if (num == 1301)
        {
            InitAndRefreshBoxItem();

            int activityNum = Singleton<Bag>.Instance().GetItemNum(1301);
            // A slider that is already full is left as it is here.
            if (m_progress.value != 1)
            {
                StartCoroutine("RefreshProgressBar", GetTargetProgressValue(m_player.BoxRewardId, NotifySourceType.GetSignReward));
            }
            m_currentActivity.text = activityNum.ToString();
        }
    }

    public void RefreshProgressBarCoroutine(int boxRewardId)
    {
        StartCoroutine("RefreshProgressBar", GetTargetProgressValue(boxRewardId, NotifySourceType.GetBoxReward));
    }

    /// <summary>
    /// With 4 boxes, current box 3 needing 50 and 25 points held, GetSignReward gives progress 0.5
    /// and base (3-1)/4 = 0.5, so the target is 0.5/4 + 0.5 = 0.625. GetBoxReward adds the same
    /// share to the slider's current value instead. Points above the need are capped at a full
    /// share.
    /// </summary>
    private float GetTargetProgressValue(int boxRewardId, NotifySourceType source)
    {
        float tarprogress = 0, singlenum = 0, progress;
        int itemNum  = Singleton<Bag>.Instance().GetItemNum(1301);
        int activeNum = FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[boxRewardId].ActiveCondition.Num;

        switch (source)
        {
            case NotifySourceType.GetSignReward:
                if(itemNum > activeNum)
                {
                    progress = 1;
                }
                else
                {
                    progress = (float)itemNum / activeNum;
                }
                singlenum = (float)(boxRewardId - 1) / FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic.Count;
                tarprogress = progress * 1 / FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic.Count + singlenum;
                break;
            case NotifySourceType.GetBoxReward:
                if (itemNum > activeNum)
                {
                    progress = 1;
                }
                else
                {
                    progress = (float)itemNum / activeNum;
                }
                singlenum = m_progress.value;
                tarprogress = progress * 1 / FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic.Count + singlenum;
                break;
        }
        return tarprogress;
    }

    IEnumerator RefreshProgressBar(float targetValue)
    {
        // Works in units of 1/10000, so 0.625 becomes 6250, and the bar moves 100 units (0.01) per
        // frame.
        int tage = (int)(targetValue * 10000);
        // A target of 1 or more while the bar is already full drains it to 0 over 100 frames.
        if(tage >= 10000 && m_progress.value == 1)
        {
            tage = 10000;
            while(tage > 0)
            {
                tage = tage - 100;
                m_progress.value = tage / 10000f;
                yield return 0;
            }
        }
        else
        {
            // Otherwise it climbs from the current value and can overshoot the target by less than
            // 0.01: from 0 toward 0.625 it stops at 0.63. A target below the current value leaves
            // the bar unchanged.
            int temp = tage - (int)(m_progress.value * 10000);
            while(temp > 0)
            {
                temp = temp - 100;
                m_progress.value = (tage - temp) / 10000f;
                yield return 0;
            }
        }
    }

    private enum NotifySourceType
    {
        GetBoxReward,
        GetSignReward
    }

    /// <summary>
    /// Compares names as integers, so "10" sorts after "9" instead of after "1".
    /// </summary>
    private int SortByNameID(Transform a,Transform b)
    {
        return Utils.TryParseInt(a.name).CompareTo(Utils.TryParseInt(b.name));
    }
}
